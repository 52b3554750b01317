/// <summary>
/// Live progress of one reach-a-target objective: id, slot index (-1 until assigned), target and
/// current amount.
/// </summary>
public class ReachXTargetAmountObjective {
	public string Id;
	public int CurObjectiveIndex;
	public int TargetAmount;
	public int CurAmount;

	public ReachXTargetAmountObjective (string id, int curObjectiveIndex, int targetAmount) {
		Id = id;
		CurObjectiveIndex = curObjectiveIndex;
		TargetAmount = targetAmount;
		CurAmount = 0;
	}
}

/// <summary>
/// Names eight pop-up reasons, from bullet_time at 0 to checkCompanions at 7.
/// </summary>
public enum PopUpReasonEnum
{
    bullet_time,
    combo_machine,
    twinkle,
    energize,
    magnet,
    objectiveCompleted,
    buyMoreStar,
    checkCompanions
}

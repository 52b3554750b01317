/// <summary>
/// What GestureRecognizer.ProtractorRecognize found: the closest template's type and its score,
/// the inverse of the optimal angular distance in radians (higher is closer; GestureComparer
/// accepts above 1.8, under about 32 degrees).
/// </summary>
public class Result
{
	public GestureTypeEnum Type;
	public float Score;

	public Result(GestureTypeEnum type, float score)
	{
		Type = type;
		Score = score;
	}
}

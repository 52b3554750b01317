/// <summary>
/// The tutorial texts; each value n shows the strings key "TUTORIAL_n".
/// </summary>
public enum TutorialTextType
{
	DrawingTut = 1,
	CollectStarTut = 2,
	BonusTut = 3,
	MissionTut = 4,
	FeverTut = 5,
	TutorialCompleted = 6
}

/// <summary>
/// The steps of the game over results, in the order GameOverProgressScript runs them.
/// </summary>
public enum StepEnum
{
	MoveHighScoreStep,
	ShowStarEndGame,
	ShowLeaderboards,
	CountStarStep,
	ShowMultiplierStep,
	CountMultiplierStarStep,
	MoveBestScoreBadge,
	MoveButtonsStep,
	ShowScreenShotStep
}

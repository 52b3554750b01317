/// <summary>
/// Names the endgame and mainmenu leaderboard UI types, valued 0 and 1.
/// </summary>
public enum LeaderboardUIType
{
	endgame,
	mainmenu
}

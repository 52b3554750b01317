// Stand-in for Prime31's Play Game Services: never signed in, so scores, reloads and the achievement and leaderboard screens only log.
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		public static bool isSignedIn()
		{
			return false;
		}

		public static void submitScore(string leaderboardId, long score, string tag)
		{
			Debug.Log("PlayGameServices: not signed in, score " + score + " for " + leaderboardId + " not submitted");
		}

		public static void reloadAchievementAndLeaderboardData()
		{
			Debug.Log("PlayGameServices: not signed in, nothing to reload");
		}

		public static void showAchievements()
		{
			Debug.Log("PlayGameServices: not signed in, achievements not shown");
		}

		public static void showLeaderboard(string leaderboardId)
		{
			Debug.Log("PlayGameServices: not signed in, leaderboard " + leaderboardId + " not shown");
		}
	}
}

// Stand-in for the parts of UnityEngine.Social that GameKitManager calls: player names for leaderboard rows and achievement reports; nobody is signed in, so no users are found and every report fails on a later frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static partial class Social
	{
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			Engine.NextFrame(() => callback?.Invoke(new IUserProfile[0]));
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.NextFrame(() =>
			{
				Debug.Log("Social: not signed in, achievement " + achievementID + " not reported");
				callback?.Invoke(false);
			});
		}
	}
}

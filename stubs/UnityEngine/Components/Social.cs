// Stand-in for UnityEngine.Social (Game Center): a sign-in service that never signs in; every callback reports
// failure on a later frame, lists come back empty and the native screens only log.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static partial class Social
	{
		static readonly LocalUser _localUser = new LocalUser();

		public static ILocalUser localUser
		{
			get { return _localUser; }
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Engine.NextFrame(() => callback?.Invoke(new IAchievement[0]));
		}

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			Engine.NextFrame(() => callback?.Invoke(new IScore[0]));
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI (no platform; nothing shown)");
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI (no platform; nothing shown)");
		}

		sealed class LocalUser : ILocalUser
		{
			public string userName
			{
				get { return ""; }
			}

			public string id
			{
				get { return "0"; }
			}

			public bool authenticated
			{
				get { return false; }
			}

			public IUserProfile[] friends
			{
				get { return new IUserProfile[0]; }
			}

			public void Authenticate(Action<bool> callback)
			{
				Engine.NextFrame(() => callback?.Invoke(false));
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		// The signed-in player's friends (GameKitManager's friends board).
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		// A row of a leaderboard (GameKitManager's boards).
		string userID { get; }
		string formattedValue { get; }
	}

	public interface IAchievement
	{
	}
}

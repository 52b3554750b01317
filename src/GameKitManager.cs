using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The front to the platform's game services (Game Center, Play Games): signing in, the world and
/// friends leaderboard rows the leaderboard screens show, and achievement reports. Until the
/// player is signed in and the board is loaded, every row reads "N/A" with a score of 0.
/// </summary>
public class GameKitManager : MonoBehaviour
{
	private const int RowCount = 5;
	private const string EmptyName = "N/A";
	private const string EmptyScore = "0";

	/// <summary>
	/// The platform's id of the best score leaderboard.
	/// </summary>
	public string leaderboardID = "1";

	public KeyValuePair<string, string>[] GlobalNameAndScores = EmptyRows();
	public KeyValuePair<string, string>[] FriendNameAndScores = EmptyRows();

	public bool PlayerAuthenticated
	{
		get { return Social.localUser.authenticated || PlayGameServices.isSignedIn(); }
	}

	/// <summary>
	/// Signs the player in if needed; once signed in, reloads the leaderboards and calls onConnected.
	/// A failed sign-in calls nothing.
	/// </summary>
	public void ConnectToPlayGameServices(Action onConnected)
	{
		if (PlayerAuthenticated)
		{
			Connected(onConnected);
			return;
		}

		Social.localUser.Authenticate(success =>
		{
			if (success)
			{
				Connected(onConnected);
			}
			else
			{
				Debug.Log("GameKitManager: sign-in failed");
			}
		});
	}

	/// <summary>
	/// Reports an achievement as complete; skipped while the player is not signed in.
	/// </summary>
	public void ReportAchievement(string achievementID)
	{
		if (!PlayerAuthenticated)
		{
			Debug.Log("GameKitManager: not signed in, achievement " + achievementID + " not reported");
			return;
		}

		Social.ReportProgress(achievementID, 100.0, success =>
		{
			Debug.Log("GameKitManager: achievement " + achievementID + (success ? " reported" : " not reported"));
		});
	}

	private void Connected(Action onConnected)
	{
		LoadLeaderboards();

		if (onConnected != null)
		{
			onConnected();
		}
	}

	private void LoadLeaderboards()
	{
		Social.LoadScores(leaderboardID, OnScoresLoaded);
	}

	private void OnScoresLoaded(IScore[] scores)
	{
		if (scores == null || scores.Length == 0)
		{
			return;
		}

		string[] userIDs = scores.Select(score => score.userID).Distinct().ToArray();
		Social.LoadUsers(userIDs, users => FillLeaderboards(scores, users));
	}

	/// <summary>
	/// The world board takes the first rows as loaded; the friends board the rows of the player and
	/// the player's friends.
	/// </summary>
	private void FillLeaderboards(IScore[] scores, IUserProfile[] users)
	{
		Dictionary<string, string> names = new Dictionary<string, string>();
		foreach (IUserProfile user in users ?? new IUserProfile[0])
		{
			names[user.id] = user.userName;
		}
		names[Social.localUser.id] = Social.localUser.userName;

		HashSet<string> friendIDs = new HashSet<string>(Social.localUser.friends.Select(friend => friend.id));
		friendIDs.Add(Social.localUser.id);

		GlobalNameAndScores = ToRows(scores, names);
		FriendNameAndScores = ToRows(scores.Where(score => friendIDs.Contains(score.userID)), names);
	}

	private static KeyValuePair<string, string>[] ToRows(IEnumerable<IScore> scores, Dictionary<string, string> names)
	{
		KeyValuePair<string, string>[] rows = EmptyRows();
		int i = 0;

		foreach (IScore score in scores.Take(RowCount))
		{
			string name;
			if (!names.TryGetValue(score.userID, out name) || string.IsNullOrEmpty(name))
			{
				name = EmptyName;
			}

			rows[i++] = new KeyValuePair<string, string>(name, score.formattedValue);
		}

		return rows;
	}

	private static KeyValuePair<string, string>[] EmptyRows()
	{
		KeyValuePair<string, string>[] rows = new KeyValuePair<string, string>[RowCount];

		for (int i = 0; i < RowCount; i++)
		{
			rows[i] = new KeyValuePair<string, string>(EmptyName, EmptyScore);
		}

		return rows;
	}
}

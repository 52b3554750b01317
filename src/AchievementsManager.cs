using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the game's achievements by category and checks each event against them: kills of a
/// species (Mon_Kills: one MonKillAchievement, as its progress is saved per species under one key),
/// kills of one species in a row (Same_Kills: one SameKillAchievement per streak length), kills of
/// all species (Total_Kills: one TotalKillAchievement per count) and families owned whole
/// (Family_Unlock: one FamilyUnlockAchievement per family). What an event unlocks is reported to
/// the platform through GameKitManager.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// Kills of one species that unlock its species achievement.
	/// </summary>
	public int monKillTarget = 50;

	/// <summary>
	/// Kills of one species in a row that unlock a streak achievement; each must have an id in
	/// SameKillAchievement.AndroidAchievementIds.
	/// </summary>
	public List<int> sameKillNumbers = new List<int> { 3, 5, 6, 7, 10 };

	/// <summary>
	/// Kills of all species that unlock a total kills achievement; each must have an id in
	/// TotalKillAchievement.AndroidAchievementIds.
	/// </summary>
	public List<int> totalKillNumbers = new List<int> { 100, 500, 1000, 5000, 10000 };

	private Dictionary<AchievementCategoryEnum, List<Achievement>> _achievements;

	private void Awake()
	{
		InitAchievements();
	}

	private void InitAchievements()
	{
		_achievements = new Dictionary<AchievementCategoryEnum, List<Achievement>>();

		AddAchievements<MonKillAchievement>(AchievementCategoryEnum.Mon_Kills, new[] { monKillTarget });
		AddAchievements<SameKillAchievement>(AchievementCategoryEnum.Same_Kills, sameKillNumbers);
		AddAchievements<TotalKillAchievement>(AchievementCategoryEnum.Total_Kills, totalKillNumbers);
		AddAchievements<FamilyUnlockAchievement>(AchievementCategoryEnum.Family_Unlock,
			System.Enum.GetValues(typeof(EnemyFamilyEnum)).Cast<int>());
	}

	/// <summary>
	/// One achievement of the kind per number, each started with its number.
	/// </summary>
	private void AddAchievements<T>(AchievementCategoryEnum category, IEnumerable<int> numbers) where T : Achievement, new()
	{
		List<Achievement> achievements = new List<Achievement>();
		foreach (int number in numbers)
		{
			Achievement achievement = new T();
			achievement.InitAchievement(number);
			achievements.Add(achievement);
		}
		_achievements.Add(category, achievements);
	}

	/// <summary>
	/// Mon_Kills takes a KeyValuePair of the species and its kills this session, Same_Kills the list
	/// of the last kills; Total_Kills (one kill) and Family_Unlock (a species owned) take nothing. An
	/// achievement that says the event is unlocked already is not checked, as checking it again would
	/// fail.
	/// </summary>
	public void CheckAchievements(AchievementCategoryEnum category, object obj = null)
	{
		if (_achievements == null)
		{
			InitAchievements();
		}

		List<Achievement> achievements;
		if (!_achievements.TryGetValue(category, out achievements))
		{
			return;
		}

		foreach (Achievement achievement in achievements)
		{
			if (achievement.CheckIfAchievementUnlockedAlready(obj))
			{
				continue;
			}

			string unlocked = achievement.CheckAchievement(obj);
			if (unlocked != null)
			{
				achievement.IsCompleted = true;
				UnlockAchievement(unlocked);
			}
		}
	}

	/// <summary>
	/// Saves every achievement's progress not saved yet; UserScript calls it when it saves the
	/// player's data.
	/// </summary>
	public void SavePlayerPrefs()
	{
		if (_achievements == null)
		{
			return;
		}

		foreach (List<Achievement> achievements in _achievements.Values)
		{
			foreach (Achievement achievement in achievements)
			{
				achievement.SavePlayerPrefs();
			}
		}
	}

	private void UnlockAchievement(string achievementId)
	{
		Debug.Log("Achievement unlocked: " + achievementId);

		if (Accessor.GameKitManager != null)
		{
			Accessor.GameKitManager.ReportAchievement(achievementId);
		}
	}
}

/*
 * Unlocks species, obstacles, bosses, lums and companions as the player progresses. The per-map
 * checks compare kills on the current map against the XML unlock lists and add each new item to
 * the owned or available lists at once. They also collect display names in unlockedMonomons, which
 * GameOver later passes to the species container. Boss, lum and companion unlocks are gated by a
 * PlayerPrefs key, so each happens once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterUnlockScript : MonoBehaviour
{
	public List<string> unlockedMonomons;

	private void Awake()
	{

	}

	private void Start()
	{

	}

	private void Update()
	{

	}

	public void InitNewGame()
	{
		unlockedMonomons.Clear();
	}

	public void CheckUnlockCharacter()
	{
		// Maps are numbered from 1, so curMap minus one indexes the per-map kill list, and adding
		// one back gives the map enum.
		int level = (int)Accessor.MapManagerScript.curMap - 1;
		var unlockedSpecies = EnemyXMLParser.GetUnlockedEnemyNameList(Accessor.PlayerScript.totalKilledEnemyList[level], (MapEnum)(level + 1));
		foreach (var item in unlockedSpecies)
		{
			// Already-owned species are skipped, so repeated checks neither duplicate entries nor
			// repeat the notification.
			if (!Accessor.UserScript.ownedMonomonsList.Contains(item))
			{
				unlockedMonomons.Add(TypeIdentifier.GetEnemyName(item));
				Accessor.EnemyManagerScript.AddEnemiesToAvailableMonomonList(item);
				Accessor.UserScript.ownedMonomonsList.Add(item);
				Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Family_Unlock, null);

				string newUnlockText = tk2dTextMeshExtentions.GetTextWithProperLanguage("INFOTEXT");
				newUnlockText = Utilities.ToTitleCase(newUnlockText, Utilities.TitleCase.All);
				// The notification argument is the enum name with its first four characters
				// dropped.
				Accessor.UIManagerScript.gameUIScript.InfoTextController.CheckQueueAndSet(InfoWaitType.SpecieUnlock, newUnlockText, 1, 0, item.ToString().Substring(4, item.ToString().Length - 4));
			}
		}
	}

	public void CheckUnlockObstacle()
	{
		int level = (int)Accessor.MapManagerScript.curMap - 1;
		var unlockedObstacles = EnemyXMLParser.GetUnlockedObstacleNameList(Accessor.PlayerScript.totalKilledEnemyList[level], (MapEnum)(level + 1));

		foreach (var obstacle in unlockedObstacles)
		{
			if (!Accessor.ObstacleManagerScript.availableObstacles.Contains(obstacle))
			{
				// Obstacle names go into the same list, so GameOver unlocks them in the species
				// container too.
				unlockedMonomons.Add(TypeIdentifier.GetObstacleName(obstacle));
				Accessor.ObstacleManagerScript.AddObstaclesToAvailableList(obstacle);
				Accessor.UserScript.unlockedObstacles.Add(obstacle);
			}
		}
	}

	public void UnlockNewBoss(EnemyNameEnum enemyName)
	{
		// The presence of the key, not its value, marks the unlock.
		if (!PlayerPrefs.HasKey(enemyName.ToString()))
		{
			Accessor.PlayerPrefsManagerScript.SetPlayerPref(enemyName.ToString(), 1);
			Accessor.SpeciesContainerScript.UnlockNewSpecies(enemyName.ToString());
		}
	}

	public void UnlockNewLum(string lumName)
	{
		if (!PlayerPrefs.HasKey(lumName))
		{
			Accessor.PlayerPrefsManagerScript.SetPlayerPref(lumName, 1);
			Accessor.SpeciesContainerScript.UnlockNewSpecies(lumName);
		}
	}

	public void UnlockNewCompanion(string companionName)
	{
		if (!PlayerPrefs.HasKey(companionName))
		{
			Accessor.PlayerPrefsManagerScript.SetPlayerPref(companionName, 1);
		}
	}

	public void GameOver()
	{
		foreach (var item in unlockedMonomons)
		{
			Accessor.SpeciesContainerScript.UnlockNewSpecies(item);
		}
	}

	public void SetUnlockedToSpeciesContainer()
	{
		foreach (var item in Accessor.UserScript.GetOwnedMonomonListForSpecies())
		{
			Accessor.SpeciesContainerScript.UnlockNewSpecies(item.ToString());
		}

		foreach (var item in Accessor.UserScript.unlockedObstacles)
		{
			Accessor.SpeciesContainerScript.UnlockNewSpecies(item.ToString());
		}
	}
}

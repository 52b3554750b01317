/*
 * Generates and tracks kill-count objectives for each walking enemy type. InitObjectives runs once
 * per XML entry and builds, for every walking enemy, a MonKillObjective and a matching
 * ObjectiveInfo that share one id. At each new game, InitAvailableObjectives narrows these to the
 * lowest-target unfinished objective of each owned enemy. SelectProperObjective then hands one out
 * at random, and SetObjectiveIndex moves it into the selected list together with its slot index.
 * CheckObjective counts kills against the selected list and reports the slot index once the target
 * is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MonKillObjectives : Objective
{
	/// <summary>
	/// Refilled by each InitAvailableObjectives call and shrunk by SelectProperObjective, so its
	/// size is what GetAvailableObjectiveCount reports.
	/// </summary>
	public List<MonKillObjective> availableMonKillObjectivesList;

	/// <summary>
	/// Every objective built by InitObjectives; entries persist across games and carry the live
	/// kill count.
	/// </summary>
	private List<MonKillObjective> allMonKillObjectivesList;
	/// <summary>
	/// Objectives being counted this game: cleared in InitNewGame, filled by SetObjectiveIndex, and
	/// an entry leaves once its target is met.
	/// </summary>
	private List<MonKillObjective> selectedMonKillObjectivesList;
	private List<ObjectiveInfo> monKillObjectives;
	private int maxEnemyId;

	public MonKillObjectives ()
	{
		category = ObjectiveCategoryEnum.Mon_Kills;
		isCountable = true;
		monKillObjectives = new List<ObjectiveInfo> ();
		allMonKillObjectivesList = new List<MonKillObjective> ();
		availableMonKillObjectivesList = new List<MonKillObjective> ();
		selectedMonKillObjectivesList = new List<MonKillObjective> ();
		// Upper bound of the enemy id loop in InitObjectives, which starts at 1.
		maxEnemyId = Utilities.HighestValueInEnum (typeof(EnemyNameEnum));
	}

	public override void InitNewGame (List<ObjectiveInfo> availableObjectiveList) {
		selectedMonKillObjectivesList.Clear ();
		InitAvailableObjectives (availableObjectiveList);
	}

	public override List<ObjectiveInfo> InitObjectives(int number, string description) {
		List<ObjectiveInfo> returnPrototype = new List<ObjectiveInfo> ();
		string tempDescription = description;
		tempDescription = tempDescription.ToUpper ();
		tempDescription = tempDescription.GetTextWithProperLanguage ();
		// Lower-casing the translated template puts the {subject} and {amount} tokens into the
		// case that the case-sensitive Replace calls below search for.
		tempDescription = tempDescription.ToLower ();
		string baseDescription;
		
		int spriteid;
		for (int i = 1; i <= maxEnemyId; i++) {
			if (EnemyXMLParser.GetEnemyType ((EnemyNameEnum)i) == (int)EnemyTypeEnum.WalkingEnemy) {
				string enemyName = TypeIdentifier.GetEnemyName ((EnemyNameEnum)i);
				// The sprite is looked up under the enemy name with its "mon_" part removed.
				enemyName = enemyName.Replace ("mon_", string.Empty);
				spriteid = Accessor.ObjectiveManagerScript.darklingSpriteCollectionData.GetSpriteIdByName (enemyName);
				baseDescription = tempDescription;
				enemyName = EnemyXMLParser.GetEnemyDisplayName ((EnemyNameEnum)i);
				enemyName = enemyName.ToUpper ();
				enemyName = enemyName.GetTextWithProperLanguage ();
				baseDescription = baseDescription.Replace ("{subject}", enemyName);
				baseDescription = baseDescription.Replace ("{amount}", number.ToString ());
				baseDescription = baseDescription.ToLower ();
				// Category, target and enemy enum name are joined by underscores, for example
				// Mon_Kills, 10 and the enemy's name; this id links the MonKillObjective, the
				// ObjectiveInfo and the saved PlayerPrefs lists.
				string id = category.ToString () + "_" + number.ToString () + "_" + (EnemyNameEnum)i;
				// -1 means no slot yet; SetObjectiveIndex assigns the real one.
				MonKillObjective tempMonKillObjective = new MonKillObjective (id, -1, (EnemyNameEnum)i, number);
				allMonKillObjectivesList.Add (tempMonKillObjective);
				ObjectiveInfo tempInfo = new ObjectiveInfo (category, id, number, baseDescription, isCountable, spriteid);
				monKillObjectives.Add (tempInfo);
				returnPrototype.Add (tempInfo);
			}
		}
		return returnPrototype;
	}

	public override void InitAvailableObjectives (List<ObjectiveInfo> availableObjectiveList) {
		MonKillObjective tempMonKillObjective;
		availableMonKillObjectivesList.Clear ();
		var tempAvailableObjectiveInfoCategoryList = availableObjectiveList.FindAll (val => { return val.category == category; }).ToList ();
		var availableMonomons = new List<EnemyNameEnum>();
		foreach (EnemyNameEnum curMonomon in Accessor.UserScript.ownedMonomonsList)
		{
			availableMonomons.Add(curMonomon);
		}

		// mon_lum is never offered as a kill objective, even when it is owned.
		availableMonomons.Remove (EnemyNameEnum.mon_lum);

		// Done objectives (neither available nor current) are left out, so the next target follows.
		var filteredMonKillObjectivesList = allMonKillObjectivesList.Where(enemyNameAndKillCount => availableMonomons.Contains(enemyNameAndKillCount.enemyName) && (tempAvailableObjectiveInfoCategoryList.Any(val => val.id == enemyNameAndKillCount.id) || Accessor.ObjectiveManagerScript.currentObjectives.Any(val => val.id == enemyNameAndKillCount.id))).ToList();
		// Example: an owned enemy with 10, 25 and 50 kill objectives, where 10 is completed and 25
		// sits in the pool, offers 25; the 50 waits until 25 is done.
		foreach (EnemyNameEnum availableMonomon in availableMonomons) {
			tempMonKillObjective = GetObjectiveWithLowestTargetCount(availableMonomon, filteredMonKillObjectivesList);
			// Only the lowest-target objective not yet done per enemy is checked; if it is active,
			// the enemy offers nothing this round.
			if (tempMonKillObjective != null && tempAvailableObjectiveInfoCategoryList.Any (val => val.id == tempMonKillObjective.id)) {
				availableMonKillObjectivesList.Add (tempMonKillObjective);
			}
		}
	}

	public override ObjectiveInfo SelectProperObjective () {
		ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo ();
		int availableMonKillObjectivesListCount;
		if (availableMonKillObjectivesList.Count > 0) {
			availableMonKillObjectivesListCount = availableMonKillObjectivesList.Count;
			// The result is used directly as a list index, so it must stay below the count.
			int random = Utilities.NextInt (0, availableMonKillObjectivesListCount);
			MonKillObjective tempMonKillObjective = availableMonKillObjectivesList [random];
			tempObjectiveInfo = ConvertToObjectiveInfo (tempMonKillObjective);
			// Removing the pick stops the same objective from being chosen twice while
			// ObjectiveManager fills its slots.
			availableMonKillObjectivesList.Remove (tempMonKillObjective);
			return tempObjectiveInfo;
		}
		return null;
	}

	public override void SetObjectiveIndex (ObjectiveInfo objectiveInfo, int index) {
		// First throws if the id was not built by InitObjectives.
		MonKillObjective curMonKillObjective = allMonKillObjectivesList.First (val => val.id == objectiveInfo.id);
		curMonKillObjective.curObjectiveIndex = index;
		// Progress restarts at zero each game; kills are not carried over.
		curMonKillObjective.count = 0;
		selectedMonKillObjectivesList.Add (curMonKillObjective);
	}

	public override int CheckObjective (object obj) {
		// obj arrives as a boxed int enemy id and is unboxed before the enum cast.
		EnemyNameEnum killedEnemy = (EnemyNameEnum)(int)obj;
		List<MonKillObjective> tempSelectedMonKillObjectivesList = selectedMonKillObjectivesList.Where (val => val.enemyName == killedEnemy).ToList ();
		if (tempSelectedMonKillObjectivesList.Count > 0) {
			// Only the first selected objective for this enemy counts the kill, and the on-screen
			// counter is refreshed on every kill.
			tempSelectedMonKillObjectivesList [0].count++;
			CountObjective (tempSelectedMonKillObjectivesList [0]);
			// Example: with a target of 10, the tenth kill makes count 10, so the objective leaves
			// the selected list and its slot index goes back to ObjectiveManager; -1 means nothing
			// completed.
			if (tempSelectedMonKillObjectivesList [0].count >= tempSelectedMonKillObjectivesList [0].objectiveTargetCount) {
				selectedMonKillObjectivesList.Remove (tempSelectedMonKillObjectivesList [0]);
				return tempSelectedMonKillObjectivesList [0].curObjectiveIndex;
			} else {
				return -1;
			}
		} else {
			return -1;
		}
	}

	public override string CountObjective (object obj) {
		string counterText;
		MonKillObjective tempConv = (MonKillObjective)obj;
		counterText = tempConv.count + " / " + tempConv.objectiveTargetCount;
		Accessor.ObjectiveManagerScript.SetObjectCounterText (counterText);
		return counterText;
	}

	protected override ObjectiveInfo ConvertToObjectiveInfo (object objective) {
		MonKillObjective tempMonKillObjective = (MonKillObjective)objective;
		// Find returns null when no ObjectiveInfo shares the id.
		return monKillObjectives.Find (val => val.id == tempMonKillObjective.id);
	}

	public override int GetAvailableObjectiveCount () {
		return availableMonKillObjectivesList.Count;
	}

	public MonKillObjective GetObjectiveWithLowestTargetCount (EnemyNameEnum enemyName, List<MonKillObjective> monKillObjectiveList) {
		List<MonKillObjective> tempList = monKillObjectiveList.FindAll (val => val.enemyName == enemyName);
		if (tempList.Count > 0) {
			MonKillObjective lowestTargetMonKillObjective = tempList[0];
			foreach (var objective in tempList) {
				// Only a strictly positive CompareTo result replaces the candidate, so on ties the
				// earliest entry in the list is kept.
				if (lowestTargetMonKillObjective.CompareTo(objective) > 0) {
					lowestTargetMonKillObjective = objective;
				}
			}
			return lowestTargetMonKillObjective;
		} else {
			return null;
		}
	}
	
}

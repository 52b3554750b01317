/*
 * Owns the game's objective slots. It loads every objective from the ObjectivesInfo XML resource
 * through the per-category handlers, restores completed and current ids from PlayerPrefs, and
 * fills up to objectiveCount slots from what remains. Start must register the handlers, load the
 * XML and find the tutorial objective, in that order, before the first InitNewGame. During play,
 * CheckObjectives forwards events to the matching handler. A returned slot index triggers
 * ObjectiveCompleted, which saves the id, blanks the slot and updates the UI. Game over and
 * skipping both rebuild the slots through InitNewGame(false).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public class ObjectiveManager : MonoBehaviour
{
	public tk2dSpriteCollectionData darklingSpriteCollectionData;
	public int objectiveCompleteBonusSpark = 100;
	public int objectiveCount = 3;
	/// <summary>
	/// A completed objective is replaced here by a Null-category placeholder, so the other slots
	/// keep the indices that SetObjectiveIndex handed out.
	/// </summary>
	public List<ObjectiveInfo> currentObjectives;
	/// <summary>
	/// Set on completion and cleared only by InitNewGame(true), so CheckObjectives ignores every
	/// event until a true reset.
	/// </summary>
	public bool isObjectiveCompleted;
	public ObjectiveInfo tutorialObjectiveInfo;

	private List<ObjectiveInfo> allObjectives;
	private List<ObjectiveInfo> unlockedObjectives;
	/// <summary>
	/// Objectives that are neither completed nor current; rebuilt by PrepareObjectivePool and
	/// passed to each handler.
	/// </summary>
	private List<ObjectiveInfo> availableObjectives;
	private List<Objective> objectiveTypes;
	private List<Objective> availableObjectiveTypes;
	/// <summary>
	/// Cached by CalculateTotalAvailableObjectiveCount; GetAvailableObjectiveCount returns the last
	/// value computed.
	/// </summary>
	private int totalAvailableObjectiveCount;
	/// <summary>
	/// Both keys store comma-terminated id lists, and each id is followed by a comma.
	/// </summary>
	private string unlockedObjPlayerPrefString = "UnlockedObjIds";
	private string lastObjPlayerPrefString = " LastObjIds";

	private void Awake () {
		darklingSpriteCollectionData = Accessor.AtlasLoadManager.DenemeData;
		allObjectives = new List<ObjectiveInfo> ();
		currentObjectives = new List<ObjectiveInfo> ();
		unlockedObjectives = new List<ObjectiveInfo> ();
		availableObjectives = new List<ObjectiveInfo> ();
		objectiveTypes = new List<Objective> ();
		availableObjectiveTypes = new List <Objective>();
	}
	
	private void Start () {
		InitObjectiveTypeList ();
		LoadObjectivesFromXML ();
		InitTutorialObjective ();
		InitNewGame ();
	}

	private void InitObjectiveTypeList () {
		// A category is loaded from XML only if a handler for it is registered here.
		objectiveTypes.Add (new TutorialObjectives ());
		objectiveTypes.Add (new MonKillObjectives ());
		objectiveTypes.Add (new GetKilledByObjectives ());
		objectiveTypes.Add (new LiveXSecondsObjectives ());
		objectiveTypes.Add (new MakeXCombosObjectives ());
		objectiveTypes.Add (new CollectXStarsInBonusObjectives ());
		objectiveTypes.Add (new CollectXStarsObjectives ());
		objectiveTypes.Add (new KillXMonomonsObjectives ());
		objectiveTypes.Add (new HitXStarsOnTheGroundObjectives ());
		objectiveTypes.Add (new UseXBonusesObjectives ());
		objectiveTypes.Add (new FeedXFlyingMonomonsObjectives ());
	}

	private void LoadObjectivesFromXML () {
		TextAsset objectiveConfigFile = Resources.Load ("ObjectivesInfo") as TextAsset;
		XDocument doc = XDocument.Parse (objectiveConfigFile.ToString ());

		foreach (XElement objective in doc.Descendants ("objectives")) {
			// Only the first category element is read, and Enum.Parse throws if its text is not an
			// ObjectiveCategoryEnum name.
			string categoryString = objective.Descendants ("category").ElementAt (0).Value;
			ObjectiveCategoryEnum tempCategory = (ObjectiveCategoryEnum)Enum.Parse (typeof(ObjectiveCategoryEnum), categoryString);
			if (objectiveTypes.Any (val => val.GetCategory () == tempCategory)) {
				int includedEnemyCount = objective.Descendants ("sibling").Count ();
				// Each sibling element is one entry with its own target number; one entry may
				// yield several ObjectiveInfos, as the kill handler makes one per enemy.
				for (int i = 0; i < includedEnemyCount; i++) {
					XElement tempElement = objective.Descendants ("sibling").ElementAt (i);
					int number = Convert.ToInt32 (tempElement.Attribute ("number").Value);
					string description = tempElement.Value;
					List<ObjectiveInfo> tempObjectiveInfoList = InitObjectives (tempCategory, number, description);
					allObjectives.AddRange (tempObjectiveInfoList);
				}
			}
		}
	}

	private List<ObjectiveInfo> InitObjectives (ObjectiveCategoryEnum category, int number, string description) {
		// First throws if no handler is registered for the category.
		return objectiveTypes.First (val => val.GetCategory () == category).InitObjectives (number, description);
	}

	public void InitNewGame (bool isNewGame = true) {
		if (isNewGame) {
			isObjectiveCompleted = false;
		}
		// Both lists must be loaded before PrepareObjectivePool, which leaves them out of the
		// pool.
		LoadUnlockedObjectivesFromPlayerPrefs ();
		LoadCurrentObjectivesFromPlayerPrefs ();
		PrepareObjectivePool ();
		// Handlers must build their offer lists from the pool before FullCurObjectives draws from
		// them.
		foreach (var objective in objectiveTypes) {
			objective.InitNewGame (availableObjectives);
		}
		
		FullCurObjectives ();
		
		// Slots are numbered after filling, restored ones included, so every handler's selected
		// objective knows its position in currentObjectives.
		for (int i = 0; i < currentObjectives.Count; i++) {
			objectiveTypes.First (val=>val.GetCategory () == currentObjectives[i].category).SetObjectiveIndex (currentObjectives [i], i);
		}
		SaveCurrentObjectives ();
	}

	public void StartCountingObjective () {
		// Only slot 0 drives the on-screen counter.
		if (currentObjectives.Count > 0 && currentObjectives [0].isCountable) {
			string counterText;
			if (currentObjectives[0].category == ObjectiveCategoryEnum.Live_X_Seconds) {
				TimeSpan time = TimeSpan.FromSeconds(currentObjectives[0].number);
				// Example: 90 seconds gives 01.30, with minutes and seconds each padded to two
				// digits.
				counterText = string.Format("{0:D2}.{1:D2}", time.Minutes, time.Seconds);
			} else {
				counterText = "0 / " + currentObjectives [0].number;
			}
			SetObjectCounterText (counterText);
			Accessor.UIManagerScript.gameUIScript.SetObjectiveCouterVisibility (true);
		}
	}

	public void SetObjectCounterText (string str) {
		Accessor.UIManagerScript.gameUIScript.SetObjectiveCounterText (str);
	}

	private void LoadUnlockedObjectivesFromPlayerPrefs () {
		unlockedObjectives.Clear ();
		string unlockedObjIds = PlayerPrefs.GetString (unlockedObjPlayerPrefString);
		char[] delimiterChars = {','};
		string[] words = unlockedObjIds.Split (delimiterChars);
		foreach (string idString in words) {
			// The trailing comma leaves an empty last piece after Split, and it is skipped here.
			if (idString != string.Empty) {
				try {
					// An id with no matching objective makes First throw; the exception is
					// swallowed and the id dropped.
					ObjectiveInfo tempObjectiveInfo = allObjectives.First (val => val.id == idString);
					unlockedObjectives.Add (tempObjectiveInfo);
				} catch (Exception) {
				}
			}
		}
	}
	
	public void LoadCurrentObjectivesFromPlayerPrefs () {
		currentObjectives.Clear ();
		string currentObjIds = PlayerPrefs.GetString (lastObjPlayerPrefString);
		char[] delimiterChars = {','};
		string[] words = currentObjIds.Split (delimiterChars);
		foreach (string idString in words) {
			if (idString != string.Empty) {
				try {
					ObjectiveInfo tempObjectiveInfo = allObjectives.First (val => val.id == idString);
					currentObjectives.Add (tempObjectiveInfo);
				} catch (Exception e) {
					// Unknown saved ids are logged and dropped.
					Debug.Log (e.Message);
				}
			}
		}
	}

	private void PrepareObjectivePool () {
		// Contains compares references, and all three lists hold the same instances taken from
		// allObjectives.
		availableObjectives = allObjectives.Where (objectiveInfo => !unlockedObjectives.Contains (objectiveInfo) && !currentObjectives.Contains (objectiveInfo)).ToList();
	}

	private void FullCurObjectives () {
		// Stops at objectiveCount slots or when no handler has anything left to offer, so fewer
		// slots may be filled.
		while (currentObjectives.Count < objectiveCount) {
			// Recounted on every pass because SelectProperObjective removes the chosen entry from
			// its handler's list.
			CalculateTotalAvailableObjectiveCount ();
			if (totalAvailableObjectiveCount > 0) {
				SelectNewObjective ();
			}
			else {
				break;
			}
		}
	}

	private void CalculateTotalAvailableObjectiveCount () {
		totalAvailableObjectiveCount = 0;
		availableObjectiveTypes.Clear ();
		// Tutorial objectives never enter the random draw.
		foreach (Objective objective in objectiveTypes.Where(val => val.GetCategory () != ObjectiveCategoryEnum.Tutorial)) {
			if (objective.GetAvailableObjectiveCount () > 0) {
				availableObjectiveTypes.Add (objective);
				totalAvailableObjectiveCount += objective.GetAvailableObjectiveCount ();
			}
		}
	}

	public int GetAvailableObjectiveCount () {
		return totalAvailableObjectiveCount;
	}

	private void SelectNewObjective () {
		ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo ();
		tempObjectiveInfo.category = ObjectiveCategoryEnum.Null;

		// The category is picked uniformly among handlers that still offer something, not weighted
		// by how much each offers: with three such handlers, each has a 1 in 3 chance.
		int random = Utilities.NextInt (0, availableObjectiveTypes.Count);
		ObjectiveCategoryEnum objectiveCategory = availableObjectiveTypes[random].GetCategory ();
		tempObjectiveInfo = availableObjectiveTypes.First (val => val.GetCategory () == objectiveCategory).SelectProperObjective ();
		currentObjectives.Add (tempObjectiveInfo);
		availableObjectives.Remove (tempObjectiveInfo);
	}

	public void ObjectiveCompleted (ObjectiveInfo completedObjectiveInfo, int currentObjectiveIndex) {
		SaveUnlockedObjectiveToPlayerPrefs (completedObjectiveInfo);
		RemoveUnlockedObjectiveFromCurrentObjectives (completedObjectiveInfo, currentObjectiveIndex);
		SaveCurrentObjectives ();
		isObjectiveCompleted = true;
		Accessor.UserScript.IncreaseMultiplier ();
		Accessor.SoundManagerScript.PlayObjectiveCompleted ();
		if (Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene) {
			Accessor.UIManagerScript.gameUIScript.showMessageScript.ShowScreenTopMessage (completedObjectiveInfo.description.ToLower (), true);
			Accessor.UIManagerScript.gameUIScript.SetObjectiveCouterVisibility (false);
		}
		else if (Accessor.SceneManagerScript.currentSceneType == SceneEnum.ShopScene) {
			Accessor.UIManagerScript.shopUIScript.showMessageScript.ShowScreenTopMessage (completedObjectiveInfo.description.ToLower (), true);
		}
	}
	
	private void RemoveUnlockedObjectiveFromCurrentObjectives (ObjectiveInfo completedObjectiveInfo, int currentObjectiveIndex) {
		// The placeholder keeps the indices of the other slots valid; SaveCurrentObjectives skips
		// it, so the list closes up on the next load.
		currentObjectives[currentObjectiveIndex] = new ObjectiveInfo ();
		currentObjectives[currentObjectiveIndex].category = ObjectiveCategoryEnum.Null;
		unlockedObjectives.Add (completedObjectiveInfo);
		SaveCurrentObjectives ();
	}

	private void SaveUnlockedObjectiveToPlayerPrefs (ObjectiveInfo objectiveInfo) {
		string unlockedObjIds = PlayerPrefs.GetString (unlockedObjPlayerPrefString);
		// Appends the id with a trailing comma, the format that
		// LoadUnlockedObjectivesFromPlayerPrefs splits.
		unlockedObjIds = unlockedObjIds + objectiveInfo.id + ",";
		Accessor.PlayerPrefsManagerScript.SetPlayerPref (unlockedObjPlayerPrefString, unlockedObjIds);
	}

	public void SaveCurrentObjectives () {
		string currentObjIds = String.Empty;
		foreach (ObjectiveInfo curObjectiveInfo in currentObjectives) {
			// Null placeholders left by completed slots are not saved.
			if (curObjectiveInfo.category != ObjectiveCategoryEnum.Null) {
				currentObjIds = currentObjIds + curObjectiveInfo.id + ",";
			}
		}
		Accessor.PlayerPrefsManagerScript.SetPlayerPref (lastObjPlayerPrefString, currentObjIds);
	}
	
	public void CheckObjectives (ObjectiveCategoryEnum category, object obj) {
		if (!isObjectiveCompleted) {
			List<ObjectiveInfo> tempObjectiveList = currentObjectives.FindAll (val => val.category == category);
			if (tempObjectiveList.Count > 0) {
				Objective tempObjective = objectiveTypes.First (val => val.GetCategory () == category);
				int returnVal = tempObjective.CheckObjective (obj);
				// The handler returns the slot index it was given in SetObjectiveIndex, or -1, and
				// that index addresses currentObjectives directly.
				if (returnVal >= 0) {
					ObjectiveCompleted (currentObjectives[returnVal], returnVal);
				}
			}
		}
	}

	public void GameOver () {
		// Passing false keeps isObjectiveCompleted set, so no further objective completes until
		// InitNewGame(true).
		InitNewGame (false);
		SaveCurrentObjectives ();
	}

	private void InitTutorialObjective () {
		// First throws if the XML defines no Tutorial objective.
		tutorialObjectiveInfo = allObjectives.First (val => val.category == ObjectiveCategoryEnum.Tutorial);
	}

	public void TutorialObjectiveCompleted () {
		// The stored description is translated just before display, and this completion is not
		// written to PlayerPrefs.
		string tempDescription = tutorialObjectiveInfo.description.ToUpper ();
		string tempDescriptionTr = tempDescription.GetTextWithProperLanguage ();
		tempDescriptionTr = tempDescriptionTr.ToLower ();
		Accessor.UIManagerScript.gameUIScript.showMessageScript.ShowScreenTopMessage (tempDescriptionTr, true);
		Accessor.SoundManagerScript.PlayObjectiveCompleted ();
	}
	
	public void SkipObjective () {
		if (currentObjectives.Count > 0) {
			// Slot 0 is marked completed and saved, and then the slots are refilled; the
			// completion flag stays set.
			ObjectiveCompleted (currentObjectives [0], 0);
			InitNewGame (false);
		}
	}
}

/*
 * Base for categories that count one running amount toward a target. InitObjectives creates one
 * ReachXTargetAmountObjective and one ObjectiveInfo per XML entry, and both share the id
 * category_number. At each game only the lowest-target entry still in the pool is offered.
 * SetObjectiveIndex moves the chosen entry into the selected list with its slot index, and
 * CheckObjective adds one per event until the target is reached. The category field is not set
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class ReachXTargetAmountObjectives : Objective {
	/// <summary>
	/// Holds at most one entry, refilled by InitAvailableObjectives and emptied by
	/// SelectProperObjective.
	/// </summary>
	public List<ReachXTargetAmountObjective> availableObjectiveList;		
	
	protected List<ReachXTargetAmountObjective> allObjectiveList;
	protected List<ReachXTargetAmountObjective> selectedObjectiveList;
	protected List<ObjectiveInfo> objectiveInfoList;
	
	public ReachXTargetAmountObjectives () {
		isCountable = true;	
		availableObjectiveList = new List<ReachXTargetAmountObjective> ();
		allObjectiveList = new List<ReachXTargetAmountObjective> ();
		selectedObjectiveList = new List<ReachXTargetAmountObjective> ();
		objectiveInfoList = new List<ObjectiveInfo> ();		
	}
	
	public override void InitNewGame (List<ObjectiveInfo> availableObjectiveInfoList) {
		selectedObjectiveList.Clear ();
		InitAvailableObjectives (availableObjectiveInfoList);
	}
	
	public override List<ObjectiveInfo> InitObjectives(int number, string description) {
		List<ObjectiveInfo> returnPrototype = new List<ObjectiveInfo> ();
		string tempDescription;
		// The id is the category name and target joined by an underscore, so within a category ids
		// differ only by target number.
		string id = category.ToString () + "_" + number.ToString();
		tempDescription = description;
		tempDescription = tempDescription.ToUpper ();
		string tempDescriptionTr = tempDescription.GetTextWithProperLanguage ();
		tempDescriptionTr = tempDescriptionTr.ToLower ();
		// {amount} is replaced after lower-casing, so the token must appear in lowercase in the
		// translated text.
		tempDescriptionTr = tempDescriptionTr.Replace ("{amount}", number.ToString ());
		ReachXTargetAmountObjective tempReachXTargetAmountObjective = new ReachXTargetAmountObjective (id, -1, number);
		allObjectiveList.Add (tempReachXTargetAmountObjective);
		ObjectiveInfo tempInfo = new ObjectiveInfo (category, id, number, tempDescriptionTr, isCountable);
		objectiveInfoList.Add (tempInfo);
		returnPrototype.Add (tempInfo);
		return returnPrototype;		
	}

	public override void InitAvailableObjectives (List<ObjectiveInfo> availableObjectiveInfoList) {
		availableObjectiveList.Clear ();
		var tempAvailableObjectiveInfoCategoryList = availableObjectiveInfoList.FindAll (val => val.category == category).ToList ();		
		// Keeps only entries whose id is in the pool, so completed and current ones are left out.
		var filteredReachXTargetAmountObjectiveList = allObjectiveList.Where(objective => tempAvailableObjectiveInfoCategoryList.Any(val => val.id == objective.Id)).ToList ();
		// Example: targets 10, 20 and 50 with 10 completed leave 20 and 50, and 20 is offered.
		ReachXTargetAmountObjective tempReachXTargetAmountObjective = GetObjectiveWithLowestTargetAmount (filteredReachXTargetAmountObjectiveList);
		if (tempReachXTargetAmountObjective != null) {
			availableObjectiveList.Add (tempReachXTargetAmountObjective);
		}
	}

	public override ObjectiveInfo SelectProperObjective () {
		ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo ();

		if (availableObjectiveList.Count > 0) {
			ReachXTargetAmountObjective tempReachXTargetAmountObjective = availableObjectiveList [0];
			tempObjectiveInfo = ConvertToObjectiveInfo (tempReachXTargetAmountObjective);
			availableObjectiveList.Remove(tempReachXTargetAmountObjective);
			return tempObjectiveInfo;
		}
		return null;
	}

	public override void SetObjectiveIndex (ObjectiveInfo objectiveInfo, int index) {
		ReachXTargetAmountObjective curReachXTargetAmountObjective = allObjectiveList.First (val => val.Id == objectiveInfo.id);
		// Progress restarts at zero each game.
		curReachXTargetAmountObjective.CurAmount = 0;
		curReachXTargetAmountObjective.CurObjectiveIndex = index;
		selectedObjectiveList.Add (curReachXTargetAmountObjective);
	}

	public override int CheckObjective (object obj) {
		if (selectedObjectiveList.Count > 0) {
			// obj is not read; every call counts one unit toward the first selected objective.
			ReachXTargetAmountObjective tempSelectedReachXTargetAmountObjectivesList = selectedObjectiveList [0];
			tempSelectedReachXTargetAmountObjectivesList.CurAmount++;
			CountObjective (tempSelectedReachXTargetAmountObjectivesList);
			// Example: with a target of 5, the fifth call removes the objective and returns its
			// slot index; earlier calls return -1.
			if (tempSelectedReachXTargetAmountObjectivesList.CurAmount >= tempSelectedReachXTargetAmountObjectivesList.TargetAmount) {
				selectedObjectiveList.RemoveAt (0);
				return tempSelectedReachXTargetAmountObjectivesList.CurObjectiveIndex;
			} else {
				return -1;
			}
		} else {
			return -1;
		}
	}

	public override string CountObjective (object obj) {
		string counterText;
		ReachXTargetAmountObjective tempConv = (ReachXTargetAmountObjective)obj;
		counterText = tempConv.CurAmount + " / " + tempConv.TargetAmount;
		Accessor.ObjectiveManagerScript.SetObjectCounterText (counterText);
		return counterText;
	}

	public override int GetAvailableObjectiveCount () {
		return availableObjectiveList.Count;
	}

	protected override ObjectiveInfo ConvertToObjectiveInfo (object objective) {
		ReachXTargetAmountObjective tempObjective = (ReachXTargetAmountObjective)objective;
		// First throws if no ObjectiveInfo shares the id.
		return objectiveInfoList.First (val => val.id == tempObjective.Id);
	}

	protected ReachXTargetAmountObjective GetObjectiveWithLowestTargetAmount (List<ReachXTargetAmountObjective> tempAvailableObjectiveList) {
		IComparer<ReachXTargetAmountObjective> sortHelper = new ReachXTargetAmountComparer();
		if (tempAvailableObjectiveList.Count > 0) {
			// Sort reorders the list passed in; InitAvailableObjectives passes a fresh ToList
			// copy, so the stored lists keep their order.
			tempAvailableObjectiveList.Sort(sortHelper);
			return tempAvailableObjectiveList[0];
		} else {
			return null;
		}
	}
}

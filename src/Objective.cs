/*
 * Sets the contract that every objective category handler fulfils for ObjectiveManager.
 * InitObjectives runs once per XML entry at load, InitNewGame receives the remaining pool at each
 * game start, and SelectProperObjective, SetObjectiveIndex and CheckObjective are used during
 * selection and play. Derived classes fill in category and isCountable.
 */
using System.Collections.Generic;

public abstract class Objective
{
	protected ObjectiveCategoryEnum category;
	protected bool isCountable;

	protected Objective ()
	{
	}

	public abstract void InitNewGame (List<ObjectiveInfo> availableObjectiveInfoList);
	public abstract List<ObjectiveInfo> InitObjectives (int number, string description);
	public abstract void InitAvailableObjectives (List<ObjectiveInfo> availableObjectiveInfoList);
	public abstract ObjectiveInfo SelectProperObjective ();
	public abstract void SetObjectiveIndex (ObjectiveInfo objectiveInfo, int index);
	public abstract int CheckObjective (object obj);
	public abstract string CountObjective (object obj);
	public abstract int GetAvailableObjectiveCount ();
	
	protected abstract ObjectiveInfo ConvertToObjectiveInfo (object objective);
	
	public virtual ObjectiveCategoryEnum GetCategory () {
		return category;
	}
	
	public virtual bool IsCountable () {
		return isCountable;
	}
}

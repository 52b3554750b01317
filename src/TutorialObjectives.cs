using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The first run's tutorial mission: never offered among the current objectives, it is finished by
/// the tutorial itself(ObjectiveManager.TutorialObjectiveCompleted). Its description is kept as
/// the strings key, which the manager translates when the mission is done.
/// </summary>
public class TutorialObjectives : Objective
{
	private List<ObjectiveInfo> _tutorialObjectives;
	private ObjectiveInfo _selectedObjective;
	private int _selectedIndex;

	public TutorialObjectives()
	{
		category = ObjectiveCategoryEnum.Tutorial;
		isCountable = false;
		_tutorialObjectives = new List<ObjectiveInfo>();
		_selectedIndex = -1;
	}

	public override void InitNewGame(List<ObjectiveInfo> availableObjectiveInfoList)
	{
		_selectedObjective = null;
		_selectedIndex = -1;
		InitAvailableObjectives(availableObjectiveInfoList);
	}

	/// <summary>
	/// One objective per XML entry, id "Tutorial_number".
	/// </summary>
	public override List<ObjectiveInfo> InitObjectives(int number, string description)
	{
		string id = category.ToString() + "_" + number.ToString();
		ObjectiveInfo tempInfo = new ObjectiveInfo(category, id, number, description, isCountable);
		_tutorialObjectives.Add(tempInfo);
		return new List<ObjectiveInfo> { tempInfo };
	}

	/// <summary>
	/// Nothing is offered: the tutorial mission is never picked at random.
	/// </summary>
	public override void InitAvailableObjectives(List<ObjectiveInfo> availableObjectiveInfoList)
	{
	}

	public override ObjectiveInfo SelectProperObjective()
	{
		return null;
	}

	public override void SetObjectiveIndex(ObjectiveInfo objectiveInfo, int index)
	{
		_selectedObjective = _tutorialObjectives.FirstOrDefault(val => val.id == objectiveInfo.id);
		_selectedIndex = _selectedObjective != null ? index : -1;
	}

	/// <summary>
	/// A tutorial event completes the selected tutorial mission at once.
	/// </summary>
	public override int CheckObjective(object obj)
	{
		if (_selectedObjective == null)
		{
			return -1;
		}
		int index = _selectedIndex;
		_selectedObjective = null;
		_selectedIndex = -1;
		return index;
	}

	public override string CountObjective(object obj)
	{
		return string.Empty;
	}

	public override int GetAvailableObjectiveCount()
	{
		return 0;
	}

	protected override ObjectiveInfo ConvertToObjectiveInfo(object objective)
	{
		return (ObjectiveInfo)objective;
	}
}

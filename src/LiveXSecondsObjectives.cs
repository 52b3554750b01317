/*
 * Builds and tracks survival objectives that complete once the player has lived longer than a
 * target number of seconds. Each InitObjectives call adds one target. InitAvailableObjectives
 * offers only the smallest target still listed as available, so the pool holds at most one.
 * SelectProperObjective takes it and SetObjectiveIndex activates it. CheckObjective, fed the
 * elapsed time, refreshes the countdown text and may complete the first active objective. The
 * lists share instances, so a slot index set through one is seen in the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LiveXSecondsObjective
{
    public string Id;
    public int CurObjectiveIndex;
	public float TargetLifeTime;

    public LiveXSecondsObjective(string id, int curObjectiveIndex, float targetLifeTime)
    {
        Id = id;
        CurObjectiveIndex = curObjectiveIndex;
        TargetLifeTime = targetLifeTime;
    }
}

public class LiveXSecondsObjectives : Objective
{
    public List<LiveXSecondsObjective> availableLiveXSecondsObjectivesList;
    private List<LiveXSecondsObjective> allLiveXSecondsObjectivesList;
    private List<LiveXSecondsObjective> selectedLiveXSecondsObjectiveList;

    List<ObjectiveInfo> liveXSecondsObjectives;

    public LiveXSecondsObjectives()
    {
        category = ObjectiveCategoryEnum.Live_X_Seconds;
        isCountable = true;
        liveXSecondsObjectives = new List<ObjectiveInfo>();
        allLiveXSecondsObjectivesList = new List<LiveXSecondsObjective>();
        availableLiveXSecondsObjectivesList = new List<LiveXSecondsObjective>();
        selectedLiveXSecondsObjectiveList = new List<LiveXSecondsObjective>();
    }

    public override void InitNewGame(List<ObjectiveInfo> availableObjectiveList)
    {
        selectedLiveXSecondsObjectiveList.Clear();
        InitAvailableObjectives(availableObjectiveList);
    }

    public override List<ObjectiveInfo> InitObjectives(int number, string description)
    {
        List<ObjectiveInfo> resultList = new List<ObjectiveInfo>();

        string tempText = description;
		tempText = tempText.ToUpper();
		string tempString = tk2dTextMeshExtentions.GetTextWithProperLanguage(tempText);
        // The localized text keeps its case, so only a lowercase {amount} token is replaced.
        tempString = tempString.Replace("{amount}", number.ToString());

		// For number 60 the id is Live_X_Seconds_60 and the target life time is 60.
		string id = category.ToString() + "_" + number.ToString();

		LiveXSecondsObjective liveXSecondsObjective = new LiveXSecondsObjective(id, -1, number);
		allLiveXSecondsObjectivesList.Add(liveXSecondsObjective);

		ObjectiveInfo newObjectiveInfo = new ObjectiveInfo(category, id, number, tempString, isCountable, -1);
		liveXSecondsObjectives.Add(newObjectiveInfo);
		resultList.Add(newObjectiveInfo);

        return resultList;
    }

    public override void InitAvailableObjectives(List<ObjectiveInfo> availableObjectiveList)
    {
        availableLiveXSecondsObjectivesList.Clear();
        List<ObjectiveInfo> availableLiveXSecondsObjectiveInfoList = availableObjectiveList.FindAll(val => val.category == category).ToList();
        // Matches on the number field against TargetLifeTime rather than on id.
        List<LiveXSecondsObjective> modifiedListForOneCategory = allLiveXSecondsObjectivesList.Where(objective => availableLiveXSecondsObjectiveInfoList.Any(val => val.number == objective.TargetLifeTime)).ToList();
        if (modifiedListForOneCategory.Count > 0)
        {
            // Only the shortest target is offered, e.g. available 60 and 120 give just the 60
            // second objective; ties keep the earliest.
            LiveXSecondsObjective tempObj = GetMinimumLifeTime(modifiedListForOneCategory);
            availableLiveXSecondsObjectivesList.Add(tempObj);
        }
    }

    public override ObjectiveInfo SelectProperObjective()
    {
        ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo();

        if (availableLiveXSecondsObjectivesList.Count > 0)
        {
            // The pool holds at most one entry, so the first is taken instead of a random pick.
            LiveXSecondsObjective selectedObjective = availableLiveXSecondsObjectivesList[0];
            tempObjectiveInfo = ConvertToObjectiveInfo(selectedObjective);
            availableLiveXSecondsObjectivesList.Remove(selectedObjective);
            return tempObjectiveInfo;
        }
        return null;
    }

    public override void SetObjectiveIndex(ObjectiveInfo objectiveInfo, int index)
    {
        LiveXSecondsObjective tempObjective = allLiveXSecondsObjectivesList.First(val => val.Id == objectiveInfo.id);
        tempObjective.CurObjectiveIndex = index;

        selectedLiveXSecondsObjectiveList.Add(tempObjective);
    }

    public override int CheckObjective(object obj)
    {
        if (selectedLiveXSecondsObjectiveList.Count > 0)
        {
            // Updates the countdown text on every call before testing completion.
            CountObjective(obj);
            // obj must be a boxed float; unboxing a boxed double or int throws
            // InvalidCastException.
            float liveTime = (float)obj;
            // Strictly greater, so exactly reaching the target does not complete; only the first
            // active objective is checked.
            if (liveTime > selectedLiveXSecondsObjectiveList[0].TargetLifeTime)
            {
                LiveXSecondsObjective tempLiveXSecondsObjective = selectedLiveXSecondsObjectiveList[0];
                selectedLiveXSecondsObjectiveList.RemoveAt(0);
                return tempLiveXSecondsObjective.CurObjectiveIndex;
            }
            return -1;
        }
        else
            return -1;
    }

    public override string CountObjective(object obj)
    {
        string counterText;
        float elapsedSeconds = (float)obj;
        // Reads the first active objective, which CheckObjective ensures exists. Elapsed time is
        // truncated to whole seconds, e.g. target 60 and 45.7 elapsed leave 15 seconds, shown as
        // minutes and seconds: 00.15.
        TimeSpan remainingTimeSpan = TimeSpan.FromSeconds(selectedLiveXSecondsObjectiveList[0].TargetLifeTime - (int)elapsedSeconds);
        counterText = string.Format("{0:D2}.{1:D2}", remainingTimeSpan.Minutes, remainingTimeSpan.Seconds);
        Accessor.ObjectiveManagerScript.SetObjectCounterText(counterText);
        return counterText;
    }

    public override int GetAvailableObjectiveCount()
    {
        return availableLiveXSecondsObjectivesList.Count;
    }

    protected override ObjectiveInfo ConvertToObjectiveInfo(object objective)
    {
        LiveXSecondsObjective tempLiveXSecondsObjective = (LiveXSecondsObjective)objective;
        return liveXSecondsObjectives.Find(val => val.id == tempLiveXSecondsObjective.Id);
    }

    private LiveXSecondsObjective GetMinimumLifeTime(List<LiveXSecondsObjective> objectiveList)
    {
        // Assumes a non-empty list; the caller checks Count first.
        LiveXSecondsObjective resultObj = objectiveList[0];

        for (int i = 1; i < objectiveList.Count; i++)
        {
            if (objectiveList[i].TargetLifeTime < resultObj.TargetLifeTime)
                resultObj = objectiveList[i];
        }

        return resultObj;
    }
}

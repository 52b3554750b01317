/*
 * Builds and tracks objectives asking for an amount of combos of one type from the combo manager's
 * comboSpecs. InitObjectives creates one objective per combo type for the given amount.
 * InitAvailableObjectives keeps, per type, only the available one with the lowest target.
 * SelectProperObjective draws one at random and SetObjectiveIndex activates it with a fresh count.
 * CheckObjective, called with a combo type string, advances the count, updates the counter text
 * and reports completion. Instances are shared across the three lists, so progress set through one
 * is seen in the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// CurComboAmount is progress toward TargetComboAmount.
/// </summary>
public class MakeXCombosObjective
{
    public string Id;
    public int CurObjectiveIndex;
    public int TargetComboAmount;
    public string ComboType;
    public int CurComboAmount;

    public MakeXCombosObjective(string id, int curObjectiveIndex, int comboAmount, string comboType)
    {
        Id = id;
        CurObjectiveIndex = curObjectiveIndex;
        TargetComboAmount = comboAmount;
        ComboType = comboType;
        CurComboAmount = 0;
    }
}
public class MakeXCombosObjectives : Objective
{
    public List<MakeXCombosObjective> availableObjectiveList;
    private List<MakeXCombosObjective> allObjectiveList;
    private List<MakeXCombosObjective> selectedObjectiveList;

    List<ObjectiveInfo> objectiveInfoList;

    public MakeXCombosObjectives()
    {
        category = ObjectiveCategoryEnum.Make_X_Combos;
        isCountable = true;
        objectiveInfoList = new List<ObjectiveInfo>();
        allObjectiveList = new List<MakeXCombosObjective>();
        availableObjectiveList = new List<MakeXCombosObjective>();
        selectedObjectiveList = new List<MakeXCombosObjective>();
    }

    public override void InitNewGame(List<ObjectiveInfo> availableObjectiveList)
    {
        selectedObjectiveList.Clear();
        InitAvailableObjectives(availableObjectiveList);
    }

    public override List<ObjectiveInfo> InitObjectives(int number, string description)
    {
        string tempDescription = description;
		tempDescription = tempDescription.ToUpper();
        string tempText = tk2dTextMeshExtentions.GetTextWithProperLanguage(tempDescription);
        tempText = tempText.ToLower();

        string tempString;

        List<ObjectiveInfo> resultList = new List<ObjectiveInfo>();

        foreach (KeyValuePair<int, string> combo in Accessor.ComboManagerScript.comboSpecs)
        {
            tempString = tempText.Replace("{amount}", number.ToString());
            // For number 3 and a comboSpecs entry with key 2 and value T, {amount} becomes 3,
            // {subject} becomes " 2x T combo", and the id below is Make_X_Combos_3_T.
            tempString = tempString.Replace("{subject}", " " + combo.Key + "x " + combo.Value + " combo");

            string id = category + "_" + number + "_" + combo.Value;

            MakeXCombosObjective makeXCombosObjective = new MakeXCombosObjective(id, -1, number, combo.Value);
            allObjectiveList.Add(makeXCombosObjective);

            ObjectiveInfo newObjectiveInfo = new ObjectiveInfo(category, id, number, tempString, isCountable, -1);
            objectiveInfoList.Add(newObjectiveInfo);
            resultList.Add(newObjectiveInfo);
        }
        return resultList;
    }

    public override void InitAvailableObjectives(List<ObjectiveInfo> availableObjectiveInfoList)
    {
        availableObjectiveList.Clear();
        List<ObjectiveInfo> availableObjectiveInfoCategoryList = availableObjectiveInfoList.FindAll(val => val.category == category).ToList();
        // Matches this category's available infos by id.
        List<MakeXCombosObjective> modifiedListForOneCategory = allObjectiveList.Where(objective => availableObjectiveInfoCategoryList.Any(val => val.id == objective.Id)).ToList();

        MakeXCombosObjective tempAddedObjective;
        // At most one objective per combo type enters the pool.
        foreach (KeyValuePair<int, string> combo in Accessor.ComboManagerScript.comboSpecs)
        {
            tempAddedObjective = GetObjectiveWithLowestComboAmount(modifiedListForOneCategory, combo.Value);
            if (tempAddedObjective != null)
            {
                availableObjectiveList.Add(tempAddedObjective);
            }
        }
    }

    public override ObjectiveInfo SelectProperObjective()
    {
        int tempChoosenIndex;
        ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo();
        if (availableObjectiveList.Count > 0)
        {
            // The chosen objective is removed below, so it is not drawn again until the pool is
            // rebuilt; an empty pool returns null.
            tempChoosenIndex = Utilities.NextInt(0, availableObjectiveList.Count);
            MakeXCombosObjective selectedObjective = availableObjectiveList[tempChoosenIndex];
            tempObjectiveInfo = ConvertToObjectiveInfo(selectedObjective);

            availableObjectiveList.Remove(selectedObjective);
            return tempObjectiveInfo;
        }
        return null;
    }

    public override void SetObjectiveIndex(ObjectiveInfo objectiveInfo, int index)
    {
        MakeXCombosObjective tempObijective = allObjectiveList.First(val => val.Id == objectiveInfo.id);
        tempObijective.CurObjectiveIndex = index;
        // Resets progress so a reused objective starts counting from zero.
        tempObijective.CurComboAmount = 0;

        selectedObjectiveList.Add(tempObijective);
    }

    public override int CheckObjective(object obj)
    {
        // obj must be the combo type string; only the first active objective of that type
        // advances.
        string comboType = (string)obj;
        List<MakeXCombosObjective> selectedObjectives = selectedObjectiveList.FindAll(val => val.ComboType == comboType).ToList();
        if (selectedObjectives.Count > 0)
        {
            selectedObjectives[0].CurComboAmount++;

            CountObjective(selectedObjectives[0]);

            // Completes when the count reaches the target, e.g. a target of 3 completes on the
            // third matching combo; it then leaves the active list and its slot index is returned.
            if (selectedObjectives[0].CurComboAmount >= selectedObjectives[0].TargetComboAmount)
            {
                selectedObjectiveList.Remove(selectedObjectives[0]);
                return selectedObjectives[0].CurObjectiveIndex;
            }
            else
                return -1;
        }
        return -1;
    }

    public override string CountObjective(object obj)
    {
        string counterText;
        MakeXCombosObjective tempObject = (MakeXCombosObjective)obj;
        // Reads current over target, e.g. 2 / 3.
        counterText = tempObject.CurComboAmount + " / " + tempObject.TargetComboAmount;
        Accessor.ObjectiveManagerScript.SetObjectCounterText(counterText);
        return counterText;
    }

    public override int GetAvailableObjectiveCount()
    {
        return availableObjectiveList.Count;
    }

    protected override ObjectiveInfo ConvertToObjectiveInfo(object objective)
    {
        MakeXCombosObjective tempObjective = (MakeXCombosObjective)objective;
        // First throws InvalidOperationException if no info has this id.
        return objectiveInfoList.First(val => val.id == tempObjective.Id);
    }

    private MakeXCombosObjective GetObjectiveWithLowestComboAmount(List<MakeXCombosObjective> objectiveList, string comboType)
    {
        // Returns null when no objective has this combo type.
        if (objectiveList.Any(val => val.ComboType == comboType))
        {
            List<MakeXCombosObjective> filteredList = objectiveList.FindAll(val => val.ComboType == comboType).ToList();
            MakeXCombosObjective resultObj = filteredList[0];

            for (int i = 1; i < filteredList.Count; i++)
            {
                // Strict less-than keeps the earliest entry among equal targets.
                if (filteredList[i].TargetComboAmount < resultObj.TargetComboAmount)
                    resultObj = filteredList[i];
            }

            return resultObj;
        }
        else
            return null;
    }
}

/*
 * Builds and tracks objectives that complete when the player is killed by a given walking enemy.
 * InitObjectives creates one entry per walking enemy type. InitNewGame and InitAvailableObjectives
 * narrow these to owned enemies whose id is still listed as available. SelectProperObjective draws
 * one at random, SetObjectiveIndex activates it in a slot, and CheckObjective completes it on a
 * matching killer. The three GetKilledByObjective lists share instances, so a slot index set
 * through one is seen in the others; progress is never counted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// One candidate objective: its id, the enemy type it names, and the slot it fills once selected,
/// -1 until then.
/// </summary>
public class GetKilledByObjective
{
    public string Id;
    public int CurObjectiveIndex;
    public EnemyNameEnum EnemyName;

    public GetKilledByObjective(string id, int curObjectiveIndex, EnemyNameEnum enemyName)
    {
        Id = id;
        CurObjectiveIndex = curObjectiveIndex;
        EnemyName = enemyName;
    }
}

public class GetKilledByObjectives: Objective
{

    public List<GetKilledByObjective> availableGetKilledByObjectivesList;
    private List<GetKilledByObjective> allGetKilledByObjectivesList;
    private List<GetKilledByObjective> selectedGetKilledByObjectivesList;

    List<ObjectiveInfo> getKilledByObjectives;
    private int maxEnemyId;

    public GetKilledByObjectives()
    {
        category = ObjectiveCategoryEnum.Get_Killed_By;
        isCountable = false;
        getKilledByObjectives = new List<ObjectiveInfo>();
        allGetKilledByObjectivesList = new List<GetKilledByObjective>();
        availableGetKilledByObjectivesList = new List<GetKilledByObjective>();
        selectedGetKilledByObjectivesList = new List<GetKilledByObjective>();
        // InitObjectives walks enemy ids from 1 up to this highest enum value.
        maxEnemyId = Utilities.HighestValueInEnum(typeof(EnemyNameEnum));
    }

    public override void InitNewGame(List<ObjectiveInfo> availableObjectiveList)
    {
        selectedGetKilledByObjectivesList.Clear();
        InitAvailableObjectives(availableObjectiveList);
    }

    public override List<ObjectiveInfo> InitObjectives(int number, string description)
    {
        GetKilledByObjective tempGetKilledObjective;
        string tempString;
        string tempDescription = description;
		tempDescription = tempDescription.ToUpper();
		// Lowercasing the localized text also lowercases the placeholder, so a {subject} token in
		// any case matches the Replace below.
		string tempText = tk2dTextMeshExtentions.GetTextWithProperLanguage(tempDescription);
        tempText = tempText.ToLower();
        string desc;
        int spriteId;

        // Starts at 1, so an enum member with value 0 never becomes an objective.
        for (int i = 1; i <= maxEnemyId; i++)
        {
            if (EnemyXMLParser.GetEnemyType((EnemyNameEnum)i) == (int)EnemyTypeEnum.WalkingEnemy)
            {
                string sprite = TypeIdentifier.GetEnemyName((EnemyNameEnum)i);
                // The sprite name is the enemy name without its mon_ prefix, looked up in the
                // darkling sprite collection.
                sprite = sprite.Replace("mon_", string.Empty);
                spriteId = Accessor.ObjectiveManagerScript.darklingSpriteCollectionData.GetSpriteIdByName(sprite);

                string customname = EnemyXMLParser.GetEnemyDisplayName((EnemyNameEnum)i);
                customname = tk2dTextMeshExtentions.GetTextWithProperLanguage(customname.ToUpper());

                desc = tempText;
                desc = tempText.Replace("{subject}", customname);
                desc = desc.ToLower();

                // The id is the category name, an underscore and the enemy enum name;
                // InitAvailableObjectives and SetObjectiveIndex match on this string.
                tempString = category + "_" + (EnemyNameEnum)i;

                tempGetKilledObjective = new GetKilledByObjective(tempString, -1, (EnemyNameEnum)i);
                allGetKilledByObjectivesList.Add(tempGetKilledObjective);

                ObjectiveInfo newObjectiveInfo = new ObjectiveInfo(ObjectiveCategoryEnum.Get_Killed_By, tempString, number, desc, isCountable, spriteId);
                getKilledByObjectives.Add(newObjectiveInfo);
            }
        }
        // Returns the whole accumulated list, including entries from earlier calls, not just this
        // call's entries.
        return getKilledByObjectives;
    }

    public override void InitAvailableObjectives(List<ObjectiveInfo> availableObjectiveList)
    {
        availableGetKilledByObjectivesList.Clear();
        List<ObjectiveInfo> availableObjectiveListWithOneCategory = availableObjectiveList.FindAll(val => val.category == category).ToList();
        List<EnemyNameEnum> availableMonomons = new List<EnemyNameEnum>();

        // Works on a copy so removing mon_lum leaves the user's owned list unchanged; List.Remove
        // drops only the first occurrence.
        foreach (EnemyNameEnum eName in Accessor.UserScript.ownedMonomonsList)
        {
            availableMonomons.Add(eName);
        }
        availableMonomons.Remove(EnemyNameEnum.mon_lum);

        // Keeps owned enemies, then below only those whose id appears among this category's
        // available infos.
        List<GetKilledByObjective> getKilledList = allGetKilledByObjectivesList.Where(getKilledByObjective => availableMonomons.Contains(getKilledByObjective.EnemyName)).ToList();

        foreach (GetKilledByObjective item in getKilledList)
        {
            if (availableObjectiveListWithOneCategory.Any(val => val.id == item.Id))
            {
                availableGetKilledByObjectivesList.Add(item);
            }
        }
    }

    public override ObjectiveInfo SelectProperObjective()
    {
        int tempChoosenIndex;
        ObjectiveInfo tempObjectiveInfo = new ObjectiveInfo();
        if (availableGetKilledByObjectivesList.Count > 0)
        {
            // The chosen entry is removed below, so it cannot be drawn again until the pool is
            // rebuilt; an empty pool returns null.
            tempChoosenIndex = Utilities.NextInt(0, availableGetKilledByObjectivesList.Count);
            GetKilledByObjective selectedObjective = availableGetKilledByObjectivesList[tempChoosenIndex];
            tempObjectiveInfo = ConvertToObjectiveInfo(selectedObjective);
            availableGetKilledByObjectivesList.Remove(selectedObjective);
            return tempObjectiveInfo;
        }
        return null;
    }

    public override void SetObjectiveIndex(ObjectiveInfo objectiveInfo, int index)
    {
        // First throws InvalidOperationException when no entry has this id.
        GetKilledByObjective tempObjective = allGetKilledByObjectivesList.First(val => val.Id == objectiveInfo.id);
        tempObjective.CurObjectiveIndex = index;

        selectedGetKilledByObjectivesList.Add(tempObjective);
    }

    public override int CheckObjective(object obj)
    {
        if (obj != null)
        {
            // obj must be an Enemy; a null obj gives -1.
            EnemyNameEnum getKilledBy = ((Enemy)obj).enemyName;
            List<GetKilledByObjective> selectedObjectives = selectedGetKilledByObjectivesList.Where(val => val.EnemyName == getKilledBy).ToList();
            if (selectedObjectives.Count > 0)
            {
                // Only the first matching active objective completes per death, and removing it
                // stops it completing twice.
                selectedGetKilledByObjectivesList.Remove(selectedObjectives[0]);
                return selectedObjectives[0].CurObjectiveIndex;
            }
            return -1;
        }
        return -1;
    }

    public override string CountObjective(object obj)
    {
        // This category is not countable, so there is no counter text to produce.
        throw new NotSupportedException();
    }

    public override int GetAvailableObjectiveCount()
    {
        return availableGetKilledByObjectivesList.Count;
    }

    protected override ObjectiveInfo ConvertToObjectiveInfo(object objective)
    {
        GetKilledByObjective tempGetKilledByObjective = (GetKilledByObjective)objective;
        // Find returns null when no info has the id.
        return getKilledByObjectives.Find(val => val.id == tempGetKilledByObjective.Id);
    }
}

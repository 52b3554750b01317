/*
 * Tracks, for each enemy type, whether the player has reached KillCount kills of it. It combines
 * counts saved in PlayerPrefs with kills from the current session.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonKillAchievement : Achievement
{
    #region Fields

    public string AchievementID = "mon_kill";
    public Dictionary<EnemyNameEnum, int> LockedEnemiesAndSavedCount;
    public Dictionary<EnemyNameEnum, int> LockedEnemiesUnsavedCount;
    public int KillCount;
    public int CurCount;

    #endregion

    #region Public Methods

    public override void InitAchievement(int killCount)
    {
        KillCount = killCount;
        LockedEnemiesAndSavedCount = new Dictionary<EnemyNameEnum, int>();
        LockedEnemiesUnsavedCount = new Dictionary<EnemyNameEnum, int>();


        // The loop starts at 1 and runs through the highest value, so enum value 0 is never
        // tracked.
        for (int i = 1; i <= Utilities.HighestValueInEnum(typeof(EnemyNameEnum)); i++)
        {
            // The key is the type's name followed by the achievement id, and a missing key reads
            // as 0; any type already at KillCount or above marks the achievement completed.
            CurCount = PlayerPrefs.GetInt(System.Enum.GetName(typeof(EnemyNameEnum), i) + AchievementID, 0);
            if (CurCount < KillCount)
            {
                LockedEnemiesAndSavedCount.Add((EnemyNameEnum) i, CurCount);
            }
            else
            {
                IsCompleted = true;
            }
        }
    }

    public override string CheckAchievement(object o)
    {
        // The pair holds an enemy type and its session kill count; the type must still be in
        // LockedEnemiesAndSavedCount, or the indexer throws.
        KeyValuePair<EnemyNameEnum, int> tempPair = (KeyValuePair<EnemyNameEnum, int>) o;

        // Unlocks only on an exact total. With KillCount 50 and 45 saved, a session count of 5
        // returns the display name, while 3 just stores 48 for saving.
        if (LockedEnemiesAndSavedCount[tempPair.Key] + tempPair.Value == KillCount)
        {
            LockedEnemiesUnsavedCount[tempPair.Key] = KillCount;
            LockedEnemiesAndSavedCount.Remove(tempPair.Key);
            return TypeIdentifier.GetDisplayEnemyName(tempPair.Key);
        }

        if (LockedEnemiesUnsavedCount.ContainsKey(tempPair.Key))
        {
            LockedEnemiesUnsavedCount[tempPair.Key] = LockedEnemiesAndSavedCount[tempPair.Key] + tempPair.Value;
        }
        else
        {
            LockedEnemiesUnsavedCount.Add(tempPair.Key, LockedEnemiesAndSavedCount[tempPair.Key] + tempPair.Value);
        }

        return null;
    }

    public override bool CheckIfAchievementUnlockedAlready(object input)
    {
        KeyValuePair<EnemyNameEnum, int> tempPair = (KeyValuePair<EnemyNameEnum, int>) input;

        // Returns false, meaning still open, only for a locked type whose total is at most
        // KillCount.
        if (LockedEnemiesAndSavedCount.ContainsKey(tempPair.Key) && LockedEnemiesAndSavedCount[tempPair.Key] + tempPair.Value <= KillCount)
        {
            return false;
        }

        return true;
    }

    public override void SavePlayerPrefs()
    {
        foreach (KeyValuePair<EnemyNameEnum, int> pair in LockedEnemiesUnsavedCount)
        {
            // Adding the enum to the string writes its name, matching the key InitAchievement
            // reads.
            Accessor.PlayerPrefsManagerScript.SetPlayerPref(pair.Key + AchievementID, pair.Value);
        }
    }

    #endregion
}

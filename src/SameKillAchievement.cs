/*
 * Unlocks a streak achievement for an enemy type when the last N kills are all of that type, with
 * N set by InitAchievement. Unlocked types are kept in isAchievementUnlocked and written to
 * PlayerPrefs by SavePlayerPrefs. CheckAchievement returns the platform achievement id for N.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SameKillAchievement : Achievement
{
    #region Fields

    public string AchievementID = "same_kill";
    public Dictionary<EnemyNameEnum, int> LockedEnemiesAndSavedCount;
    public Dictionary<EnemyNameEnum, int> LockedEnemiesUnsavedCount;
    private int _sameNumber;
    private int _curCount;
    private Dictionary<EnemyNameEnum, bool> isAchievementUnlocked;

    /// <summary>
    /// Keyed by streak length; CheckAchievement looks up _sameNumber here, so a length missing from
    /// this table makes the lookup throw.
    /// </summary>
    public static Dictionary<int, string> AndroidAchievementIds = new Dictionary<int, string>()
        {
            {3, "ACHIEVEMENT_ID_SAME_KILL_3"},
            {5, "ACHIEVEMENT_ID_SAME_KILL_5"},
            {6, "ACHIEVEMENT_ID_SAME_KILL_6"},
            {7, "ACHIEVEMENT_ID_SAME_KILL_7"},
            {10, "ACHIEVEMENT_ID_SAME_KILL_10"}
        };

    #endregion

    #region Public Methods

    public override void InitAchievement(int number)
    {
        _sameNumber = number;

        LockedEnemiesAndSavedCount = new Dictionary<EnemyNameEnum, int>();
        LockedEnemiesUnsavedCount = new Dictionary<EnemyNameEnum, int>();
        isAchievementUnlocked = new Dictionary<EnemyNameEnum, bool>();
        // Covers enum values from 1 up to, but not including, the highest.
        for (int i = 1; i < Utilities.HighestValueInEnum(typeof (EnemyNameEnum)); i++)
        {
            _curCount = PlayerPrefs.GetInt(System.Enum.GetName(typeof (EnemyNameEnum), i) + AchievementID + _sameNumber, 0);

            // A stored value equal to the streak length marks that type as already unlocked; the key
            // holds the length too, as each length is unlocked on its own.
            if (_curCount == _sameNumber)
            {
                isAchievementUnlocked.Add((EnemyNameEnum) i, true);
                IsCompleted = true;
            }
            else
            {
                LockedEnemiesAndSavedCount.Add((EnemyNameEnum) i, _curCount);
            }
        }
    }

    public override string CheckAchievement(object input)
    {
        List<EnemyNameEnum> kills = (List<EnemyNameEnum>) input;

        if (kills.Count >= _sameNumber)
        {
            // Keeps only the last N kills: with N of 3, [A, B, B, B] becomes [B, B, B], which
            // unlocks B.
            kills = kills.GetRange(kills.Count - _sameNumber, _sameNumber);
        }
        else
        {
            return null;
        }

        if (kills.Count >= _sameNumber && kills.All(o => o == kills[0]))
        {
            // Add throws on a type already present, so this must not run for a type that
            // CheckIfAchievementUnlockedAlready reports as unlocked.
            isAchievementUnlocked.Add(kills[0], true);
            LockedEnemiesAndSavedCount.Remove(kills[0]);


            return AndroidAchievementIds[_sameNumber];
        }


        return null;
    }

    public override bool CheckIfAchievementUnlockedAlready(object input)
    {
        List<EnemyNameEnum> kills = (List<EnemyNameEnum>) input;

        // Only the most recent kill's type is checked; an empty list makes this index throw.
        EnemyNameEnum lastKill = kills[kills.Count - 1];

        if (isAchievementUnlocked.ContainsKey(lastKill))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the streak length under each unlocked type's key, as InitAchievement reads it.
    /// </summary>
    public override void SavePlayerPrefs()
    {
        foreach (EnemyNameEnum enemyName in isAchievementUnlocked.Keys)
        {
            Accessor.PlayerPrefsManagerScript.SetPlayerPref(enemyName + AchievementID + _sameNumber, _sameNumber);
        }
    }

    #endregion
}

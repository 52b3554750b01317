using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unlocks when the kills of every enemy type add up to _killNumber; each kill checked counts one.
/// </summary>
public class TotalKillAchievement : Achievement
{
    #region Fields

    public string AchievementID = "total_kill";
    private int _killNumber;
    private int _curCount;

    /// <summary>
    /// Keyed by kill count; CheckAchievement looks up _killNumber here, so only 100, 500, 1000, 5000
    /// and 10000 are valid numbers.
    /// </summary>
    public static Dictionary<int, string> AndroidAchievementIds = new Dictionary<int, string>()
        {
            {100, "ACHIEVEMENT_ID_TOTAL_KILL_100"},
            {500, "ACHIEVEMENT_ID_TOTAL_KILL_500"},
            {1000, "ACHIEVEMENT_ID_TOTAL_KILL_1000"},
            {5000, "ACHIEVEMENT_ID_TOTAL_KILL_5000"},
            {10000, "ACHIEVEMENT_ID_TOTAL_KILL_10000"}
        };

    #endregion

    #region Public Methods

    public override void InitAchievement(int number)
    {
        _killNumber = number;

        // The kills counted so far, saved per kill count; the count stops at _killNumber, which
        // marks the achievement as already unlocked.
        _curCount = PlayerPrefs.GetInt(AchievementID + _killNumber, 0);
        IsCompleted = _curCount >= _killNumber;
    }

    /// <summary>
    /// Counts one kill; the input is not read.
    /// </summary>
    public override string CheckAchievement(object input)
    {
        _curCount++;

        if (_curCount == _killNumber)
        {
            return AndroidAchievementIds[_killNumber];
        }

        return null;
    }

    public override bool CheckIfAchievementUnlockedAlready(object input)
    {
        return IsCompleted;
    }

    public override void SavePlayerPrefs()
    {
        Accessor.PlayerPrefsManagerScript.SetPlayerPref(AchievementID + _killNumber, _curCount);
    }

    #endregion
}

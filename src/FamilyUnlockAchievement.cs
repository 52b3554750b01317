using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Unlocks when every species of one family is owned; one per family.
/// </summary>
public class FamilyUnlockAchievement : Achievement
{
    #region Fields

    public string AchievementID = "family_unlock";
    private EnemyFamilyEnum _family;

    public static Dictionary<EnemyFamilyEnum, string> AndroidAchievementIds = new Dictionary<EnemyFamilyEnum, string>()
        {
            {EnemyFamilyEnum.Crawler, "ACHIEVEMENT_ID_FAMILY_UNLOCK_CRAWLER"},
            {EnemyFamilyEnum.Masked, "ACHIEVEMENT_ID_FAMILY_UNLOCK_MASKED"},
            {EnemyFamilyEnum.Winged, "ACHIEVEMENT_ID_FAMILY_UNLOCK_WINGED"}
        };

    #endregion

    #region Public Methods

    /// <summary>
    /// Takes the family's EnemyFamilyEnum value.
    /// </summary>
    public override void InitAchievement(int family)
    {
        _family = (EnemyFamilyEnum) family;

        // A stored 1 marks the family as already unlocked.
        IsCompleted = PlayerPrefs.GetInt(_family + AchievementID, 0) == 1;
    }

    /// <summary>
    /// The input is not read: the owned species of the family are counted against all of its
    /// species.
    /// </summary>
    public override string CheckAchievement(object input)
    {
        int ownedCount = Accessor.UserScript.ownedMonomonsList.Count(o => EnemyXMLParser.ReadFamilyFromXML(o) == _family);

        if (ownedCount >= EnemyXMLParser.TotalEnemyInFamily[_family])
        {
            return AndroidAchievementIds[_family];
        }

        return null;
    }

    public override bool CheckIfAchievementUnlockedAlready(object input)
    {
        return IsCompleted;
    }

    public override void SavePlayerPrefs()
    {
        if (IsCompleted)
        {
            Accessor.PlayerPrefsManagerScript.SetPlayerPref(_family + AchievementID, 1);
        }
    }

    #endregion
}

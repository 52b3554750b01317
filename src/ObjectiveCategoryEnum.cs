/// <summary>
/// Lists objective categories in order, from Null at 0, the default, to Feed_X_Flying_Monomons at
/// 11.
/// </summary>
public enum ObjectiveCategoryEnum
{
    Null,
    Tutorial,
    Mon_Kills,
    Get_Killed_By,
    Live_X_Seconds,
    Make_X_Combos,
    Collect_X_Stars_InBonusStage,
    Collect_X_Stars,
    Use_X_Bonuses,
    Kill_X_Monomons,
    Hit_X_Stars_On_The_Ground,
    Feed_X_Flying_Monomons,
}

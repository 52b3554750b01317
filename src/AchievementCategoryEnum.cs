/// <summary>
/// Names achievement categories, valued from Mon_Kills at 0 to Family_Unlock at 3.
/// </summary>
public enum AchievementCategoryEnum
{
    Mon_Kills,
    Total_Kills,
    Same_Kills,
    Family_Unlock
}

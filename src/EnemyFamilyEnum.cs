/// <summary>
/// Numbers the three enemy families 1 to 3, so a default of 0 matches none.
/// </summary>
public enum EnemyFamilyEnum
{
    Crawler=1,
    Masked=2,
    Winged=3
}

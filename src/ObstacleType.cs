/// <summary>
/// None is -1, so mon_c13 is 0 and mon_w12 is 5, while the same names in EnemyNameEnum hold 33 to
/// 38.
/// </summary>
public enum ObstacleType
{    None=-1,
    mon_c13,
    mon_c14,
    mon_m11,
    mon_m12,
    mon_w11,
    mon_w12
}

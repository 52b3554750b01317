/// <summary>
/// Names each enemy; none is -1 and the rest count up from 0, so mon_c12 is 12 and mon_w10 is 32,
/// while the later c13 to w12 entries take 33 to 38 and the three bosses 39 to 41.
/// </summary>
public enum EnemyNameEnum
{
    none=-1,
    mon_lum,
    mon_c1,
    mon_c2,
    mon_c3,
    mon_c4,
    mon_c5,
    mon_c6,
    mon_c7,
    mon_c8,
    mon_c9,
    mon_c10,
    mon_c11,
    mon_c12,
    mon_m1,
    mon_m2,
    mon_m3,
    mon_m4,
    mon_m5,
    mon_m6,
    mon_m7,
    mon_m8,
    mon_m9,
    mon_m10,
    mon_w1,
    mon_w2,
    mon_w3,
    mon_w4,
    mon_w5,
    mon_w6,
    mon_w7,
    mon_w8,
    mon_w9,
    mon_w10,
    mon_c13,
    mon_c14,
    mon_m11,
    mon_m12,
    mon_w11,
    mon_w12,
    _mon_cboss,
    _mon_mboss,
    _mon_wboss
}

/*
 * Holds the values read for one character entry. The constructor gives each list an empty
 * instance, so entries that the parser does not fill still return an empty list rather than null.
 */
using System.Collections.Generic;

public class EnemyXMLAttributes
{
    public string stringName;
    public EnemyNameEnum enemyName;
    public EnemyFamilyEnum enemyFamily;
    public ObstacleType obstacleName;
    public string description;
    public string displayName;
    /// <summary>
    /// Filled from the "unlocklevel" attribute and compared against both kill totals and level
    /// numbers by the parser.
    /// </summary>
    public int killCount;
    public EnemyTypeEnum enemyType;
    public bool isSymmetric;
    public GestureTypeEnum enemySign;
    public float maxScale;
    public float minScale;

    public List<int> deathQuoteList;
    public List<float> animationCoefList;
    public List<float> animationTimeList;
    public EnemyXMLAttributes()
    {
        this.deathQuoteList = new List<int>();
        this.animationCoefList = new List<float>();
        this.animationTimeList = new List<float>();
    }
}

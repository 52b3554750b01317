/// <summary>
/// Names six analytics events, from Score at 0 to SmallStarsCollected at 5.
/// </summary>
public enum GameAnalyticsEventEnum
{
    Score,
    EnemyKillCount,
    BonusUsed,
    Duration,
    BigStarsCollected,
    SmallStarsCollected
}

/// <summary>
/// Names six experience sources, from Score at 0 to ObjectiveCompleted at 5.
/// </summary>
public enum ExperienceEnum
{
    Score,
    EnemyKill,
    SmallStar,
    BigStar,
    BonusUsed,
    ObjectiveCompleted
};

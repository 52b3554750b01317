/// <summary>
/// Pairs collected and missed actions for sparks, life sparks and bonuses at 0 to 5, then InitGame
/// at 6.
/// </summary>
public enum ScoreActionEnum
{CollectedSpark, MissedSpark, CollectedLifeSpark, MissedLifeSpark,CollectedBonus, MissedBonus, InitGame}

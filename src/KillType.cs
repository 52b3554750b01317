/// <summary>
/// Init sits last at 3, so a default value of 0 reads as ByPlayer.
/// </summary>
public enum KillType
{ByPlayer, ByTime, ByBonus,Init }

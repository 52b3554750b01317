/// <summary>
/// Names automatic and manual killing modes, with AutoKill at 0 as the default.
/// </summary>
public enum KillingModeEnum
{
	AutoKill,ManualKill
}

/// <summary>
/// Names task states, from NotRunning at 0 to Complete at 5.
/// </summary>
public enum P31TaskState 
{
	NotRunning,
	Running,
	InBackground,
	Paused,
	Canceled,
	Complete
}

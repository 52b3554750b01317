/// <summary>
/// The audio sources SoundManager fades in and out.
/// </summary>
public enum Sourcetype
{
	Rain,
	SwipeLoop,
	SwipeStart,
	Theme
}

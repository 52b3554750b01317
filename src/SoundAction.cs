/// <summary>
/// Play starts the swipe sound; Stop is the other branch of SoundManager.Play_SwipeSound.
/// </summary>
public enum SoundAction
{
	Play,
	Stop
}

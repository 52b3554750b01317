/// <summary>
/// Names four fade layer reasons, from Pause at 0 to StartScene at 3.
/// </summary>
public enum FadeLayerReason{Pause,Tutorial,GameOver,StartScene}

/// <summary>
/// Names one-shot or looping playback, with OneShot at 0 as the default.
/// </summary>
public enum PlayType{OneShot,Loop}

/// <summary>
/// Names a fade direction, In at 0 being the default and Out at 1.
/// </summary>
public enum Fade{ In,Out}

/// <summary>
/// Names versions One and Two, valued 0 and 1.
/// </summary>
public enum OpenGLESV{One,Two}

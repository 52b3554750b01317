/// <summary>
/// Names four bubble sources, valued 0 to 3, with Death as the default.
/// </summary>
public enum BubbleSource{Death,Pause,Tutorial, PrevText}

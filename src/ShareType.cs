/// <summary>
/// Names sharing a message or a picture, valued 0 and 1.
/// </summary>
public enum ShareType{Message,Picture}

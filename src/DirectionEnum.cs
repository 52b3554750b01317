/// <summary>
/// None is -1, so Left is 0 and Right is 1, and a default-initialized value reads as Left, not
/// None.
/// </summary>
public enum DirectionEnum
{None=-1,Left,Right}

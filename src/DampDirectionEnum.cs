/// <summary>
/// Stores a damping direction in one byte, with None at 0 as the default.
/// </summary>
public enum DampDirectionEnum : byte
{
	None, Downward, Upward
}

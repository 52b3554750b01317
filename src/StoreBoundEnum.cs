/// <summary>
/// Which edge of the shop list is pulled past the camera's edge, if any.
/// </summary>
public enum StoreBoundEnum
{
	None,
	Top,
	Bottom
}

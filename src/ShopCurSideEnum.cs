/// <summary>
/// The way a horizontal drag moves: LeftToRight is 0 and RightToLeft is 1, so a value can index a
/// two-entry array.
/// </summary>
public enum ShopCurSideEnum
{
	LeftToRight = 0,
	RightToLeft = 1
}

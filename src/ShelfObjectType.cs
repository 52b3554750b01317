/// <summary>
/// What stands on an encyclopedia shelf: a darkling species, a boss or a lum costume.
/// </summary>
public enum ShelfObjectType
{
	Darkling,
	Boss,
	Lum
}

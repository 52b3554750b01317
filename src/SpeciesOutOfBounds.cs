/// <summary>
/// Which bound of the encyclopedia shelves a position passes, if any.
/// </summary>
public enum SpeciesOutOfBounds
{
	None,
	Left,
	Right
}

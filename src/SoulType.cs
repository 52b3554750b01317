/// <summary>
/// The encyclopedia shelves in their order: value k is the shelf at offset k - 1, so the families
/// keep EnemyFamilyEnum's values and the lums' shelf comes last.
/// </summary>
public enum SoulType
{
	Crawler = 1,
	Masked = 2,
	Winged = 3,
	Lum = 4
}

/// <summary>
/// The shop's sections in the order they run down the list, one per tab; the StoreItems data
/// names each section's items.
/// </summary>
public enum StoreSectionEnum
{
	PowerUps,
	Upgrades,
	Customization,
	Companions,
	Colors
}

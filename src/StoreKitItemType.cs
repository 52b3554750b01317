/// <summary>
/// The kind of a star pack in the StoreKitItems data: IAP is bought with money through the store,
/// Social is earned by a share or a video.
/// </summary>
public enum StoreKitItemType
{
	IAP,
	Social
}

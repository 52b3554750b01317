/// <summary>
/// Unity layers the scripts test by name; ArenaGround is the ground collider's layer, one of the
/// two layers CollectableBase counts as a missed collectable.
/// </summary>
public enum LayerEnum
{
	ArenaGround = 10
}

/// <summary>
/// What a glow script fades: a tk2dSprite, or otherwise a tk2dTextMesh.
/// </summary>
public enum SpriteTypeEnum
{
	Sprite,
	TextMesh
}

/// <summary>
/// A UI element that can be pressed. UIButtonManager watches presses on its collider and, on a release over it,
/// runs the button's handler in UIButtonActions.
/// </summary>
public class UIButton : UIElement
{
	/// <summary>
	/// Shows the named sprite on every sprite of the button.
	/// </summary>
	public void SetSprites(string spriteName)
	{
		Init();

		foreach (tk2dSprite sprite in Sprites)
		{
			if (sprite != null)
			{
				sprite.SetSprite(spriteName);
			}
		}
	}
}

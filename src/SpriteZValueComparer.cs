using System.Collections.Generic;

/// <summary>
/// Orders sprites by the z value paired with them, smallest first.
/// </summary>
public class SpriteZValueComparer : IComparer<KeyValuePair<tk2dSprite, float>>
{
	public int Compare(KeyValuePair<tk2dSprite, float> x, KeyValuePair<tk2dSprite, float> y)
	{
		return x.Value.CompareTo(y.Value);
	}
}

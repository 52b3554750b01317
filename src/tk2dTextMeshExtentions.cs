using UnityEngine;

/// <summary>
/// The game's text helpers: the text of a key in the current language.
/// </summary>
public static class tk2dTextMeshExtentions
{
	public static string GetTextWithProperLanguage(this string key)
	{
		return Language.Get(key);
	}
}

using UnityEngine;

/// <summary>
/// The game's text helpers: the text of a key in the current language, and setting a text mesh's text.
/// </summary>
public static class tk2dTextMeshExtentions
{
	public static string GetTextWithProperLanguage(this string key)
	{
		return Language.Get(key);
	}

	/// <summary>
	/// Sets the text and commits it, so the mesh shows it at once.
	/// </summary>
	public static void SetAndCommitText(this tk2dTextMesh textMesh, string text)
	{
		textMesh.text = text;
		textMesh.Commit();
	}
}

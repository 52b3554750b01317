using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A UI element that shows a text: TextMeshes[0] is the text, any other mesh a copy of it (a shadow), and
/// Sprites[0] a picture that follows the text's right edge.
/// </summary>
public class UIElementTextMesh : UIElement
{
	/// <summary>
	/// Left empty, it takes the text meshes of the element's object and of its children.
	/// </summary>
	public List<tk2dTextMesh> TextMeshes = new List<tk2dTextMesh>();

	private const float SpriteSpacing = 0.2f;

	protected override void CollectParts()
	{
		base.CollectParts();

		if (TextMeshes == null || TextMeshes.Count == 0)
		{
			TextMeshes = GetComponentsInChildren<tk2dTextMesh>(true).ToList();
		}
	}

	/// <summary>
	/// Shows the text on the first text mesh.
	/// </summary>
	public void SetText(string text)
	{
		Init();
		TextMeshes[0].SetAndCommitText(text);
	}

	/// <summary>
	/// Shows the text on every text mesh; placeSprites then moves the picture after the new text.
	/// </summary>
	public void SetTexts(string text, bool placeSprites = false)
	{
		Init();

		foreach (tk2dTextMesh textMesh in TextMeshes)
		{
			textMesh.SetAndCommitText(text);
		}

		if (placeSprites)
		{
			SetSpritePosAccordingToText();
		}
	}

	public void SetColors(Color color)
	{
		Init();

		foreach (tk2dTextMesh textMesh in TextMeshes.Where(t => t != null))
		{
			textMesh.color = color;
			textMesh.Commit();
		}
	}

	public Color GetColor()
	{
		Init();
		return TextMeshes[0].color;
	}

	/// <summary>
	/// Sets the alpha of the sprites and of every text mesh, keeping their colours.
	/// </summary>
	public override void SetAlpha(float alpha)
	{
		base.SetAlpha(alpha);

		foreach (tk2dTextMesh textMesh in TextMeshes.Where(t => t != null))
		{
			Color color = textMesh.color;
			color.a = alpha;
			textMesh.color = color;
			textMesh.Commit();
		}
	}

	/// <summary>
	/// Puts the picture (Sprites[0]) just right of the text, at the text's height.
	/// </summary>
	public void SetSpritePosAccordingToText()
	{
		Init();

		if (Sprites.Count == 0 || Sprites[0] == null || TextMeshes.Count == 0)
		{
			return;
		}

		Renderer textRenderer = TextMeshes[0].renderer;
		Renderer spriteRenderer = Sprites[0].renderer;
		if (textRenderer == null || spriteRenderer == null)
		{
			return;
		}

		Transform spriteTransform = Sprites[0].transform;
		Vector3 pos = spriteTransform.position;
		// The sprite's pivot may sit off its centre, so its box is measured from where it stands now.
		float pivotToCentre = spriteRenderer.bounds.center.x - pos.x;
		pos.x = textRenderer.bounds.max.x + SpriteSpacing + spriteRenderer.bounds.extents.x - pivotToCentre;
		pos.y = textRenderer.bounds.center.y - (spriteRenderer.bounds.center.y - spriteTransform.position.y);
		spriteTransform.position = pos;
	}
}

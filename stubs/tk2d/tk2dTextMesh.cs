// Stand-in for 2D Toolkit's text mesh: text, colours, scale and maxChars kept as set; Commit sizes the renderer's box
// to the text shown (at most maxChars characters, a glyph 0.6 by 1 unit before scale).
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] Color _color2 = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] int _maxChars = 256;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Color color2
	{
		get { return _color2; }
		set { _color2 = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = value; }
	}

	public void Commit()
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null)
		{
			return;
		}
		string shown = _text.Length > _maxChars ? _text.Substring(0, Math.Max(0, _maxChars)) : _text;
		string[] lines = shown.Split('\n');
		int widest = 0;
		foreach (string line in lines)
		{
			widest = Math.Max(widest, line.Length);
		}
		Vector3 size = new Vector3(Mathf.Abs(widest * 0.6f * _scale.x), Mathf.Abs(lines.Length * _scale.y), 0f);
		r.localBounds = new Bounds(Vector3.zero, shown.Length == 0 ? Vector3.zero : size);
	}

	void Awake()
	{
		Commit();
	}
}

// The font asset: a component of a font object (Language.GetAsset gives one per font name), with its material.
public class tk2dFontData : MonoBehaviour
{
	public Material material;
}

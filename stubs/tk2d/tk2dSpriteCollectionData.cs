// Stand-in for 2D Toolkit's sprite collection (an asset here, so Resources.Load gives a blank one): sprite names to
// ids, where a name it lacks gets a new blank sprite; texture and material slots the game rebinds.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : Object
{
	[SerializeField] List<tk2dSpriteDefinition> _definitions = new List<tk2dSpriteDefinition>();

	public Texture[] textures = new Texture[1];
	public Material[] materials = new Material[1];

	public int GetSpriteIdByName(string name)
	{
		int id = _definitions.FindIndex(d => d.name == name);
		if (id < 0)
		{
			id = _definitions.Count;
			_definitions.Add(new tk2dSpriteDefinition { name = name });
		}
		return id;
	}

	// The sprite of an id, blank and nameless for an id past the collection's end.
	internal tk2dSpriteDefinition Definition(int id)
	{
		return id >= 0 && id < _definitions.Count ? _definitions[id] : new tk2dSpriteDefinition { name = "" };
	}
}

public class tk2dSpriteDefinition
{
	public string name;
	// World units per texel of the sprite's texture.
	public Vector2 texelSize = new Vector2(0.01f, 0.01f);
}

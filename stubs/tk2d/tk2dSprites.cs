// Stand-in for 2D Toolkit's sprites: colour, scale and sprite id kept as set, sprites found by name in their collection
// (a sprite without one shares a blank default collection); the renderer's box follows the sprite's size.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	static tk2dSpriteCollectionData _defaultCollection;

	[SerializeField] tk2dSpriteCollectionData _collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			UpdateBounds();
		}
	}

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (_collection == null)
			{
				if (_defaultCollection == null)
				{
					_defaultCollection = new tk2dSpriteCollectionData { name = "Default" };
				}
				_collection = _defaultCollection;
			}
			return _collection;
		}
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			_spriteId = value;
			UpdateBounds();
		}
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		_collection = newCollection;
		spriteId = newSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		_collection = newCollection;
		SetSprite(spriteName);
	}

	public int GetSpriteIdByName(string spriteName)
	{
		return Collection.GetSpriteIdByName(spriteName);
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return Collection.Definition(_spriteId);
	}

	void Awake()
	{
		UpdateBounds();
	}

	// The box the sprite's mesh would fill, in its own space.
	internal virtual Vector2 MeshSize()
	{
		return new Vector2(_scale.x, _scale.y);
	}

	internal void UpdateBounds()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			Vector2 size = MeshSize();
			r.localBounds = new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
		}
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public float borderLeft = 0.1f, borderRight = 0.1f, borderTop = 0.1f, borderBottom = 0.1f;

	// In pixels of the sprite's texture.
	public Vector2 dimensions
	{
		get { return _dimensions; }
		set
		{
			_dimensions = value;
			UpdateBounds();
		}
	}

	internal override Vector2 MeshSize()
	{
		Vector2 texel = GetCurrentSpriteDef().texelSize;
		return new Vector2(_dimensions.x * texel.x * scale.x, _dimensions.y * texel.y * scale.y);
	}
}

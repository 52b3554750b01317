// Stand-in for UnityEngine's renderers, materials, shaders and textures: state holders that draw nothing; a renderer's bounds are its local box (a unit quad unless set) in world space.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material _sharedMaterial;
		[SerializeField] Bounds _localBounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		Material _instance;
		int _instanceOf;

		// The box of the renderer's mesh in its own space (a stand-in has no mesh; sprite stand-ins may set it).
		public Bounds localBounds
		{
			get { return _localBounds; }
			set { _localBounds = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 min = _localBounds.min, max = _localBounds.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
				}
				return world;
			}
		}

		public Material sharedMaterial
		{
			get { return _sharedMaterial; }
			set { _sharedMaterial = value; }
		}

		// The renderer's own copy of its material, made on first access as Unity does.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared == null || (object)shared != _instance || _instanceOf != GetInstanceID())
				{
					_instanceOf = GetInstanceID();
					_instance = shared == null ? new Material(Shader.Find("Diffuse")) { name = "Default-Material (Instance)" } : new Material(shared) { name = shared.name + " (Instance)" };
					sharedMaterial = _instance;
				}
				return _instance;
			}
			set { sharedMaterial = value; }
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class LineRenderer : Renderer
	{
		public void SetVertexCount(int count)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}

		public void SetColors(Color start, Color end)
		{
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	public partial class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

		Shader()
		{
		}

		// A placeholder named after the shader asked for; the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (!_found.TryGetValue(name, out Shader shader))
			{
				_found[name] = shader = new Shader { name = name };
			}
			return shader;
		}
	}

	public partial class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		[SerializeField] Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			mainTexture = source.mainTexture;
			_colors = new Dictionary<string, Color>(source._colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A colour never set reads white, the usual default of a tint.
		public Color GetColor(string propertyName)
		{
			return _colors.TryGetValue(propertyName, out Color value) ? value : Color.white;
		}

		public void SetColor(string propertyName, Color value)
		{
			_colors[propertyName] = value;
		}

		public void SetFloat(string propertyName, float value)
		{
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
		}
	}

	public partial class Texture : Object
	{
		[SerializeField] internal int _width, _height;
		public FilterMode filterMode = FilterMode.Bilinear;

		public int width
		{
			get { return _width; }
		}

		public int height
		{
			get { return _height; }
		}
	}

	// A blank image of its size: reading pixels keeps it blank and encoding gives no bytes.
	public partial class Texture2D : Texture
	{
		Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = width;
			_height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		public byte[] EncodeToJPG()
		{
			return new byte[0];
		}
	}

	public partial class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			_width = width;
			_height = height;
		}
	}

	public enum FilterMode
	{
		Bilinear
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}
}

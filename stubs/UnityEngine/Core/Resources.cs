// Stand-in for UnityEngine.Resources and TextAsset: text assets are read from Resources/ beside the binaries;
// art and sound load as blank placeholders named after their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] _textExtensions = { ".xml", ".json", ".txt", ".bytes", ".csv" };
		static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			if (_loaded.TryGetValue((path, type), out Object found))
			{
				return found;
			}
			string file = _textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
			Object asset = null;
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			}
			else if (type != typeof(Object) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type))
			{
				// Unity returns null when no asset exists at the path. This stub instead makes a
				// new empty instance of any other non-component type, names it after the path's
				// last part, and does so whether or not a file exists.
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = Path.GetFileName(path);
			}
			_loaded[(path, type)] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder) || !type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new Object[0];
			}
			return Directory.GetFiles(folder).Where(f => _textExtensions.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(TextAsset))).ToArray();
		}

		// The loaded level's objects and components of the type, inactive ones included.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			IEnumerable<GameObject> all = Engine.AllObjects();
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				return all.Cast<Object>().ToArray();
			}
			return all.SelectMany(g => g.Components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Unity unloads unreferenced assets here. This stub frees nothing, not even its own
			// cache, and reports the operation finished at once.
			return new AsyncOperation { progress = 1f, isDone = true };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }

		public override string ToString()
		{
			return text;
		}
	}
}

// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in a file under
// Application.persistentDataPath, so that a second start sees the first one's progress.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store _store;
		static string _loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Store Data
		{
			get
			{
				if (_store == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return _store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.Ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.Strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			Data.Ints[key] = value;
			// Unlike Unity, which writes to disk only on Save or on quit, this stub rewrites the
			// whole file after every SetInt and SetString, while DeleteKey alone writes nothing.
			Save();
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			Data.Strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Data.Ints.Remove(key);
			Data.Strings.Remove(key);
		}

		// A new start reads the file again.
		internal static void Forget()
		{
			_store = null;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}
}

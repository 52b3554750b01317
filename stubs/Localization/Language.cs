// Stand-in for the Localization plug-in: each language's strings come from Resources/Languages/<CODE>.txt (lines of
// KEY=value, "\n" in a value for a new line, '#' lines are comments); a missing key gives the key itself. Language
// assets are placeholders: a name ending in "material" a Material, any other a font object holding a tk2dFontData.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public enum LanguageCode
{
	N,
	DE, EN, ES, FR, IT, RU, TR
}

public static class LocalizationSettings
{
	// The code of a language's two-letter name, in any case; N for a name it doesn't know.
	public static LanguageCode GetLanguageEnum(string code)
	{
		return Enum.TryParse(code, true, out LanguageCode found) && Enum.IsDefined(typeof(LanguageCode), found) ? found : LanguageCode.N;
	}
}

public static class Language
{
	static LanguageCode _current = LanguageCode.EN;
	static Dictionary<string, string> _strings;
	static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

	public static void SwitchLanguage(string code)
	{
		SwitchLanguage(LocalizationSettings.GetLanguageEnum(code));
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		_current = code;
		_strings = new Dictionary<string, string>();
		TextAsset file = Resources.Load("Languages/" + code, typeof(TextAsset)) as TextAsset;
		if (file == null)
		{
			Debug.LogWarning("Language file Languages/" + code + " not found");
			return;
		}
		foreach (string raw in file.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq > 0 && !line.TrimStart().StartsWith("#"))
			{
				_strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		}
	}

	public static LanguageCode CurrentLanguage()
	{
		return _current;
	}

	public static string Get(string key)
	{
		if (_strings == null)
		{
			SwitchLanguage(_current);
		}
		return key != null && _strings.TryGetValue(key, out string value) ? value : key;
	}

	public static Object GetAsset(string name)
	{
		string path = "Languages/" + _current + "_Assets/" + name;
		if (name.EndsWith("material", StringComparison.OrdinalIgnoreCase))
		{
			return Resources.Load(path, typeof(Material));
		}
		if (!_assets.TryGetValue(path, out Object asset) || asset == null)
		{
			GameObject font = new GameObject(name);
			font.AddComponent<tk2dFontData>();
			font.SetActive(false);
			Object.DontDestroyOnLoad(font);
			_assets[path] = asset = font;
		}
		return asset;
	}
}

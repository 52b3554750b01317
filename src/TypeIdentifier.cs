using System;
using System.Collections.Generic;

/// <summary>
/// Turns the names found in files, prefabs and saved strings into the game's enums and back.
/// Names are matched on the enum member names, ignoring case and surrounding spaces. The tables
/// are built by InitTypeIdentifier, or by the first lookup if nothing called it yet.
/// </summary>
public static class TypeIdentifier
{
	private const string CloneSuffix = "(Clone)";

	private static Dictionary<string, GestureTypeEnum> _gestureTypes;
	private static Dictionary<string, EnemyNameEnum> _enemyNames;
	private static Dictionary<string, ObstacleType> _obstacleNames;
	private static Dictionary<string, EnemyFamilyEnum> _enemyFamilies;
	private static Dictionary<string, CompanionTypeEnum> _companionTypes;
	private static Dictionary<string, EnemyTypeEnum> _enemyTypes;

	public static void InitTypeIdentifier()
	{
		_gestureTypes = BuildTable<GestureTypeEnum>();
		_enemyNames = BuildTable<EnemyNameEnum>();
		_obstacleNames = BuildTable<ObstacleType>();
		_enemyFamilies = BuildTable<EnemyFamilyEnum>();
		_companionTypes = BuildTable<CompanionTypeEnum>();
		_enemyTypes = BuildTable<EnemyTypeEnum>();
	}

	/// <summary>
	/// A gesture template's file name or a character's SignList: "c1", "m3", "w10", "tutorial",
	/// "none". Anything after an underscore is ignored, so "none_2" or "c1_b" are more templates of
	/// none or c1. An unknown name throws ArgumentException.
	/// </summary>
	public static GestureTypeEnum IdendifyGestureType(string fileName)
	{
		EnsureInit();

		string key = Normalize(fileName);
		GestureTypeEnum type;

		if (_gestureTypes.TryGetValue(key, out type))
		{
			return type;
		}

		int underscore = key.IndexOf('_');

		if (underscore > 0 && _gestureTypes.TryGetValue(key.Substring(0, underscore), out type))
		{
			return type;
		}

		throw new ArgumentException("Unknown gesture type: " + fileName);
	}

	/// <summary>
	/// "mon_c1" gives mon_c1; a trailing "(Clone)" is ignored. An unknown name gives none.
	/// </summary>
	public static EnemyNameEnum IdentifyEnemyName(string enemyName)
	{
		EnsureInit();

		EnemyNameEnum name;

		return _enemyNames.TryGetValue(Normalize(StripClone(enemyName)), out name) ? name : EnemyNameEnum.none;
	}

	/// <summary>
	/// "mon_c13" gives mon_c13; a trailing "(Clone)" is ignored. An unknown name gives None.
	/// </summary>
	public static ObstacleType IdentifyObstacleName(string obstacleName)
	{
		EnsureInit();

		ObstacleType type;

		return _obstacleNames.TryGetValue(Normalize(StripClone(obstacleName)), out type) ? type : ObstacleType.None;
	}

	/// <summary>
	/// "Crawler", "Masked" or "Winged"; an unknown name gives 0, no family.
	/// </summary>
	public static EnemyFamilyEnum IdentifyEnemyFamily(string family)
	{
		EnsureInit();

		EnemyFamilyEnum enemyFamily;

		return _enemyFamilies.TryGetValue(Normalize(family), out enemyFamily) ? enemyFamily : default(EnemyFamilyEnum);
	}

	/// <summary>
	/// The family a species' name carries: "mon_c…" Crawler, "mon_m…" Masked, "mon_w…" Winged
	/// (bosses too: "_mon_cboss"); any other name gives 0, no family.
	/// </summary>
	public static EnemyFamilyEnum IdentifyEnemyFamily(EnemyNameEnum enemyName)
	{
		return FamilyOfName(enemyName.ToString());
	}

	/// <summary>
	/// The family an obstacle's name carries, as for the species: "mon_c13" is Crawler.
	/// </summary>
	public static EnemyFamilyEnum IdentifyEnemyFamily(ObstacleType obstacleType)
	{
		return FamilyOfName(obstacleType.ToString());
	}

	/// <summary>
	/// A character's type in CharacterInfo: "WalkingEnemy", "Obstacle", "Boss" or "None"; an
	/// unknown type gives None, which the parser skips.
	/// </summary>
	public static EnemyTypeEnum GetEnemyType(string type)
	{
		EnsureInit();

		EnemyTypeEnum enemyType;

		return _enemyTypes.TryGetValue(Normalize(type), out enemyType) ? enemyType : EnemyTypeEnum.None;
	}

	/// <summary>
	/// The saved companion title: "reaper", "starhunter" or "faerie", spaces ignored ("Star
	/// Hunter"). An unknown title throws ArgumentException.
	/// </summary>
	public static CompanionTypeEnum IdentifyCompanionType(string companion)
	{
		EnsureInit();

		CompanionTypeEnum type;

		if (_companionTypes.TryGetValue(Normalize(companion).Replace(" ", string.Empty), out type))
		{
			return type;
		}

		throw new ArgumentException("Unknown companion type: " + companion);
	}

	/// <summary>
	/// The enum name, e.g. "mon_c1".
	/// </summary>
	public static string GetEnemyName(EnemyNameEnum enemyName)
	{
		return enemyName.ToString();
	}

	/// <summary>
	/// The species' display name from CharacterInfo, e.g. "Mossmite".
	/// </summary>
	public static string GetDisplayEnemyName(EnemyNameEnum enemyName)
	{
		return EnemyXMLParser.GetEnemyDisplayName(enemyName);
	}

	/// <summary>
	/// The enum name, e.g. "mon_c13".
	/// </summary>
	public static string GetObstacleName(ObstacleType obstacleType)
	{
		return obstacleType.ToString();
	}

	/// <summary>
	/// The enum name, e.g. "blast" or "Doubler".
	/// </summary>
	public static string GetBonusName(BonusTypeEnum bonusType)
	{
		return bonusType.ToString();
	}

	private static void EnsureInit()
	{
		if (_gestureTypes == null)
		{
			InitTypeIdentifier();
		}
	}

	private static Dictionary<string, T> BuildTable<T>() where T : struct, Enum
	{
		Dictionary<string, T> table = new Dictionary<string, T>();

		foreach (T value in Enum.GetValues<T>())
		{
			table[value.ToString().ToLowerInvariant()] = value;
		}

		return table;
	}

	private static string Normalize(string name)
	{
		return name == null ? string.Empty : name.Trim().ToLowerInvariant();
	}

	private static EnemyFamilyEnum FamilyOfName(string name)
	{
		string key = Normalize(name).TrimStart('_');

		if (key.StartsWith("mon_", StringComparison.Ordinal) && key.Length > 4)
		{
			switch (key[4])
			{
				case 'c':
					return EnemyFamilyEnum.Crawler;
				case 'm':
					return EnemyFamilyEnum.Masked;
				case 'w':
					return EnemyFamilyEnum.Winged;
			}
		}

		return default(EnemyFamilyEnum);
	}

	private static string StripClone(string name)
	{
		if (name == null)
		{
			return string.Empty;
		}

		name = name.Trim();

		while (name.EndsWith(CloneSuffix, StringComparison.Ordinal))
		{
			name = name.Substring(0, name.Length - CloneSuffix.Length).Trim();
		}

		return name;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs: stars ("Sparks"), best score, multiplier,
/// experience, kills per map, unlocked species and obstacles, owned bonuses and their levels, and
/// the owned and chosen costume, companion and colour. It is read from PlayerPrefs on first use
/// (so scripts may read it from their Awake) and written back when a run ends, when the game is
/// paused and whenever one value changes through a Set method.
/// The species of the three maps are unlocked by the kills made on each map, so they are worked out
/// again from the saved kill counts; the items owned are those whose store title has a PlayerPrefs
/// key, plus the first costume and the first colour of the store, which every player has.
/// </summary>
public class UserScript : MonoBehaviour
{
	#region PlayerPrefs keys
	private const string SparksKey = "Sparks";
	private const string HighScoreKey = "HighScore";
	private const string MultiplierKey = "Multiplier";
	private const string ExperienceKey = "Experience";
	private const string TotalKillCountKey = "TotalKillCount";
	private const string UnlockedObstaclesKey = "UnlockedObstacles";
	private const string LumTypeKey = "LumType";
	private const string CompanionTypeKey = "CompanionType";
	private const string ColorTypeKey = "ColorType";

	/// <summary>
	/// The owned bonus count is the count of the shop's pickup item, saved under its title.
	/// </summary>
	private const string BonusKey = "bonus_pack";
	#endregion

	private const int MapCount = 3;

	/// <summary>
	/// The species prefabs, named as in CharacterInfo ("mon_c1").
	/// </summary>
	public List<GameObject> monomonPrefabsList = new List<GameObject>();

	/// <summary>
	/// The species models of the encyclopedia, named as in CharacterInfo.
	/// </summary>
	public List<Transform> allMonomonsList = new List<Transform>();

	private bool _isLoaded;

	private int _totalSparkCount;
	private int _highScore;
	private int _multiplier;
	private int _totalExperience;
	private List<int> _totalKillCountList;
	private List<EnemyNameEnum> _ownedMonomonsList;
	private List<ObstacleType> _unlockedObstacles;

	private string _lumTypeString;
	private string _companionString;
	private string _colorString;
	private List<string> _ownedLumTypesList;
	private List<string> _ownedCompanionStringList;
	private List<string> _ownedColorTypesList;

	private int _ownedBonusCount;
	private Dictionary<BonusTypeEnum, int> _bonusLevelDict;

	/// <summary>
	/// Stars of the current run already added to totalSparkCount.
	/// </summary>
	private int _savedRunSparkCount;

	#region Saved data
	/// <summary>
	/// The stars owned, without those of a run not saved yet.
	/// </summary>
	public int totalSparkCount
	{
		get { Load(); return _totalSparkCount; }
		set { Load(); _totalSparkCount = value; }
	}

	public int highScore
	{
		get { Load(); return _highScore; }
	}

	/// <summary>
	/// The score multiplier, 1 at the start and raised by missions and levels.
	/// </summary>
	public int multiplier
	{
		get { Load(); return _multiplier; }
	}

	public int totalExperience
	{
		get { Load(); return _totalExperience; }
	}

	/// <summary>
	/// Kills on each map, the first map at index 0, as of the last save.
	/// </summary>
	public List<int> totalKillCountList
	{
		get { Load(); return _totalKillCountList; }
	}

	/// <summary>
	/// The species met so far; new ones are added as the kill counts unlock them.
	/// </summary>
	public List<EnemyNameEnum> ownedMonomonsList
	{
		get { Load(); return _ownedMonomonsList; }
	}

	public List<ObstacleType> unlockedObstacles
	{
		get { Load(); return _unlockedObstacles; }
	}

	/// <summary>
	/// The chosen costume's title; choosing one also makes it owned.
	/// </summary>
	public string lumTypeString
	{
		get { Load(); return _lumTypeString; }
		set { Load(); _lumTypeString = value; AddOwned(_ownedLumTypesList, value); }
	}

	/// <summary>
	/// The chosen companion's title, or empty for none; choosing one also makes it owned.
	/// </summary>
	public string companionString
	{
		get { Load(); return _companionString; }
		set { Load(); _companionString = value ?? string.Empty; AddOwned(_ownedCompanionStringList, value); }
	}

	/// <summary>
	/// The chosen colour's title; choosing one also makes it owned.
	/// </summary>
	public string colorString
	{
		get { Load(); return _colorString; }
		set { Load(); _colorString = value; AddOwned(_ownedColorTypesList, value); }
	}

	public List<string> ownedLumTypesList
	{
		get { Load(); return _ownedLumTypesList; }
	}

	public List<string> ownedCompanionStringList
	{
		get { Load(); return _ownedCompanionStringList; }
	}

	public List<string> ownedColorTypesList
	{
		get { Load(); return _ownedColorTypesList; }
	}

	/// <summary>
	/// The bonuses the player can still spend, as of the last LoadOwnedBonuses.
	/// </summary>
	public int OwnedBonusCount
	{
		get { Load(); return _ownedBonusCount; }
	}

	/// <summary>
	/// Each bonus type's level, saved under the bonus's name ("blast", "frost", ...).
	/// </summary>
	public Dictionary<BonusTypeEnum, int> BonusLevelDict
	{
		get { Load(); return _bonusLevelDict; }
	}
	#endregion

	private void Awake()
	{
		Load();
	}

	#region Changes
	public void SetTotalSparkCount(int sparkCount)
	{
		SetSpecificPlayerPref(PlayerPrefType.Spark, sparkCount);
	}

	public void SetExperience(int experience)
	{
		SetSpecificPlayerPref(PlayerPrefType.Experience, experience);
	}

	/// <summary>
	/// Sets one value and saves it at once.
	/// </summary>
	public void SetSpecificPlayerPref(PlayerPrefType prefType, int value)
	{
		Load();

		switch (prefType)
		{
			case PlayerPrefType.Experience:
				_totalExperience = value;
				PlayerPrefs.SetInt(ExperienceKey, value);
				break;
			case PlayerPrefType.HighScore:
				_highScore = value;
				PlayerPrefs.SetInt(HighScoreKey, value);
				break;
			case PlayerPrefType.Spark:
				_totalSparkCount = value;
				PlayerPrefs.SetInt(SparksKey, value);
				break;
			case PlayerPrefType.Bonus:
				_ownedBonusCount = value;
				PlayerPrefs.SetInt(BonusKey, value);
				break;
		}

		PlayerPrefs.Save();
	}

	public void IncreaseMultiplier()
	{
		Load();
		_multiplier++;
		PlayerPrefs.SetInt(MultiplierKey, _multiplier);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True, and the new best saved, when the current run's score beats the best score.
	/// </summary>
	public bool CheckHighScore()
	{
		Load();

		if (Accessor.PlayerScript == null)
		{
			return false;
		}

		int score = Accessor.PlayerScript.GetScore();
		if (score > _highScore)
		{
			SetSpecificPlayerPref(PlayerPrefType.HighScore, score);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reads the owned bonus count and every bonus type's level again, as the shop may have changed
	/// them.
	/// </summary>
	public void LoadOwnedBonuses()
	{
		_ownedBonusCount = PlayerPrefs.GetInt(BonusKey, 0);

		_bonusLevelDict = new Dictionary<BonusTypeEnum, int>();
		foreach (BonusTypeEnum bonusType in Enum.GetValues(typeof(BonusTypeEnum)))
		{
			_bonusLevelDict[bonusType] = bonusType == BonusTypeEnum.None ? 0 : PlayerPrefs.GetInt(bonusType.ToString(), 0);
		}
	}

	/// <summary>
	/// The species the encyclopedia shows as met: the species unlocked, the obstacles unlocked and
	/// the bosses beaten.
	/// </summary>
	public List<EnemyNameEnum> GetOwnedMonomonListForSpecies()
	{
		Load();

		List<EnemyNameEnum> species = new List<EnemyNameEnum>(_ownedMonomonsList);

		foreach (ObstacleType obstacle in _unlockedObstacles)
		{
			EnemyNameEnum name = TypeIdentifier.IdentifyEnemyName(obstacle.ToString());
			if (name != EnemyNameEnum.none && !species.Contains(name))
			{
				species.Add(name);
			}
		}

		foreach (EnemyNameEnum boss in new[] { EnemyNameEnum._mon_cboss, EnemyNameEnum._mon_mboss, EnemyNameEnum._mon_wboss })
		{
			if (PlayerPrefs.HasKey(boss.ToString()) && !species.Contains(boss))
			{
				species.Add(boss);
			}
		}

		return species;
	}
	#endregion

	#region Saving
	/// <summary>
	/// A new run starts: stars of the previous run not saved yet are added to the total, and the
	/// player's run count starts again from zero.
	/// </summary>
	public void InitNewGame()
	{
		Load();

		PlayerScript player = Accessor.PlayerScript;
		if (player != null)
		{
			AddRunSparks(player);
			player.sparkAmount = 0;
		}

		_savedRunSparkCount = 0;
		SaveAll();
	}

	/// <summary>
	/// The run is over: its stars join the total, and everything is saved. Calling it again for the
	/// same run adds nothing more.
	/// </summary>
	public void SetUserPrefs()
	{
		Load();

		PlayerScript player = Accessor.PlayerScript;
		if (player != null)
		{
			AddRunSparks(player);
			CopyKillCounts(player);
		}

		SaveAll();
	}

	/// <summary>
	/// The game is paused mid-run: the progress so far is saved, without the run's stars, which the
	/// run's end adds.
	/// </summary>
	public void SetPlayerPrefsInPause()
	{
		Load();

		if (Accessor.PlayerScript != null)
		{
			CopyKillCounts(Accessor.PlayerScript);
		}

		SaveAll();
	}

	private void AddRunSparks(PlayerScript player)
	{
		// A new run's count starts below what was added of the previous one.
		if (player.sparkAmount < _savedRunSparkCount)
		{
			_savedRunSparkCount = 0;
		}

		_totalSparkCount += player.sparkAmount - _savedRunSparkCount;
		_savedRunSparkCount = player.sparkAmount;
	}

	private void CopyKillCounts(PlayerScript player)
	{
		if (player.totalKilledEnemyList == null)
		{
			return;
		}

		for (int i = 0; i < MapCount && i < player.totalKilledEnemyList.Count; i++)
		{
			_totalKillCountList[i] = player.totalKilledEnemyList[i];
		}
	}

	private void SaveAll()
	{
		PlayerPrefs.SetInt(SparksKey, _totalSparkCount);
		PlayerPrefs.SetInt(HighScoreKey, _highScore);
		PlayerPrefs.SetInt(MultiplierKey, _multiplier);
		PlayerPrefs.SetInt(ExperienceKey, _totalExperience);

		for (int i = 0; i < MapCount; i++)
		{
			PlayerPrefs.SetInt(TotalKillCountKey + (i + 1), _totalKillCountList[i]);
		}
		PlayerPrefs.SetInt(TotalKillCountKey, _totalKillCountList.Sum());

		PlayerPrefs.SetString(UnlockedObstaclesKey, string.Join(",", _unlockedObstacles.Select(obstacle => obstacle.ToString()).ToArray()));

		PlayerPrefs.SetString(LumTypeKey, _lumTypeString);
		PlayerPrefs.SetString(CompanionTypeKey, _companionString);
		PlayerPrefs.SetString(ColorTypeKey, _colorString);

		if (Accessor.AchievementsManagerScript != null)
		{
			Accessor.AchievementsManagerScript.SavePlayerPrefs();
		}

		PlayerPrefs.Save();
	}
	#endregion

	#region Loading
	private void Load()
	{
		if (_isLoaded)
		{
			return;
		}

		_isLoaded = true;

		_totalSparkCount = PlayerPrefs.GetInt(SparksKey, 0);
		_highScore = PlayerPrefs.GetInt(HighScoreKey, 0);
		_multiplier = Mathf.Max(1, PlayerPrefs.GetInt(MultiplierKey, 1));
		_totalExperience = PlayerPrefs.GetInt(ExperienceKey, 0);

		_totalKillCountList = new List<int>();
		for (int i = 0; i < MapCount; i++)
		{
			_totalKillCountList.Add(PlayerPrefs.GetInt(TotalKillCountKey + (i + 1), 0));
		}

		LoadOwnedMonomons();
		LoadUnlockedObstacles();
		LoadStoreChoices();
		LoadOwnedBonuses();
	}

	/// <summary>
	/// The species a map's kill count has unlocked, as CharacterUnlockScript unlocks them in play.
	/// The species data is read here first if no one has read it yet.
	/// </summary>
	private void LoadOwnedMonomons()
	{
		if (EnemyXMLParser.enemyList == null)
		{
			EnemyXMLParser.InitEnemiesFromXML();
		}

		_ownedMonomonsList = new List<EnemyNameEnum>();
		for (int i = 0; i < MapCount; i++)
		{
			foreach (EnemyNameEnum enemyName in EnemyXMLParser.GetUnlockedEnemyNameList(_totalKillCountList[i], (MapEnum)(i + 1)))
			{
				if (!_ownedMonomonsList.Contains(enemyName))
				{
					_ownedMonomonsList.Add(enemyName);
				}
			}
		}
	}

	private void LoadUnlockedObstacles()
	{
		_unlockedObstacles = new List<ObstacleType>();

		foreach (string obstacleName in PlayerPrefs.GetString(UnlockedObstaclesKey, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			ObstacleType obstacle = TypeIdentifier.IdentifyObstacleName(obstacleName);
			if (obstacle != ObstacleType.None && !_unlockedObstacles.Contains(obstacle))
			{
				_unlockedObstacles.Add(obstacle);
			}
		}
	}

	/// <summary>
	/// Costumes, companions and colours come from the store's data: an item is owned when its
	/// title has a PlayerPrefs key (set when bought); the first costume and the first colour are
	/// owned from the start and chosen until another is.
	/// </summary>
	private void LoadStoreChoices()
	{
		List<string> costumes = StoreTitles("costumes");
		List<string> companions = StoreTitles("companions");
		List<string> colors = StoreTitles("colors");

		_ownedLumTypesList = costumes.Where((title, i) => i == 0 || PlayerPrefs.HasKey(title)).ToList();
		_ownedCompanionStringList = companions.Where(title => PlayerPrefs.HasKey(title)).ToList();
		_ownedColorTypesList = colors.Where((title, i) => i == 0 || PlayerPrefs.HasKey(title)).ToList();

		_lumTypeString = PlayerPrefs.GetString(LumTypeKey, string.Empty);
		if (!_ownedLumTypesList.Contains(_lumTypeString))
		{
			_lumTypeString = costumes.Count > 0 ? costumes[0] : string.Empty;
		}

		_companionString = PlayerPrefs.GetString(CompanionTypeKey, string.Empty);
		if (!_ownedCompanionStringList.Contains(_companionString))
		{
			_companionString = string.Empty;
		}

		_colorString = PlayerPrefs.GetString(ColorTypeKey, string.Empty);
		if (!_ownedColorTypesList.Contains(_colorString))
		{
			_colorString = colors.Count > 0 ? colors[0] : string.Empty;
		}
	}

	/// <summary>
	/// The titles of the store items of one type, in the store's order.
	/// </summary>
	private static List<string> StoreTitles(string categoryType)
	{
		return Accessor.StoreScript.LoadItemInfos().Where(item => item.CategoryType == categoryType)
			.Select(item => item.Title).ToList();
	}

	private static void AddOwned(List<string> ownedList, string title)
	{
		if (!string.IsNullOrEmpty(title) && !ownedList.Contains(title))
		{
			ownedList.Add(title);
		}
	}
	#endregion
}

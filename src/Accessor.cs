/*
 * Gives static properties over two private lookups, both memoised in one dictionary: Script<T>
 * finds the loaded component of a type, and Named finds a GameObject by its exact name. Each
 * property is a single call to one of them, so a new entry means one more property with the type
 * or the name. The objects returned are the ones GameLevel.BuildCore makes: manager objects named
 * after their types, the camera carrier's scripts and the empty named markers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The static way every script reaches the level's managers and named objects. Each is looked up in the loaded
/// level on first use, inactive ones included, so it can be used from the first Awake, and looked up again once
/// the one found is destroyed (a level was loaded).
/// </summary>
public static class Accessor
{
	/// <summary>
	/// Holds both kinds of lookup: scripts keyed by their type's name and objects by their own
	/// name, so the two key sets must not overlap, and none here do. Object is UnityEngine.Object,
	/// since System is not imported.
	/// </summary>
	static readonly Dictionary<string, Object> _found = new Dictionary<string, Object>();

	static T Script<T>() where T : Component
	{
		Object found;
		// Unity's == null on UnityEngine.Object is also true for a destroyed object, so a
		// destroyed entry forces a new search. A search that found nothing caches null and is
		// repeated on every call until something exists.
		if (!_found.TryGetValue(typeof(T).Name, out found) || found == null)
		{
			// FindObjectsOfTypeAll also sees inactive objects, which FindObjectOfType skips. With
			// more than one instance loaded, the first one it returns wins, so each script type is
			// expected once, as BuildCore makes them.
			found = Resources.FindObjectsOfTypeAll(typeof(T)).FirstOrDefault();
			_found[typeof(T).Name] = found;
		}
		// Casting null gives null, so a missing script comes back as null rather than throwing.
		return (T)found;
	}

	static GameObject Named(string name)
	{
		Object found;
		if (!_found.TryGetValue(name, out found) || found == null)
		{
			// The match is on exact, case-sensitive names and ignores the parent path.
			// GameSceneMainCamera is found under CameraCarrier the same way as a top-level object.
			found = Resources.FindObjectsOfTypeAll(typeof(GameObject)).FirstOrDefault(o => o.name == name);
			_found[name] = found;
		}
		return (GameObject)found;
	}

	/// <summary>
	/// Every property below runs the cached lookup on each read. A caller that keeps the returned
	/// reference does not get the refresh after a level load; reading the property again does.
	/// </summary>
	public static AchievementsManager AchievementsManagerScript
	{
		get { return Script<AchievementsManager>(); }
	}

	public static AlchemistCircleScript AlchemistCircleScript
	{
		get { return Script<AlchemistCircleScript>(); }
	}

	public static AtlasLoadManager AtlasLoadManager
	{
		get { return Script<AtlasLoadManager>(); }
	}

	public static BonusManagerScript BonusManagerScript
	{
		get { return Script<BonusManagerScript>(); }
	}

	public static BonusStageManager BonusStageManagerScript
	{
		get { return Script<BonusStageManager>(); }
	}

	public static BonusWaveScript BonusWaveScript
	{
		get { return Script<BonusWaveScript>(); }
	}

	public static BossStageMainManager BossStageMainManagerScript
	{
		get { return Script<BossStageMainManager>(); }
	}

	/// <summary>
	/// CalculateCameraFrustum and SmoothFollow are the two scripts BuildCore puts on the camera
	/// carrier.
	/// </summary>
	public static CalculateCameraFrustum CalculateCameraFrustumScript
	{
		get { return Script<CalculateCameraFrustum>(); }
	}

	public static CharacterGenericScript CharacterGenericScript
	{
		get { return Script<CharacterGenericScript>(); }
	}

	/// <summary>
	/// The component on the Character object, which the Character property further down returns
	/// whole.
	/// </summary>
	public static CharacterScript CharacterScript
	{
		get { return Script<CharacterScript>(); }
	}

	public static CharacterUnlockScript CharacterUnlockScript
	{
		get { return Script<CharacterUnlockScript>(); }
	}

	public static CollectableCollector CollectableCollector
	{
		get { return Script<CollectableCollector>(); }
	}

	public static CollectableMagnetScript CollectableMagnetScript
	{
		get { return Script<CollectableMagnetScript>(); }
	}

	public static CollectableSwipeScripts CollectableSwipeScripts
	{
		get { return Script<CollectableSwipeScripts>(); }
	}

	public static ColorManagerScript ColorManagerScript
	{
		get { return Script<ColorManagerScript>(); }
	}

	public static ComboManager ComboManagerScript
	{
		get { return Script<ComboManager>(); }
	}

	public static CompanionManager CompanionManagerScript
	{
		get { return Script<CompanionManager>(); }
	}

	public static DrawGesture DrawGestureScript
	{
		get { return Script<DrawGesture>(); }
	}

	public static DynamicObjectManager DynamicObjectManagerScript
	{
		get { return Script<DynamicObjectManager>(); }
	}

	public static EnemyCollector EnemyCollector
	{
		get { return Script<EnemyCollector>(); }
	}

	public static EnemyManagerScript EnemyManagerScript
	{
		get { return Script<EnemyManagerScript>(); }
	}

	public static EnterableManagerScript EnterableManagerScript
	{
		get { return Script<EnterableManagerScript>(); }
	}

	public static ExplosionManager ExplosionManagerScript
	{
		get { return Script<ExplosionManager>(); }
	}

	public static GameKitManager GameKitManager
	{
		get { return Script<GameKitManager>(); }
	}

	public static GameStateScript GameStateScript
	{
		get { return Script<GameStateScript>(); }
	}

	public static GestureComparer GestureComparer
	{
		get { return Script<GestureComparer>(); }
	}

	public static JumpLineScript JumpLineScript
	{
		get { return Script<JumpLineScript>(); }
	}

	public static LayerManagerScript LayerManagerScript
	{
		get { return Script<LayerManagerScript>(); }
	}

	public static LifeSparkManagerScript LifeSparkManagerScript
	{
		get { return Script<LifeSparkManagerScript>(); }
	}

	public static LoadGestures LoadGesturesScript
	{
		get { return Script<LoadGestures>(); }
	}

	public static MapManager MapManagerScript
	{
		get { return Script<MapManager>(); }
	}

	public static MenuFollowTargetScript MenuFollowTargetScript
	{
		get { return Script<MenuFollowTargetScript>(); }
	}

	public static MoveDrawingObjectScript MoveDrawingObjectScript
	{
		get { return Script<MoveDrawingObjectScript>(); }
	}

	public static ObjectiveManager ObjectiveManagerScript
	{
		get { return Script<ObjectiveManager>(); }
	}

	public static ObstacleManager ObstacleManagerScript
	{
		get { return Script<ObstacleManager>(); }
	}

	public static ParticleManager ParticleManagerScript
	{
		get { return Script<ParticleManager>(); }
	}

	public static PlayerPrefsManager PlayerPrefsManagerScript
	{
		get { return Script<PlayerPrefsManager>(); }
	}

	public static PlayerScript PlayerScript
	{
		get { return Script<PlayerScript>(); }
	}

	public static PopUpFacebookManager PopUpFacebookManager
	{
		get { return Script<PopUpFacebookManager>(); }
	}

	public static PopUpTwitterManager PopUpTwitterManager
	{
		get { return Script<PopUpTwitterManager>(); }
	}

	/// <summary>
	/// SceneManager here is this program's class, not Unity's SceneManagement one, which lives in a
	/// namespace this file does not import.
	/// </summary>
	public static SceneManager SceneManagerScript
	{
		get { return Script<SceneManager>(); }
	}

	public static ScoreManager ScoreManagerScript
	{
		get { return Script<ScoreManager>(); }
	}

	public static ShakerScript ShakerScript
	{
		get { return Script<ShakerScript>(); }
	}

	public static ShopStageManager ShopStageManagerScript
	{
		get { return Script<ShopStageManager>(); }
	}

	public static SmoothFollow SmoothFollowScript
	{
		get { return Script<SmoothFollow>(); }
	}

	public static SortEnemiesScript SortEnemiesScript
	{
		get { return Script<SortEnemiesScript>(); }
	}

	public static SoundManager SoundManagerScript
	{
		get { return Script<SoundManager>(); }
	}

	public static SpawnPointsScript SpawnPointsScript
	{
		get { return Script<SpawnPointsScript>(); }
	}

	public static SpawnSparkScript SpawnSparkScript
	{
		get { return Script<SpawnSparkScript>(); }
	}

	public static SpeciesContainerScript SpeciesContainerScript
	{
		get { return Script<SpeciesContainerScript>(); }
	}

	/// <summary>
	/// The same component that BuildCore stores in SceneManager's stageManager field.
	/// </summary>
	public static StageManager StageManagerScript
	{
		get { return Script<StageManager>(); }
	}

	public static StoreMovementScript StoreMovementScript
	{
		get { return Script<StoreMovementScript>(); }
	}

	public static StorePopUpScript StorePopUpScript
	{
		get { return Script<StorePopUpScript>(); }
	}

	public static StoreScript StoreScript
	{
		get { return Script<StoreScript>(); }
	}

	public static SurvivalStageManager SurvivalStageManagerScript
	{
		get { return Script<SurvivalStageManager>(); }
	}

	public static SurvivalStageSettings SurvivalStageSettingsScript
	{
		get { return Script<SurvivalStageSettings>(); }
	}

	public static TutorialManager TutorialManagerScript
	{
		get { return Script<TutorialManager>(); }
	}

	public static UIButtonManager UIButtonManagerScript
	{
		get { return Script<UIButtonManager>(); }
	}

	public static UICameraProperties UICameraPropertiesScript
	{
		get { return Script<UICameraProperties>(); }
	}

	public static UIElementManager UIElementManagerScript
	{
		get { return Script<UIElementManager>(); }
	}

	public static UIManager UIManagerScript
	{
		get { return Script<UIManager>(); }
	}

	public static UserScript UserScript
	{
		get { return Script<UserScript>(); }
	}

	public static WaveScript WaveScript
	{
		get { return Script<WaveScript>(); }
	}

	/// <summary>
	/// Named lookups return plain GameObjects. BuildCore makes most of these as empty objects under
	/// the same names.
	/// </summary>
	public static GameObject BG_ParticleSystem
	{
		get { return Named("BG_ParticleSystem"); }
	}

	public static GameObject BonusManager
	{
		get { return Named("BonusManager"); }
	}

	public static GameObject BonusSparkSpawnPoint
	{
		get { return Named("BonusSparkSpawnPoint"); }
	}

	public static GameObject CameraCarrier
	{
		get { return Named("CameraCarrier"); }
	}

	public static GameObject Character
	{
		get { return Named("Character"); }
	}

	public static GameObject CharacterSpawnLeft
	{
		get { return Named("CharacterSpawnLeft"); }
	}

	public static GameObject CharacterSpawnRight
	{
		get { return Named("CharacterSpawnRight"); }
	}

	public static GameObject EndGameTarget
	{
		get { return Named("EndGameTarget"); }
	}

	public static GameObject Enemies
	{
		get { return Named("Enemies"); }
	}

	public static GameObject FlyingObstacleLeftTopSpawn
	{
		get { return Named("FlyingObstacleLeftTopSpawn"); }
	}

	public static GameObject FlyingObstacleRightBottomSpawn
	{
		get { return Named("FlyingObstacleRightBottomSpawn"); }
	}

	/// <summary>
	/// The game camera's object, found by name even though it sits under CameraCarrier. Its Camera
	/// component is the one tagged MainCamera.
	/// </summary>
	public static GameObject GameSceneMainCamera
	{
		get { return Named("GameSceneMainCamera"); }
	}

	public static GameObject GroundLeftBound
	{
		get { return Named("GroundLeftBound"); }
	}

	public static GameObject GroundRightBound
	{
		get { return Named("GroundRightBound"); }
	}

	public static GameObject GroundYBound
	{
		get { return Named("GroundYBound"); }
	}

	/// <summary>
	/// Five lookups that differ only in the trailing number of the name.
	/// </summary>
	public static GameObject LayerPrefab_1
	{
		get { return Named("LayerPrefab_1"); }
	}

	public static GameObject LayerPrefab_2
	{
		get { return Named("LayerPrefab_2"); }
	}

	public static GameObject LayerPrefab_3
	{
		get { return Named("LayerPrefab_3"); }
	}

	public static GameObject LayerPrefab_4
	{
		get { return Named("LayerPrefab_4"); }
	}

	public static GameObject LayerPrefab_5
	{
		get { return Named("LayerPrefab_5"); }
	}

	public static GameObject Layers
	{
		get { return Named("Layers"); }
	}

	public static GameObject ShopSceneMainCamera
	{
		get { return Named("ShopSceneMainCamera"); }
	}

	public static GameObject SparkManager
	{
		get { return Named("SparkManager"); }
	}

	public static GameObject SpawnPointLeftBack
	{
		get { return Named("SpawnPointLeftBack"); }
	}

	public static GameObject SpawnPointLeftFront
	{
		get { return Named("SpawnPointLeftFront"); }
	}

	public static GameObject SpawnPointRightBack
	{
		get { return Named("SpawnPointRightBack"); }
	}

	public static GameObject SpawnPointRightFront
	{
		get { return Named("SpawnPointRightFront"); }
	}

	public static GameObject SpawnPointsLeft
	{
		get { return Named("SpawnPointsLeft"); }
	}

	public static GameObject SpawnPointsRight
	{
		get { return Named("SpawnPointsRight"); }
	}

	public static GameObject SpeciesSceneMainCamera
	{
		get { return Named("SpeciesSceneMainCamera"); }
	}

	public static GameObject SpeciesScenePrefab
	{
		get { return Named("SpeciesScenePrefab"); }
	}

	public static GameObject UIFader
	{
		get { return Named("UIFader"); }
	}

	public static GameObject UIGameOverShineCarrier
	{
		get { return Named("UIGameOverShineCarrier"); }
	}

	/// <summary>
	/// Like every named lookup, this is null while no loaded object has the name, and it is
	/// searched again on each read until one does.
	/// </summary>
	public static GameObject WhiteFadeLayer
	{
		get { return Named("WhiteFadeLayer"); }
	}
}

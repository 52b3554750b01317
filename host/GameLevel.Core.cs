/*
 * Builds the level's fixed objects in code: the camera carrier with the orthographic game camera
 * and two bound children, the UI camera, the shop and species cameras, then one object per manager
 * type, named after the type, carrying it and handed to Levels.Fill. Later lines fetch these
 * objects again through Obj by the same path, so they depend on Obj giving back what was made
 * under that path. The character and the empty marker objects come last; Accessor finds all of
 * these by type or by name.
 */
using System;
using UnityEngine;

public static partial class GameLevel
{
	static void BuildCore()
	{
		GameObject carrier = Obj("CameraCarrier", typeof(SmoothFollow), typeof(CalculateCameraFrustum));
		Obj("CameraCarrier/_LeftBound");
		Obj("CameraCarrier/_RightBound");
		Camera main = Obj("CameraCarrier/GameSceneMainCamera", typeof(Camera)).GetComponent<Camera>();
		// The MainCamera tag is what makes Unity's Camera.main return this camera.
		main.tag = "MainCamera";
		main.orthographic = true;
		// Half the view height, so the game camera sees 10 units from top to bottom.
		main.orthographicSize = 5f;
		// The game camera looks along -z: the map's "left" points have the larger x, and nearer is a larger z.
		main.transform.localPosition = new Vector3(0f, 0f, 10f);
		main.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		// It is given no rotation, so it looks along +z from z -10. In BuildUI, a larger z is
		// therefore farther back, and the parts and pop-up depths rely on that.
		Camera ui = Obj("UICamera", typeof(Camera), typeof(UICameraProperties)).GetComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 5f;
		ui.transform.position = new Vector3(0f, 100f, -10f);
		Obj("ShopSceneMainCamera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
		Obj("SpeciesSceneMainCamera", typeof(Camera)).GetComponent<Camera>().orthographic = true;

		// Each object is named exactly as its type. That is how Accessor's type lookups and the
		// Obj calls below find it.
		foreach (Type type in new[] { typeof(SceneManager), typeof(UIManager), typeof(UIElementManager), typeof(UIButtonManager),
			typeof(GameStateScript), typeof(MapManager), typeof(SoundManager), typeof(ParticleManager), typeof(LayerManagerScript),
			typeof(UserScript), typeof(PlayerPrefsManager), typeof(SurvivalStageSettings), typeof(MenuFollowTargetScript),
			typeof(MoveDrawingObjectScript), typeof(LoadGestures), typeof(GestureComparer), typeof(DrawGesture),
			typeof(MainMenuStageManager), typeof(StageManager), typeof(SurvivalStageManager), typeof(ShopStageManager),
			typeof(SpeciesStageManager), typeof(BossStageMainManager), typeof(BonusStageManager), typeof(WaveScript),
			typeof(BonusWaveScript), typeof(EnemyManagerScript), typeof(EnemyCollector), typeof(SortEnemiesScript),
			typeof(PlayerScript), typeof(ComboManager), typeof(ScoreManager), typeof(ObjectiveManager), typeof(AchievementsManager),
			typeof(GameKitManager), typeof(CharacterUnlockScript), typeof(ColorManagerScript), typeof(CompanionManager),
			typeof(BonusManagerScript), typeof(LifeSparkManagerScript), typeof(SpawnSparkScript), typeof(CollectableCollector),
			typeof(CollectableSwipeScripts), typeof(CollectableMagnetScript), typeof(ObstacleManager), typeof(ExplosionManager),
			typeof(EnterableManagerScript), typeof(DynamicObjectManager), typeof(ShakerScript), typeof(JumpLineScript),
			typeof(SpawnPointsScript), typeof(TutorialManager), typeof(AlchemistCircleScript), typeof(StoreScript),
			typeof(StoreMovementScript), typeof(StorePopUpScript), typeof(SpeciesContainerScript), typeof(PopUpFacebookManager),
			typeof(PopUpTwitterManager), typeof(AdvertisementManager), typeof(FBConnector), typeof(NotificationXMLLoader),
			typeof(NotificationManager) })
		{
			Levels.Fill((Component)Obj(type.Name, type).GetComponent(type));
		}
		// This runs after the loop, because every stage manager must already exist before these
		// fields are set.
		SceneManager scenes = Obj("SceneManager").GetComponent<SceneManager>();
		scenes.mainMenuStageManager = Obj("MainMenuStageManager").GetComponent<MainMenuStageManager>();
		scenes.stageManager = Obj("StageManager").GetComponent<StageManager>();
		scenes.shopStageManager = Obj("ShopStageManager").GetComponent<ShopStageManager>();
		scenes.speciesStageManager = Obj("SpeciesStageManager").GetComponent<SpeciesStageManager>();
		// CharacterScript and CharacterGenericScript share this one object, which Accessor also
		// returns whole under the name Character.
		Obj("Character", typeof(CharacterScript), typeof(CharacterGenericScript));
		foreach (string name in new[] { "GroundLeftBound", "GroundRightBound", "GroundYBound", "CharacterSpawnLeft", "CharacterSpawnRight",
			"EndGameTarget", "Enemies", "SparkManager", "BonusSparkSpawnPoint", "BG_ParticleSystem", "FlyingObstacleLeftTopSpawn",
			"FlyingObstacleRightBottomSpawn", "SpawnPointLeftBack", "SpawnPointLeftFront", "SpawnPointRightBack", "SpawnPointRightFront",
			"SpawnPointsLeft", "SpawnPointsRight", "Layers", "LayerPrefab_1", "LayerPrefab_2", "LayerPrefab_3", "LayerPrefab_4",
			"LayerPrefab_5", "UIFader", "UIGameOverShineCarrier", "WhiteFadeLayer", "SpeciesScenePrefab" })
		{
			// These are plain empty objects, and Accessor's named lookups find each one by this
			// exact name.
			Obj(name);
		}
	}
}

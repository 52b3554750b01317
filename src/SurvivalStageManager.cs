/*
 * Runs the survival stage by passing each step of its lifecycle on to the shared Accessor
 * services. StageManager drives it: InitGameScene builds a fresh game, and UpdateStage,
 * FixedUpdateStage and LateUpdateStage run every frame while survival is the current stage.
 * StartNormalStage begins each later wave, and FinishSurvivalStage(nextStage) clears the field
 * only when a different stage type follows. Revive rebuilds only part of what InitNewGame sets up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SurvivalStageManager : MonoBehaviour
{
	#region Variables
	#endregion

	public SurvivalStageManager()
	{
		
	}
	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
	}

	//called when the game check what stage is current and enters survival stage.
	public IEnumerator StartSurvivalStage()
	{
		yield return StartCoroutine(InitGameScene(InteractionActionEnum.Play));
	}

	//Called when the normal stage is finished and next stage needs to start.
	public void FinishSurvivalStage()
	{
		// A full teardown of the survival systems, unlike the overload that takes the next stage
		// and only clears the field.
		Accessor.EnemyManagerScript.FinishGameScene();
		Accessor.EnemyCollector.FinishGameScene();
		Accessor.CollectableCollector.FinishGameScene();
		Accessor.ObstacleManagerScript.FinishGameScene();
		Accessor.CharacterUnlockScript.GameOver();
		Accessor.ComboManagerScript.InitComboNumber();
		Accessor.ObjectiveManagerScript.GameOver();
		Accessor.TutorialManagerScript.FinishGameScene();
		Accessor.CompanionManagerScript.FinishGameScene();
		Accessor.CompanionManagerScript.FinishGameScene();
	}

	//calls needed updated functions.
	public void UpdateStage()
	{
		Accessor.CharacterScript.UpdateFrame();
		Accessor.DrawGestureScript.UpdateFrame();
		Accessor.SortEnemiesScript.UpdateFrame();
		Accessor.PlayerScript.UpdateFrame();
		Accessor.LayerManagerScript.UpdateFrame();
		Accessor.GestureComparer.UpdateFrame();
		Accessor.CollectableCollector.UpdateFrame();
		Accessor.EnemyCollector.UpdateFrame();
	}

	public void FixedUpdateStage()
	{
		Accessor.CharacterGenericScript.FixedUpdateFrame();
	}

	public void LateUpdateStage()
	{
		Accessor.CharacterScript.LateUpdateFrame();
		Accessor.SpawnPointsScript.LateUpdateFrame();
	}

	private IEnumerator FirstInit()
	{
		yield return new WaitForSeconds(1.5f * Time.timeScale);
		StartCoroutine(InitGameScene(InteractionActionEnum.Play));
	}

	/// <summary>
	/// StageManager.StartGameScene calls this before the menu fade and before InitGameScene, so
	/// user data and objectives are reset first.
	/// </summary>
	public void PreInitNewGame()
	{
		Accessor.UserScript.InitNewGame();
		Accessor.ObjectiveManagerScript.InitNewGame(true);
	}

	private IEnumerator InitNewGame()
	{
		// The state stays GameBegin through the whole sequence; nothing in this method moves it to
		// GameDuring.
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameBegin;
	
		Accessor.CalculateCameraFrustumScript.InitNewGame();
		Accessor.CharacterUnlockScript.InitNewGame();
		Accessor.EnemyManagerScript.InitNewGame();
		Accessor.PlayerScript.InitNewGame();
		Accessor.WaveScript.InitNewGame();
		Accessor.EnemyCollector.InitNewGame();
		Accessor.CollectableCollector.InitNewGame();
		Accessor.BossStageMainManagerScript.InitNewGame();
		Accessor.GestureComparer.SetCurMapGestures(Accessor.MapManagerScript.curMap);
		Accessor.ComboManagerScript.InitNewGame();
		Accessor.ObstacleManagerScript.InitNewGame();
		StartCoroutine(Accessor.SoundManagerScript.InitNewGame());
		Accessor.ShakerScript.InitShaker();
		Accessor.TutorialManagerScript.InitTutorialStage();
		Accessor.CharacterGenericScript.InitNewGame();
		Accessor.CharacterScript.PreInitNewGame(false, 0f, DirectionEnum.None);
		// These waits let the camera follow, the character and the companions finish setting up
		// before the bonus, spawn point and tutorial setup that follows.
		yield return StartCoroutine(Accessor.SmoothFollowScript.InitNewGame());
		yield return StartCoroutine(Accessor.CharacterScript.InitNewGame(false));
		yield return StartCoroutine(Accessor.CompanionManagerScript.InitNewGame());
		Accessor.BonusManagerScript.InitNewGame();
		Accessor.LifeSparkManagerScript.InitNewGame();
		Accessor.CollectableSwipeScripts.InitNewGame();
		Accessor.SpawnPointsScript.InitNewGame();
		Accessor.TutorialManagerScript.StartTutorialStage();
		Accessor.UIManagerScript.gameUIScript.showMessageScript.InitNewGame();

		// Kill mode and gesture comparison are switched on last.
		Accessor.GameStateScript.killMode = KillingModeEnum.ManualKill;
		Accessor.GestureComparer.SetCanCompareGestures(true);
	}

	//Runs almost every time when the player moves from bonus stage to survival stage or boss stage to survival
	//Revive uses this method too.
	public void StartNormalStage(bool setNewMap, StageTypeEnum prevStageType)
	{
		// The level theme restarts only when returning from the bonus stage.
		if (prevStageType == StageTypeEnum.BonusStage)
		{
			Accessor.SoundManagerScript.Play_Level_Theme(true);
		}

		Accessor.PlayerScript.ResumePlayerLifeTime();
		// setNewMap comes from StageManager. It turns true when the wave count reaches
		// waveCountToChangeMap and the boss stage follows, and it stays true through the bonus
		// stage, so the first survival wave after a bonus stage gets true. A step from survival to
		// survival passes false.
		Accessor.WaveScript.NewWave(setNewMap, prevStageType);

		//Setting character as target to follow.
		Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.Character.transform);
	}

	public void FinishSurvivalStage(StageTypeEnum nextStage)
	{
		// When survival follows survival, enemies and obstacles stay. Any other next stage clears
		// them, stops enemy spawning and takes the character out of an enemy it is inside.
		if (nextStage != StageTypeEnum.SurvivalStage)
		{
			//Remove fireflies.

			Accessor.EnemyCollector.DeactiveAllEnemies();
			StartCoroutine(Accessor.ObstacleManagerScript.PopAllObstaclesInGame());
			Accessor.EnemyManagerScript.StopSpawningEnemies();
			Accessor.BonusManagerScript.FinishStage();
			if(Accessor.CharacterScript.IsInEnemy)
			Accessor.CharacterScript.GetOutOfEnemy(KillType.ByTime);
		}
	}
	
	//Decides what to do when the game starts
	public IEnumerator InitGameScene(InteractionActionEnum interaction)
	{
		// Play builds a new game. Replay sets GameBegin and then runs again as Play. GameOver only
		// sets the game over state.
		switch (interaction)
		{
			case InteractionActionEnum.Play:
				yield return StartCoroutine(InitNewGame());
				break;

			case InteractionActionEnum.Replay:
				Accessor.GameStateScript.CurGameState = GameStateEnum.GameBegin;
				yield return StartCoroutine(InitGameScene(InteractionActionEnum.Play));
				break;

			case InteractionActionEnum.GameOver:
				Accessor.GameStateScript.CurGameState = GameStateEnum.GameOver;
				break;
		}
	}

	//Preparing the survival stage for gameplay to end
	public void GameOver(bool isGameOver, bool isReviveDeclined)
	{
		Accessor.BonusManagerScript.GameOver();
		Accessor.EnemyManagerScript.GameOver(isReviveDeclined);
		Accessor.ObstacleManagerScript.GameOver();
		Accessor.ComboManagerScript.InitComboNumber();

		// StageManager first calls this with isReviveDeclined false when the player dies, which
		// runs the character and companion game over. Once the revive is declined or times out,
		// LeaveGame calls it again with true, and these two calls are skipped.
		if (!isReviveDeclined)
		{
			Accessor.CharacterScript.GameOver(isGameOver);
			Accessor.CompanionManagerScript.GameOver();
		}
	}

	//Revive process
	public IEnumerator Revive()
	{
		// Reached through StageManager.Revive when survival is the current stage. It repeats part
		// of InitNewGame, passes true to PreInitNewGame, and pops all remaining enemies before the
		// companions are set up again.
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameBegin;
		Accessor.TutorialManagerScript.Revive();
		Accessor.CollectableCollector.InitNewGame();
		Accessor.ComboManagerScript.InitNewGame();
		Accessor.ObstacleManagerScript.InitNewGame();
		Accessor.ShakerScript.InitShaker();
		Accessor.CharacterScript.PreInitNewGame(true, 0f, DirectionEnum.None);
		yield return StartCoroutine(Accessor.SmoothFollowScript.InitNewGame());
		yield return StartCoroutine(Accessor.CharacterScript.InitNewGame(false));
		yield return StartCoroutine(Accessor.EnemyCollector.PopAllEnemies());
		yield return StartCoroutine(Accessor.CompanionManagerScript.InitNewGame());
		// Spawn points and enemy spawning resume one frame later, and only then does the state
		// become GameDuring.
		yield return new WaitForEndOfFrame();
		Accessor.SpawnPointsScript.InitNewGame();
		Accessor.EnemyManagerScript.Revive();
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
		
		
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
//Keeps track of the type of level the game is currently in
public class StageManager : MonoBehaviour
{
	#region Variables
	//The current stage the player is in(Not used for taking decisions)
	public StageTypeEnum curStageType;
	//The next stage of the player
	public StageTypeEnum nextStageType;
	//Previous stage the player
	public StageTypeEnum prevStageType;

	//Determines when the map should change
	public int waveCountToChangeMap;
	//Temp count for wave, to compare against the variable above
	private int _tempWaveCount;
	//Decides if a new map should be set due to a map change
	private bool _setNewMap;
	
	//Specifies if revive is initiated to skip the game over menu.
	public bool isRevivePressed;
	//Specifies if level revive functionality can be activated
	public bool canRevive;
	
	//Showes if the phone is released/ minimized
	private bool _isApplicationBackground;
	#endregion

	/// <summary>
	/// Instances are created by Unity as components, so this constructor does no setup; initial
	/// state is set in Start.
	/// </summary>
	public StageManager()
	{
		
	}
	public GameOverReason GameOverReason{
		get{
			return _gameOverReason;
		}
	}
	
	void Start()
	{
		// A session always begins in the survival stage, so prevStageType starts equal to
		// curStageType and StartNormalStage sees no bonus-stage transition.
		curStageType = StageTypeEnum.SurvivalStage;
		prevStageType = curStageType;
	}

	public void GameOver()
	{
		// Survival is not handled here because only bonus and boss stages need finishing and
		// resetting to survival when the player leaves the game.
		switch (curStageType)
		{
			case StageTypeEnum.BonusStage:
				FinishBonusStage();
				curStageType = StageTypeEnum.SurvivalStage;
				break;
			case StageTypeEnum.BossStage:
				FinishBossStage();
				curStageType = StageTypeEnum.SurvivalStage;
				break;
		}
	}

	//First method to run when coming for preGame from menu
	public IEnumerator StartGameScene(SceneEnum prevScene)
	{
		// The wave count is zeroed while the intro plays, then set to 1 once the first wave
		// begins, so waveCountToChangeMap counts the waves already played.
		_tempWaveCount = 0;
		_setNewMap = false;

		StartCoroutine(Accessor.ParticleManagerScript.Deactivate_Rain(1.8f, true));
		
		Accessor.MenuFollowTargetScript.StopMovement();
		Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.Character.transform);
		Accessor.SmoothFollowScript.StopFollow();
		Accessor.SmoothFollowScript.StartFollow();
		
		Accessor.SurvivalStageManagerScript.PreInitNewGame();

		StartCoroutine(Accessor.LayerManagerScript.TintLayersInTime(2f, true));

		// The fade is skipped on a replay from the game scene because the menu is not on screen
		// there.
		if(prevScene != SceneEnum.GameScene)
		//Wait until menu screen is not visible anymore
		yield return StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.Out, 2f, FadeLayerReason.StartScene));

		yield return new WaitForEndOfFrame();
		// The first wave counts as wave 1, so with waveCountToChangeMap = 3 the boss comes after
		// the third survival wave.
		_tempWaveCount = 1;
		Accessor.BG_ParticleSystem.SetActive(true);
		yield return StartCoroutine(Accessor.SurvivalStageManagerScript.StartSurvivalStage());
		curStageType = StageTypeEnum.SurvivalStage;

		Accessor.UIButtonManagerScript.IsActionPerforming = false;
		//Load game UI
		yield return StartCoroutine(Accessor.UIManagerScript.LoadGameUI(false));
	}

	//Method to end game scene and go back to pregame scene.
	public IEnumerator FinishGameScene()
	{
		Accessor.SoundManagerScript.FadeOutBackground();
		// The boss stage is prepared for shutdown before the screen fades in, and is fully
		// finished only after the fade has covered the screen.
		Accessor.BossStageMainManagerScript.PreFinishBossStage();

		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		GC.Collect();
		// LeaveGame is called with both flags false, so the player death logic does not run and
		// the revive-declined cleanup is skipped.
		LeaveGame(false, false);
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameLoading;
		Accessor.BonusStageManagerScript.FinishBonusStage();
		Accessor.SurvivalStageManagerScript.FinishSurvivalStage();
		Accessor.BossStageMainManagerScript.FinishBossStage();

		Accessor.GameSceneMainCamera.SetActive(false);

		//Unload game UI
		yield return StartCoroutine(Accessor.UIManagerScript.UnloadGameUI());
	}



	public void UpdateFrame()
	{
		switch (curStageType)
		{
			case StageTypeEnum.SurvivalStage:
				UpdateSurvivalStage();
				break;
			case StageTypeEnum.BonusStage:
				UpdateBonusStage();
				break;
			case StageTypeEnum.BossStage:
				UpdateBossStage();
				break;
		}
	}

	public void FixedUpdateFrame()
	{
		switch (curStageType)
		{
			case StageTypeEnum.SurvivalStage:
				FixedUpdateSurvivalStage();
				break;
			case StageTypeEnum.BonusStage:
				FixedUpdateBonusStage();
				break;
			case StageTypeEnum.BossStage:
				FixedUpdateBossStage();
				break;
		}
	}

	public void LateUpdateFrame()
	{
		switch (curStageType)
		{
			case StageTypeEnum.SurvivalStage:
				LateUpdateSurvivalStage();
				break;
			case StageTypeEnum.BonusStage:
				LateUpdateBonusStage();
				break;
			case StageTypeEnum.BossStage:
				LateUpdateBossStage();
				break;
		}
	}

	/// <summary>
	/// The order matters: the next stage is chosen while curStageType still holds the stage being
	/// left, and that stage is finished before curStageType is overwritten.
	/// </summary>
	public void ProceedToNextStage()
	{
		SelectStageType();
		FinishCurStage();
		StartStage();
		SetLayers();
	}

	private void SelectStageType()
	{
		if (curStageType == StageTypeEnum.SurvivalStage)
		{
			// When the count reaches the limit, the map change is flagged for the survival stage
			// that follows the boss and bonus stages, and counting restarts at 1. Example: with a
			// limit of 3, waves 1, 2 and 3 are followed by the boss, then the bonus stage, then
			// wave 1 on a new map.
			if (_tempWaveCount == waveCountToChangeMap)
			{
				_setNewMap = true;
				_tempWaveCount = 1;
				nextStageType = StageTypeEnum.BossStage;
			}
			else
			{
				// The flag is cleared on every normal wave, so a new map is set only for the first
				// wave after a bonus stage.
				_setNewMap = false;
				_tempWaveCount++;
				nextStageType = StageTypeEnum.SurvivalStage;
			}
		}
		else if (curStageType == StageTypeEnum.BossStage)
			nextStageType = StageTypeEnum.BonusStage;
		else if (curStageType == StageTypeEnum.BonusStage)
		{
			nextStageType = StageTypeEnum.SurvivalStage;
		}
	}

	private void StartStage()
	{
		// prevStageType is kept so StartNormalStage can tell whether it follows a bonus stage.
		prevStageType = curStageType;
		curStageType = nextStageType;

		switch (curStageType)
		{
			case StageTypeEnum.SurvivalStage:
				StartSurvivalStage();
				break;
			case StageTypeEnum.BossStage:
				StartBossStage();
				break;
			case StageTypeEnum.BonusStage:
				StartBonusStage();
				break;
		}
	}

	private void FinishCurStage()
	{
		switch (curStageType)
		{
			case StageTypeEnum.SurvivalStage:
				FinishSurvivalStage();
				break;
			case StageTypeEnum.BossStage:
				FinishBossStage();
				break;
			case StageTypeEnum.BonusStage:
				FinishBonusStage();
				break;
		}
	}

	private void SetLayers()
	{
		Accessor.LayerManagerScript.ChangeLayers(curStageType);
	}


	//Starts new wave and other required functions on going to next stage
	public void StartSurvivalStage()
	{
		Accessor.SurvivalStageManagerScript.StartNormalStage(_setNewMap, prevStageType);

	}

	//Cals needed functions on every frame on survival stage
	public void UpdateSurvivalStage()
	{
		Accessor.SurvivalStageManagerScript.UpdateStage();
	}

	public void FixedUpdateSurvivalStage()
	{
		Accessor.SurvivalStageManagerScript.FixedUpdateStage();
	}
	public void LateUpdateSurvivalStage()
	{
		Accessor.SurvivalStageManagerScript.LateUpdateStage();
	}
	private void FinishSurvivalStage()
	{
		// nextStageType has already been chosen at this point, so the survival manager can skip
		// the cleanup when another survival wave follows.
		Accessor.SurvivalStageManagerScript.FinishSurvivalStage(nextStageType);
	}

	//Starts Boss Stage
	private void StartBossStage()
	{
		Accessor.BossStageMainManagerScript.StartBossStage();
	}

	//Process updates on boss stage
	private void UpdateBossStage()
	{
		Accessor.BossStageMainManagerScript.UpdateBossStage();
	}

	private void FixedUpdateBossStage()
	{
		
	}

	private void LateUpdateBossStage()
	{
		
	}

	private void FinishBossStage()
	{
		
	}

	//Stats bonus stage.
	public void StartBonusStage()
	{
		Accessor.BonusStageManagerScript.StartBonusStage();
	}

	//Manages update functionalities during bonus stage
	public void UpdateBonusStage()
	{
		Accessor.BonusStageManagerScript.UpdateStage();
	}

	public void FixedUpdateBonusStage()
	{
		Accessor.BonusStageManagerScript.FixedUpdateStage();
	}

	public void LateUpdateBonusStage()
	{
		Accessor.BonusStageManagerScript.LateUpdateStage();
	}

	private void FinishBonusStage()
	{
		Accessor.BonusStageManagerScript.FinishBonusStage();
	}

	#region Player dies, revive process
	//Variable to hold the game over reason
	private GameOverReason _gameOverReason;
	//Called when player dies for any reason
	public void GameOver(GameOverReason reasonToDie)
	{
		Accessor.SoundManagerScript.Play_LumLoseSound();
		_gameOverReason = reasonToDie;
		// This is always false, so every death first shows the revive offer.
		const bool skipRevive = false;

		StartCoroutine(GameOverProgressBeforeReviveDecision(skipRevive)); 
		
		//Tracking
		GA.API.Design.NewEvent("GameOver : " + reasonToDie.ToString(), Time.timeSinceLevelLoad);
	}

	private IEnumerator GameOverProcess(bool skipRevive = false)
	{
		// Both flags default to true, so this is the path where the revive was declined or timed
		// out.
		LeaveGame();
		if (!skipRevive)
		{
			yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.UnloadReviveUI());
		}		

		StartCoroutine(Accessor.UIManagerScript.LoadGameOverUI(_gameOverReason));
		StartCoroutine(Accessor.SurvivalStageManagerScript.InitGameScene(InteractionActionEnum.GameOver));
	}

	//Leaves the level, sets all required variables to level leave state
	public void LeaveGame(bool isGameOver = true, bool isReviveDeclined = true)
	{
		Accessor.CharacterUnlockScript.GameOver();
		Accessor.ObjectiveManagerScript.GameOver();
		GameOverGenericActions(isGameOver, isReviveDeclined);
		if (isGameOver)
		{
			Accessor.PlayerScript.GameOver();
		}
		// A bonus or boss stage is finished and the stage is reset to survival, so the next
		// session starts from survival.
		GameOver();
		// timeScale is restored in case the game was paused or slowed when the player died.
		Time.timeScale = 1;
	}

	//Method to run generic process before decision is taken by player to revive or not
	private IEnumerator GameOverProgressBeforeReviveDecision(bool skipRevive)
	{
		// Revive has not been declined yet, so player and companion state is kept for a possible
		// revive.
		GameOverGenericActions(true, false);

		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.UnloadInGameUI());

		yield return StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.In, 1f, FadeLayerReason.GameOver));

		if (!skipRevive)
		{
			yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.LoadReviveUI());
			StartCoroutine(WaitForReviveDecision());
		}
		else
		{
			StartCoroutine(GameOverProcess(true));
		}
	}
	
	//Set of generic functions needed to be done on game over.
	private void GameOverGenericActions(bool isGameOver, bool isReiveDeclined)
	{
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameOver;
		
		// Any running shake is stopped and the camera is returned to its rest position before the
		// game over UI appears.
		Accessor.ShakerScript.StopAllCoroutines();
		Accessor.ShakerScript.StartCoroutine(Accessor.ShakerScript.ReturnOriginalCoroutine());

		Accessor.CollectableSwipeScripts.GameOver();
		Accessor.CollectableCollector.GameOver();

		if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage)
		{
			Accessor.SurvivalStageManagerScript.GameOver(isGameOver, isReiveDeclined);
		}
		else if (Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			Accessor.BossStageMainManagerScript.GameOver(isGameOver, isReiveDeclined);
		}
		Time.timeScale = 1;
	}



	//Wait for user decision to proceed for revive of die
	private IEnumerator WaitForReviveDecision()
	{
		isRevivePressed = false;
		canRevive = true;
		bool outsidePressed = false;
		// The offer lasts 5 seconds of fixed steps. The timer only counts down while no popup is
		// open, so a popup extends the offer.
		float timer = 5;
		while(timer>0 && !isRevivePressed)
		{
			if(!Accessor.UIManagerScript.popUpManager.isPopUpActive)
			{
				if (CheckReviveOutsidePressed())
				{
					outsidePressed = true;
					break;
				}
				// The timer uses fixedDeltaTime because the loop waits one fixed step per pass,
				// and it keeps counting only while time is running.
				timer -= Time.fixedDeltaTime;
			}

			yield return new WaitForFixedUpdate();
		}
		
		//After this time period has completed, if still revive was not pressed, 
		//proceed with game over process
		canRevive = false;
		// If revive was pressed during the offer, the Revive flow handles the rest and game over
		// is skipped.
		if ((timer <= 0 || outsidePressed) && !isRevivePressed)
		{
			StartCoroutine(GameOverProcess());
		}
	}

	//Revive the player.
	public IEnumerator Revive()
	{
		Accessor.PlayerScript.Revive();
		StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.Out, 1f, FadeLayerReason.StartScene));
		Accessor.SoundManagerScript.Play_LumReviveSound();
		
		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.UnloadReviveUI());
		Accessor.UIButtonManagerScript.IsActionPerforming = false;
		
		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.LoadInGameUICo(true));

		//Do all original game loading process but with revive option enabled
		if (Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage)
		{
			StartCoroutine(Accessor.SurvivalStageManagerScript.Revive());
		}
		else if (Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			StartCoroutine(Accessor.BossStageMainManagerScript.Revive());
		}
	}
	#endregion

	#region Revive outside press specific methods
	//Decides if player pressed outside to get the revive option
	public bool CheckReviveOutsidePressed()
	{
		// A tap counts as outside only when it misses the revive container's buttons and no other
		// button action is in progress.
		if (Input.GetMouseButtonDown(0) &&
			!Utilities.RayCastToButtons(Accessor.UIElementManagerScript.
				GetUIElement(UIElementEnum.ReviveContainter).gameObject, Accessor.SceneManagerScript.SecondCamera) &&
				!Accessor.UIButtonManagerScript.IsActionPerforming)
		{
			return true;
		}

		return false;
	}
	#endregion

	#region Pause, unpause, app pause, app resume related functionalities
	//Pauses the game
	public IEnumerator PauseGame()
	{
		if (!Accessor.UIManagerScript.IsFadeLayerActive() && curStageType == StageTypeEnum.SurvivalStage)
		{
			Accessor.CharacterGenericScript.MoveLumInFrontOfUIFadeLayer();
		}		
		
		if (!Accessor.SoundManagerScript.isVolumesMuted)
		{
			AudioListener.pause = true;
		}

		// A tiny non-zero timeScale is used instead of 0, so time-scaled waits still make
		// progress, just very slowly.
		Time.timeScale = 0.0001f;
		Accessor.UserScript.SetPlayerPrefsInPause();
		Time.fixedDeltaTime = 0.01f;
		StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.In, Accessor.UIElementManagerScript.ElementMoveTime,
			FadeLayerReason.Pause));

		Accessor.UIManagerScript.gameUIScript.LoadPauseUI();
		Accessor.GameStateScript.PrevGameState = Accessor.GameStateScript.CurGameState;
		Accessor.GameStateScript.CurGameState = GameStateEnum.Pause;
		// The wait is multiplied by the tiny timeScale, which turns it into about half the element
		// move time in real time.
		yield return new WaitForSeconds((Accessor.UIElementManagerScript.ElementMoveTime/2) * Time.timeScale);
		StartCoroutine(Accessor.UIManagerScript.gameUIScript.CheckUnpauseGame());
	}

	//Un pauses the game
	public IEnumerator UnPauseGame()
	{
		Accessor.UIManagerScript.gameUIScript.UnloadPauseUI();

		yield return StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.Out, Accessor.UIElementManagerScript.ElementMoveTime,
			FadeLayerReason.Pause));
		// The character is moved back only when no other fade still covers the screen, matching
		// the check made in PauseGame.
		if (!Accessor.UIManagerScript.IsFadeLayerActive() && curStageType == StageTypeEnum.SurvivalStage)
		{
			Accessor.CharacterGenericScript.MoveLumBack(true);
		}

		// The state saved by PauseGame is restored, so the game resumes in the state it was paused
		// from.
		Accessor.GameStateScript.CurGameState = Accessor.GameStateScript.PrevGameState;

		if (!Accessor.SoundManagerScript.isVolumesMuted)
		{
			AudioListener.pause = false;
		}	

		Time.timeScale = 1;	
		Time.fixedDeltaTime = 0.01f;
	}

	//Function called when application is minimized or show again.
	void OnApplicationPause(bool isApplicationBackground)
	{
		if (isApplicationBackground)
		{
			//if game is on, game should pause
			if (Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene &&
				Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
			{
				StartCoroutine(PauseGame());
			}
			
			//Need to clear out the list of touches, to prevent the wrong information
			//to be entertained in the game.
			Accessor.MoveDrawingObjectScript.ResetTouches();
		}

		else
		{
			// When the app resumes, the listener is paused again if the player has muted volume,
			// so muted audio stays silent.
			if (Accessor.SoundManagerScript.isVolumesMuted)
			{
				AudioListener.pause = true;
			}	

			//Tracking
			GA.API.Design.NewEvent("OnApplicationPause" , Time.timeSinceLevelLoad);

		}
			
	}
	#endregion

	#region FreezeGame/UnFreezeGame
	//Freezes all action in the during play scene
	public void FreezeGame()
	{
		// Spawning is paused before the enemies are frozen, so no enemy can appear unfrozen.
		Accessor.EnemyManagerScript.PauseSpawningEnemies();
		Accessor.EnemyManagerScript.FreezeAllEnemies();
		Accessor.CollectableCollector.FreezeAllCollectables();
		Accessor.PlayerScript.StopPlayerLifeTime();
		Accessor.ObstacleManagerScript.FreezeAllObstacles();
	}

	//UnFreezes all action in the during play scene
	public void UnFreezeGame()
	{
		Accessor.EnemyManagerScript.UnFreezeAllEnemies();
		Accessor.EnemyManagerScript.ResumeSpawningEnemies();
		Accessor.CollectableCollector.UnFreezeAllCollectables();
		Accessor.PlayerScript.ResumePlayerLifeTime();
		Accessor.ObstacleManagerScript.UnFreezeAllObstacles();
	}
	#endregion

}

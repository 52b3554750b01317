/*
 * Mountain-map boss stage built around a child CrystalManager. Its InitBossStage differs from the
 * base: it prepares the character before the camera wait, does not await the boss walk, and waits
 * for the crystals to rise before the fight starts. On boss death, the character is teleported to
 * the centre, the stage finishes and the next stage begins. The stage also gives other scripts
 * access to the crystal manager, a crystal position for the boss, a reset of that crystal list,
 * and the character's exit from a thrown-out crystal.
 */
using UnityEngine;
using System.Collections;

public class WingedBossStageManager : BossStageManagerBase
{

// Components
	private WingedBossScript _wingedBossScript;
	private CharacterWingedBossScript _characterWingedBossScript;

	private CrystalManagerScript _crystalManagerScript;

// Init methods

	public override void Awake()
	{
		bossStageType = MapEnum.Mountain;
	}
	
	public override void Start()
	{
		base.Start();
		_wingedBossScript = (WingedBossScript)bossScript;
		_characterWingedBossScript = (CharacterWingedBossScript)characterBossScript;
		// Requires a child object named CrystalManager carrying a CrystalManagerScript.
		_crystalManagerScript = transform.FindChild("CrystalManager").GetComponent<CrystalManagerScript>();
	}

	public override IEnumerator InitBossStage()
	{
		isBossDied = false;
		isCharacterDied = false;
		// Unlike the base sequence, the character is prepared before waiting for the camera.
		characterBossScript.InitBossStage();
		yield return StartCoroutine(Accessor.SmoothFollowScript.InitBossStage());
		
		bossScript.Activate();
		StartCoroutine(bossScript.Growl());
		Accessor.SoundManagerScript.ResetEggSounds();
		Accessor.SoundManagerScript.Play_MM_Boss_Crawler(true);
		// The walk is not awaited; it runs while the crystals rise.
		StartCoroutine(bossScript.Walk());
		
		// The fight starts only after the crystal activation coroutine completes.
		yield return StartCoroutine(_crystalManagerScript.ActivateCrystals());
		
		bossScript.StartBossStage();
		SetFirstPhase();
	}

// Update functions

	public override void UpdateBossStage()
	{
		Accessor.DrawGestureScript.UpdateFrame();
		_characterWingedBossScript.UpdateFrame();
		Accessor.GestureComparer.UpdateFrame();
		Accessor.PlayerScript.UpdateFrame();
	}

// Boss Died Methods

	public override void BossDied()
	{
		StartCoroutine(BossDiedProgress());
	}
	
	protected override IEnumerator BossDiedProgress()
	{
		isBossDied = true;
		yield return StartCoroutine(_characterWingedBossScript.TeleportToCenter());
		FinishBossStage();
		Accessor.StageManagerScript.ProceedToNextStage();
	}
	
// Game Over methods

	public override void GameOver(bool isGameOver, bool isReviveDeclined)
	{
		characterBossScript.GameOver(isGameOver, isReviveDeclined);
		Accessor.CompanionManagerScript.GameOver();
		
		if (!isReviveDeclined)
		{
			// On a non-declined game over, the eggs, crystals and boss are all cleared, whatever
			// the phase.
			Accessor.EnterableManagerScript.GameOver();
			_crystalManagerScript.GameOver();
			bossScript.GameOver();
		}
	}

	public override IEnumerator Revive()
	{
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.PrePhase;
		isBossDied = false;
		isCharacterDied = false;
		StartCoroutine(bossScript.Growl());
		Accessor.SoundManagerScript.ResetEggSounds();
		Accessor.SoundManagerScript.Play_RainSound(true);
		Accessor.CharacterScript.PreInitNewGame(true, 0.0f, DirectionEnum.None);
		yield return StartCoroutine(Accessor.CharacterScript.InitNewGame(true));
		
		yield return StartCoroutine(Accessor.CompanionManagerScript.InitNewGame());
		yield return StartCoroutine(Accessor.EnterableManagerScript.PopAllEggs());
		_characterWingedBossScript.InitBossStage();
		// The crystal revive is not awaited and runs alongside the boss's revive.
		StartCoroutine(_crystalManagerScript.Revive());

		yield return StartCoroutine(bossScript.Revive());
		bossScript.StartBossStage();
		// SetFirstPhase also restarts the character's intersection checks.
		SetFirstPhase();
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.WingedPhase1;
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
	}

// Finish Methods

	public override void FinishBossStage()
	{
		StopAllCoroutines();
		
		Accessor.EnterableManagerScript.FinishGameScene();
		if (bossScript != null)
		{
			bossScript.FinishGameScene();
		}
		
		Accessor.SoundManagerScript.Stop_RainSound(true);
		
		_characterWingedBossScript.FinishBossStage();
		// The crystals are removed from the manager's lists and sink under the ground.
		_crystalManagerScript.FinishBossStage();
	}

	public override void SetFirstPhase ()
	{
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.WingedPhase1;
		// The first phase turns on the character's intersection checks.
		_characterWingedBossScript.StartCheckIntersection();
	}

	public override void ContinueBossStage ()
	{
		Accessor.AlchemistCircleScript.ResetGestures();
	}

	public CrystalManagerScript GetCrystalManagerScript()
	{
		return _crystalManagerScript;
	}

	public void CharacterThrownFromCrystal()
	{
		_characterWingedBossScript.GetOutOfCrystal();
	}

	public Vector3 GetCrystalPos()
	{
		// Returns the position chosen by the crystal manager from its crystals available to the
		// boss.
		return _crystalManagerScript.GetAvailableCrystalForBoss();
	}

	public void ResetAvailableCrystalsForBoss()
	{
		_crystalManagerScript.ResetAvailableCrystalForBossList();
	}
}

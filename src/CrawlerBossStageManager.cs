/*
 * Forest-map boss stage fought in two phases. SetFirstPhase sets phase one. FinishPhaseOne, called
 * from outside, switches to phase two, starts the alchemist circle, and waits for the character's
 * second-phase setup before running the boss's phase-two routine. Boss death clears the circle,
 * teleports the character to the centre, finishes the stage and moves on to the next stage. Game
 * over reads the phase stored on the main manager, and revive always restarts the fight from phase
 * one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrawlerBossStageManager : BossStageManagerBase 
{

// Components
	private CrawlerBossScript _crawlerBossScript;
	private CharacterCrawlerBossScript _characterCrawlerBossScript;

// Init methods

	public override void Awake()
	{
		bossStageType = MapEnum.Forest;
	}
	
	public override void Start()
	{
		base.Start();
		// These casts throw InvalidCastException if the scripts found for the Forest map are not
		// the crawler types.
		_crawlerBossScript = (CrawlerBossScript)bossScript;
		_characterCrawlerBossScript = (CharacterCrawlerBossScript)characterBossScript;
	}

// Boss trap methods

	public void FinishPhaseOne()
	{
		StartCoroutine(InitPhaseTwo());
	}

	private IEnumerator InitPhaseTwo()
	{
		// The phase is switched before the setup is awaited, so a game over during the setup
		// already takes the circle branch.
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.CrawlerPhase2;
		Accessor.AlchemistCircleScript.InitCircle();
		yield return StartCoroutine(_characterCrawlerBossScript.InitSecondPhase());
		StartCoroutine(_crawlerBossScript.PhaseTwo());
	}
	
	public override void ContinueBossStage()
	{
		Accessor.AlchemistCircleScript.ResetGestures();
	}

// Boss Died Methods

	public override void BossDied()
	{
		StartCoroutine(BossDiedProgress());
	}
	
	protected override IEnumerator BossDiedProgress()
	{
		isBossDied = true;
		// The circle is cleared and the character brought to the centre before the stage is
		// finished and the next stage begins.
		yield return StartCoroutine(Accessor.AlchemistCircleScript.DeactivateCircle());
		yield return StartCoroutine(_characterCrawlerBossScript.TeleportToCenter());
		FinishBossStage();
		Accessor.StageManagerScript.ProceedToNextStage();
	}

// Game Over methods

	public override void GameOver(bool isGameOver, bool isReviveDeclined)
	{

		characterBossScript.GameOver(isGameOver, isReviveDeclined);
		Accessor.CompanionManagerScript.GameOver();
		Accessor.SoundManagerScript.Stop_RainSound(true);
		
		// When the revive is declined, only the character and the companions are told; otherwise
		// phase one clears the eggs and phase two clears the circle, and then the boss is told.
		if (!isReviveDeclined)
		{
			if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.CrawlerPhase1)
			{
				Accessor.EnterableManagerScript.GameOver();
			}
			else
			{
				Accessor.AlchemistCircleScript.GameOver();
			}
			bossScript.GameOver();
		}
	}

	public override IEnumerator Revive()
	{
		// Held in PrePhase during the revive sequence and set to CrawlerPhase1 at the end, so play
		// always resumes in phase one.
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.PrePhase;
		isBossDied = false;
		isCharacterDied = false;
		StartCoroutine(bossScript.Growl());
		Accessor.SoundManagerScript.ResetEggSounds();
		Accessor.SoundManagerScript.Play_RainSound(true);
		// The character is re-created at x 0 with no facing direction.
		Accessor.CharacterScript.PreInitNewGame(true, 0.0f, DirectionEnum.None);
		yield return StartCoroutine(Accessor.CharacterScript.InitNewGame(true));
		
		yield return StartCoroutine(Accessor.CompanionManagerScript.InitNewGame());
		yield return StartCoroutine(Accessor.EnterableManagerScript.PopAllEggs());
		_characterCrawlerBossScript.InitBossStage();

		yield return StartCoroutine(bossScript.Revive());
		// A fixed 2-second pause separates the boss's revive animation from the resumed fight.
		yield return new WaitForSeconds(2.0f);
		bossScript.StartBossStage();
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.CrawlerPhase1;
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
	}

// Update functions

	public override void UpdateBossStage()
	{
		// Per-frame order: gesture drawing, then the character, then gesture comparison, then the
		// player.
		Accessor.DrawGestureScript.UpdateFrame();
		_characterCrawlerBossScript.UpdateFrame();
		Accessor.GestureComparer.UpdateFrame();
		Accessor.PlayerScript.UpdateFrame();
	}

// Finish Methods

	public override void FinishBossStage()
	{
		StopAllCoroutines();

		Accessor.EnterableManagerScript.FinishGameScene();
		// bossScript and the cast character script are null-checked here, so finishing does not
		// throw when they were never assigned.
		if (bossScript != null)
		{
			bossScript.FinishGameScene();
		}

		Accessor.AlchemistCircleScript.FinishGameScene();
		Accessor.SoundManagerScript.Stop_RainSound(true);

		if (_characterCrawlerBossScript != null)
		{
			_characterCrawlerBossScript.FinishBossStage();
		}
	}


	public override void SetFirstPhase ()
	{
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.CrawlerPhase1;	
	}
}

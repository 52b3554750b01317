/*
 * Cave-map boss stage built around a falling rock and jumping rocks. SetFirstPhase starts phase
 * one. JumpingRocksEnded sends the character to the other side and switches to phase two.
 * CharacterExplodedAllRockPieces brings the character back after 0.8 s. Revive places the
 * character according to the current phase and then restarts at phase one, keeping
 * maskedBossScript.revived true until two seconds after play resumes. Finishing stops coroutines,
 * clears the rock and the boss, and pops all eggs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MaskedBossStageManager : BossStageManagerBase 
{

// Components
	public MaskedBossScript maskedBossScript;
	public CharacterMaskedBossScript characterMaskedBossScript;
	private FallingRockScript _fallingRock;

// Init methods
	
	public override void Awake()
	{
		bossStageType = MapEnum.Cave;
	}
	
	public override void Start()
	{
		base.Start();
		maskedBossScript = (MaskedBossScript)bossScript;
		// Requires a child object named FallingRock carrying a FallingRockScript.
		_fallingRock = transform.FindChild("FallingRock").GetComponent<FallingRockScript>();
		characterMaskedBossScript = (CharacterMaskedBossScript)characterBossScript;
	}

	public override void InitNewGame()
	{
		base.InitNewGame();
		_fallingRock.Deactivate();
	}

// Update functions

	public override void UpdateBossStage()
	{
		Accessor.DrawGestureScript.UpdateFrame();
		characterMaskedBossScript.UpdateFrame();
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
		// Nothing is awaited: the stage finishes and moves on at once.
		isBossDied = true;
		FinishBossStage();
		Accessor.StageManagerScript.ProceedToNextStage();
		yield return null;
	}
	
// Game Over methods

	public override void GameOver(bool isGameOver, bool isReviveDeclined)
	{
		characterBossScript.GameOver(isGameOver, isReviveDeclined);
		Accessor.CompanionManagerScript.GameOver();
		
		if (!isReviveDeclined)
		{
			// Phase one clears the eggs; any other phase resets the falling rock instead.
			if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase1)
			{
				Accessor.EnterableManagerScript.GameOver();
			}
			else
			{
				_fallingRock.GameOver();
			}

			bossScript.GameOver();
		}
	}

	public override IEnumerator Revive()
	{
		maskedBossScript.revived = true;
		isBossDied = false;
		isCharacterDied = false;
		StartCoroutine(bossScript.Growl());
		Accessor.SoundManagerScript.ResetEggSounds();

		DirectionEnum charReviveDirection;
		Vector3 revivePos;
		// Phase one keeps the current facing (Right stays Right, anything else becomes Left);
		// phase two reverses it (Right becomes Left, anything else becomes Right).
		if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase1)
		{
			if (Accessor.CharacterGenericScript._currDirection == DirectionEnum.Right)
			{
				charReviveDirection = DirectionEnum.Right;
			}
			else
			{
				charReviveDirection = DirectionEnum.Left;
			}

			revivePos = characterMaskedBossScript.GetRevivePosition(BossStagePhaseEnum.MaskedPhase1);
		}
		else
		{
			if (Accessor.CharacterGenericScript._currDirection == DirectionEnum.Right)
			{
				charReviveDirection = DirectionEnum.Left;
			}
			else
			{
				charReviveDirection = DirectionEnum.Right;
			}

			revivePos = characterMaskedBossScript.GetRevivePosition(BossStagePhaseEnum.MaskedPhase2);
		}

		// Only the x coordinate of the revive position is passed on.
		Accessor.CharacterScript.PreInitNewGame(true, revivePos.x, charReviveDirection);
		yield return StartCoroutine(Accessor.CharacterScript.InitNewGame(true));
		
		yield return StartCoroutine(Accessor.CompanionManagerScript.InitNewGame());
		yield return StartCoroutine(Accessor.EnterableManagerScript.PopAllEggs());
		characterMaskedBossScript.InitBossStage();

		yield return StartCoroutine(bossScript.Revive());
		yield return new WaitForSeconds(2.0f);
		bossScript.StartBossStage();
		// SetFirstPhase sets MaskedPhase1, so a revive in phase two still restarts the fight in
		// phase one.
		SetFirstPhase();
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
		// revived stays true for 2 more seconds after play resumes.
		yield return new WaitForSeconds(2.0f);
		maskedBossScript.revived = false;
	}

	public override void PreFinishBossStage()
	{
		characterMaskedBossScript.PreFinishBossStage();
	}

// Finish Methods

	public override void FinishBossStage()
	{
		StopAllCoroutines();

		_fallingRock.FinishGameScene();
		maskedBossScript.FinishGameScene();

		characterMaskedBossScript.FinishBossStage();
		// The egg popping is started after StopAllCoroutines, so it is not cancelled by that call.
		StartCoroutine(Accessor.EnterableManagerScript.PopAllEggs());
	}

	public override void SetFirstPhase ()
	{
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.MaskedPhase1;	
	}
	public override void ContinueBossStage ()
	{
		StartCoroutine(ContinueBossStageProgress());
	}
	
	private IEnumerator ContinueBossStageProgress ()
	{
		Accessor.SoundManagerScript.ResetEggSounds();
		yield return StartCoroutine(maskedBossScript.ContinueBossStage());
	}

	public void RockFall()
	{
		StartCoroutine(RockFallProgress());
	}
	private IEnumerator RockFallProgress()
	{
		yield return StartCoroutine(_fallingRock.FallDown());
	}

	public void JumpingRocksStarted()
	{
		characterMaskedBossScript.WaitForEnteringAllJumpingRocks();
	}
	public void JumpingRocksEnded()
	{
		StartCoroutine(characterMaskedBossScript.JumpOtherSide());
		// The phase changes as soon as the jump starts, not when it ends.
		Accessor.BossStageMainManagerScript.curBossStagePhase = BossStagePhaseEnum.MaskedPhase2;
	}

	public void CharacterExplodedAllRockPieces()
	{
		StartCoroutine(CharacterExplodedAllRockPiecesProgress());
	}

	private IEnumerator CharacterExplodedAllRockPiecesProgress()
	{
		// 0.8 s pass before the character jumps back to its previous position.
		yield return new WaitForSeconds(0.8f);
		StartCoroutine(characterMaskedBossScript.JumpPreviousPos());
	}

	public FallingRockScript GetFallingRockScript()
	{
		return _fallingRock;
	}
	



}

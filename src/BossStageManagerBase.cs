/*
 * Abstract base for a per-map boss stage. Each subclass sets bossStageType in Awake. Base Start
 * then looks up the matching boss and character boss scripts through the main manager and hides
 * the boss. InitBossStage is the default entry sequence: it resets the death flags, waits for the
 * camera, prepares the character, shows the boss, and waits for its walk before starting the fight
 * and the first phase. Subclasses supply the per-frame update, death, game-over, revive and finish
 * behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BossStageManagerBase : MonoBehaviour
{
	public MapEnum bossStageType;
	public BossScript bossScript;
	public CharacterBossBaseScript characterBossScript;
	
	/// <summary>
	/// Both flags are cleared at each stage start and revive; the subclasses' death coroutines set
	/// isBossDied.
	/// </summary>
	public bool isBossDied = false;
	public bool isCharacterDied = false;

	// Update functions
	public abstract void UpdateBossStage();
	public abstract void BossDied();
	protected abstract IEnumerator BossDiedProgress();
	public abstract void GameOver(bool isGameOver, bool isReviveDeclined);
	public abstract IEnumerator Revive();
	public abstract void FinishBossStage();
	public abstract void SetFirstPhase();
	public abstract void ContinueBossStage();

// Init Methods

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		// Relies on bossStageType already being set in the subclass Awake, which Unity runs before
		// any Start.
		characterBossScript = Accessor.BossStageMainManagerScript.GetCharacterBossScript(bossStageType);
		bossScript = Accessor.BossStageMainManagerScript.GetBossScript(bossStageType);
		DeactivateBoss();
	}

	public void DeactivateBoss()
	{
		bossScript.Deactivate();
	}

	public virtual void InitNewGame()
	{
		characterBossScript.InitNewGame();
		// Stops coroutines started on this component, including those launched from InitBossStage.
		StopAllCoroutines();
		DeactivateBoss();
	}

	public virtual IEnumerator InitBossStage()
	{
		isBossDied = false;
		isCharacterDied = false;
		yield return StartCoroutine(Accessor.SmoothFollowScript.InitBossStage());
		characterBossScript.InitBossStage();
		bossScript.Activate();
		// The growl runs in parallel, while the walk below is awaited.
		StartCoroutine(bossScript.Growl());
		Accessor.SoundManagerScript.ResetEggSounds();
		Accessor.SoundManagerScript.Play_MM_Boss_Crawler(true);
		// The fight and the first phase begin only after the walk completes.
		yield return StartCoroutine(bossScript.Walk());
		bossScript.StartBossStage();
		SetFirstPhase();
	}

	public virtual void PreFinishBossStage(){}


}

/*
 * Holds one boss-stage manager per map and forwards stage lifecycle and per-frame calls to the
 * manager that matches the current map. Awake collects the stage managers from child objects and
 * the character boss scripts from the character object. It then sets each "current" field to the
 * first entry of its list. bossScriptList is not filled here, so it must already hold entries
 * before Awake, or index 0 throws. StartBossStage picks the manager, boss and character script for
 * Accessor.MapManagerScript.curMap, sets the pre-phase, updates the UI and camera, and then starts
 * that manager's InitBossStage coroutine. The remaining public methods delegate to
 * curBossStageManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BossStageMainManager : MonoBehaviour
{

// Variables
	
	public int bossStageToMaxDifficulty;
	public List<BossStageManagerBase> bossStageManagerList;
	public List<CharacterBossBaseScript> characterBossScriptList;
	public List<BossScript> bossScriptList;

	public BossStageManagerBase curBossStageManager;
	public CharacterBossBaseScript curCharacterBossScript;
	public BossScript curBoss;

	public Transform CameraTargetTransform;

	public BossStagePhaseEnum curBossStagePhase;
	
	public int bossStageCount;

// Init Methods

	private void Awake()
	{
		// GetComponentsInChildren returns components in hierarchy order, and index 0 becomes the
		// default manager below, so an empty result makes Awake throw.
		bossStageManagerList = GetComponentsInChildren<BossStageManagerBase>().ToList<BossStageManagerBase>();
		characterBossScriptList = Accessor.Character.GetComponents<CharacterBossBaseScript>().ToList();
		curBossStageManager = bossStageManagerList[0];
		curBoss = bossScriptList[0];
		curCharacterBossScript = characterBossScriptList[0];
	}

	public void InitNewGame()
	{
		// Each manager's base InitNewGame resets its character boss script, stops its own
		// coroutines and hides its boss.
		bossStageCount = 0;

		foreach (BossStageManagerBase bossStageManager in bossStageManagerList)
		{
			bossStageManager.InitNewGame();
		}
	}

	public void StartBossStage()
	{
		// The count is raised before any setup, so the first boss stage of a game counts as 1.
		bossStageCount++;
		
		Accessor.EnterableManagerScript.InitEnterableManager();
	    // Selection must come before the boss name is read below, because that name comes from
	    // curBossStageManager.bossScript.
	    SelectProperBossStage();
		curBossStagePhase = BossStagePhaseEnum.PrePhase;
		Accessor.BonusManagerScript.FinishStage();
	    Accessor.PlayerScript.StopPlayerLifeTime();

	    StartCoroutine(Accessor.UIManagerScript.gameUIScript.LoadBossStageUI());

	    var bossName = curBossStageManager.bossScript.BossName.ToUpper().GetTextWithProperLanguage();
	    var bossText = "BOSS_TEXT".GetTextWithProperLanguage();
	    // The localized template carries a "{boss name}" placeholder; the whole message is
	    // lowercased after the substitution and shown for 4 seconds.
	    bossText = bossText.Replace("{boss name}", bossName);
	    bossText = bossText.ToLower();
		Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.ShowScreenMessage(bossText, 4.0f);
	    Accessor.PlayerScript.StopPlayerLifeTime();	

		Accessor.SmoothFollowScript.ChangeTargetTransform(CameraTargetTransform);

		// This coroutine is owned by this object, so the stage manager's own StopAllCoroutines
		// does not stop this outer routine.
		StartCoroutine(curBossStageManager.InitBossStage());
	}

	public void PreFinishBossStage()
	{
		curBossStageManager.PreFinishBossStage();
	}

	public void FinishBossStage()
	{
		curBossStageManager.FinishBossStage();
	}

// Update functions

	public void UpdateBossStage()
	{
		curBossStageManager.UpdateBossStage();
	}

	public void GameOver(bool isGameOver, bool isReviveDeclined)
	{
		curBossStageManager.GameOver(isGameOver, isReviveDeclined);
	}
	
	public IEnumerator Revive()
	{
		// Waits until the current manager's revive sequence has finished.
		yield return StartCoroutine(curBossStageManager.Revive());
	}

	private void SelectProperBossStage()
	{
		// All three lookups use First, which throws InvalidOperationException when no entry in a
		// list matches the map.
		curBossStageManager = GetBossStageManagerBaseScript(Accessor.MapManagerScript.curMap);
		curBoss = GetBossScript(Accessor.MapManagerScript.curMap);
		curCharacterBossScript = GetCharacterBossScript(Accessor.MapManagerScript.curMap);
		// Unlocks by the manager's own bossScript, which the manager assigned in its Start, rather
		// than by curBoss.
		Accessor.CharacterUnlockScript.UnlockNewBoss(curBossStageManager.bossScript.enemyName);
	}

	public CharacterBossBaseScript GetCharacterBossScript(MapEnum mapEnum)
	{
		return characterBossScriptList.First(val => val.characterBossType == mapEnum);	
	}

	public BossStageManagerBase GetBossStageManagerBaseScript(MapEnum mapEnum)
	{
		return bossStageManagerList.First(val => val.bossStageType == mapEnum);	
	}

	public BossScript GetBossScript(MapEnum mapEnum)
	{
		return bossScriptList.First(val => val.bossType == mapEnum);
	}

}

/*
 * Drives the in-game bonus bubbles. Awake builds a fixed pool of hidden bubbles, and a timer
 * coroutine periodically rolls whether some bonus type becomes the pending candidate.
 * CheckBubbleSpawn turns that candidate into a visible bubble at a given position. Collecting or
 * missing a bubble returns it to the pool. Collecting also starts that bonus's mode, lowers the
 * owned-bonus count and keeps the bonus in activeBonusList until FinishBonusMode removes it.
 * InitNewGame relies on bonusList, which is built in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using System;

public class BonusAndSpriteID
{
	public Bonus bonus;
	public int spriteID;

	public BonusAndSpriteID(Bonus bonus, BonusTypeEnum bonusType, int spriteID)
	{
		this.bonus = bonus;
		this.spriteID = spriteID;
	}
}

public class BonusManagerScript : MonoBehaviour {
	public GameObject bubblePrefab;
	public int MaxBonusLevel;
	/// <summary>
	/// Size of the bubble pool. Every bubble comes from this pool, so this caps how many can be on
	/// screen at once.
	/// </summary>
	public int maxBonusBubbleInGame;
	
	/// <summary>
	/// Percent chance, compared with a roll from Utilities.NextFloat(0, 100), that a timer tick
	/// picks a candidate.
	/// </summary>
	public float bonusPossibility;
	public float bonusTimeInterval;

	/// <summary>
	/// Bonus types with a bubble on screen. SelectBonus rejects these so the same type is never
	/// offered twice at once.
	/// </summary>
	public List<BonusTypeEnum> bonusesInGame;
	//Used for disable pulsemiss bonus coming again in same game.
	public List<BonusAndSpriteID> activeBonusList;

	/// <summary>
	/// Type picked by the timer and waiting for CheckBubbleSpawn to give it a position. None means
	/// nothing is pending.
	/// </summary>
	public BonusTypeEnum candidateBonus = BonusTypeEnum.None;

	public List<Bonus> bonusList;
	/// <summary>
	/// Hidden bubbles. Index 0 is always the next one reused.
	/// </summary>
	List<BonusBubbleScript> deactiveBonusBubbleScript;
	public List<BonusBubbleScript> ActiveBonusBubbleScript;
	private List<BonusAndSpriteID> bonusAndSpriteIdList;

	private BonusAndSpriteID curBonusAndSpriteId;

	private int _bonusAmount;

	void Awake()
	{
		deactiveBonusBubbleScript = new List<BonusBubbleScript>();
		ActiveBonusBubbleScript = new List<BonusBubbleScript>();

		bonusAndSpriteIdList = new List<BonusAndSpriteID>();

		bonusesInGame = new List<BonusTypeEnum>();
		activeBonusList = new List<BonusAndSpriteID>();
		
		for(int i=0; i<maxBonusBubbleInGame; i++)
		{
			GameObject tempObject = Instantiate(bubblePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			deactiveBonusBubbleScript.Add(tempObject.GetComponent<BonusBubbleScript>());
			tempObject.transform.parent = transform;
			tempObject.SetActive(false);
		}
	}

	void Start ()
	{
		InitializeBonusList();
	}

	public void InitNewGame()
	{
		candidateBonus = BonusTypeEnum.None;
		InitPlayerBonuses();

		// Stopping by name before starting keeps a single timer running. StopCoroutine with a
		// string only stops coroutines started with a string, which is why names are used
		// throughout.
		StopCoroutine("WaitBonusInterval");
		StartCoroutine("WaitBonusInterval");
	}

	public void UpdateFrame()
	{
		return;
	}

	private void InitializeBonusList()
	{
		bonusList = GetComponents<Bonus>().ToList();

		foreach(var bonus in bonusList)
		{
			// The first pooled bubble is used only to look up sprite IDs. Awake has already filled
			// the pool, but it must hold at least one bubble.
			bonusAndSpriteIdList.Add(new BonusAndSpriteID(bonus, bonus.bonusType, deactiveBonusBubbleScript[0].GetBonusSpriteID(bonus.bonusType)));
		}

		Accessor.UserScript.LoadOwnedBonuses();
	}

	private void InitPlayerBonuses()
	{
		Accessor.UserScript.LoadOwnedBonuses();

		// Cached so UpdatePlayerPrefs can decrement it and write it back. CheckBonusSpawn offers
		// nothing once it reaches zero.
		_bonusAmount = Accessor.UserScript.OwnedBonusCount;
		
		foreach(var bonus in bonusList)
		{
			// Indexer lookup, so every bonus type on this object needs an entry in BonusLevelDict.
			bonus.BonusLevel = Accessor.UserScript.BonusLevelDict[bonus.bonusType];
			bonus.SetPropertiesAcctoLvl();
		}
	}

	IEnumerator WaitBonusInterval()
	{
		yield return new WaitForSeconds(bonusTimeInterval);
		// Spawns only during normal stage gameplay. In any other state the timer restarts and
		// checks again after another interval.
		if(Accessor.StageManagerScript.curStageType == StageTypeEnum.stage && Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
		{
			CheckBonusSpawn();
		}
		else
		{
			StopCoroutine("WaitBonusInterval");
			StartCoroutine("WaitBonusInterval");
		}
	}

	private void CheckBonusSpawn()
	{
		float rand = Utilities.NextFloat(0, 100);
		// Example: with bonusPossibility 30, a roll of 12.5 passes and 47 fails. Zero owned
		// bonuses always fails.
		if(_bonusAmount > 0 &&(rand <= bonusPossibility))
		{
			BonusTypeEnum selectedBonusType = SelectBonus();
			// On success the timer is not restarted here. It restarts when ActivateBonusBubble
			// consumes the candidate.
			if(selectedBonusType != BonusTypeEnum.None)
				candidateBonus = selectedBonusType;
			else
			{
				candidateBonus = BonusTypeEnum.None;
				StopCoroutine("WaitBonusInterval");
				StartCoroutine("WaitBonusInterval");
			}
		}
		else
		{
			//not possible this time.
			StartCoroutine("WaitBonusInterval");
		}
	}

	public void CheckBubbleSpawn(Vector3 parentPos)
	{
		// Does nothing while no candidate is pending or the pool is empty, so a candidate can wait
		// through several calls.
		if(candidateBonus != BonusTypeEnum.None && deactiveBonusBubbleScript.Count > 0)
		{
			ActivateBonusBubble(parentPos, false, Vector3.zero, Vector3.zero);
		}
	}

	/// <summary>
	/// Skips the timer and the pool-size check and forces a bubble of the given type at once.
	/// </summary>
	public void SpawnNewBonus(BonusTypeEnum bonusType, Vector3 explodePos, bool isTutorialBonus, Vector3 prevPos, Vector3 prevForce)
	{
		candidateBonus = bonusType;
		ActivateBonusBubble(explodePos, isTutorialBonus, prevPos, prevForce);
	}

	private void ActivateBonusBubble(Vector3 parentPos, bool isTutorialBonus, Vector3 prevPos, Vector3 prevForce)
	{
		BonusBubbleScript bubbleScript = deactiveBonusBubbleScript[0];
		
		Accessor.CollectableCollector.AddNewCollectableInGame(bubbleScript.GetInterface());

		// First throws unless candidateBonus matches a Bonus component in bonusList.
		bubbleScript.Activate(parentPos, bubbleScript.GetBonusSpriteID(candidateBonus), 
		                               bonusAndSpriteIdList.First(val => val.bonus.bonusType == candidateBonus).bonus,
		                               isTutorialBonus, prevPos, prevForce);
		bonusesInGame.Add(candidateBonus);
		// Clearing the candidate stops the next CheckBubbleSpawn from spawning it again.
		candidateBonus = BonusTypeEnum.None;

		deactiveBonusBubbleScript.Remove(bubbleScript);
		ActiveBonusBubbleScript.Add(bubbleScript);
		
		StopCoroutine("WaitBonusInterval");
		StartCoroutine("WaitBonusInterval");
	}
	
	public void DeactivateBonusBubble(Bonus bonus, ScoreActionEnum scoreAction)
	{
		switch(scoreAction)
		{
		case ScoreActionEnum.CollectedBonus:
			StartBonusMode(bonus);
			UpdatePlayerPrefs(bonus.bonusType);
			break;
			
		case ScoreActionEnum.MissedBonus:
			break;
		}

		bonusesInGame.Remove(bonus.bonusType);

		// If no active bubble holds this bonus, the failure is logged and the pool bookkeeping is
		// skipped. The mode and pref updates above have already run by then.
		try
		{
			BonusBubbleScript bonusBubbleScript = ActiveBonusBubbleScript.First(val => val.bonus == bonus);
			deactiveBonusBubbleScript.Add(bonusBubbleScript);
			ActiveBonusBubbleScript.Remove(bonusBubbleScript);
			Accessor.CollectableCollector.RemoveCollectableFromGame(bonusBubbleScript.GetInterface());
			bonusBubbleScript.Deactivate();
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	private BonusTypeEnum SelectBonus()
	{
		BonusTypeEnum bonusType = BonusTypeEnum.None;
		int bonusNum = Utilities.NextInt(0, bonusAndSpriteIdList.Count);//고르는 폭탄 갯수보다 하나 적은 갯수.
		bonusType = bonusAndSpriteIdList.ElementAt(bonusNum).bonus.bonusType;
		
		//Only one bonus is available per game.
		if(bonusesInGame.Contains(bonusType) ||
		   activeBonusList.Any(val => val.bonus.bonusType == bonusType))
		{
			// A blocked type is rejected rather than redrawn, so this tick yields None and the
			// caller restarts the timer.
			bonusType = BonusTypeEnum.None;
		}
		
		return bonusType;
	}

	private void StartBonusMode(Bonus bonus)
	{
		Accessor.PlayerScript.CollectedBonus();
		SendMessageToObjectiveManager(bonus.bonusType, ObjectiveCategoryEnum.Use_X_Bonuses);
		// SelectBonus checks this list, so the type is not offered again while its mode runs.
		activeBonusList.Add(bonusAndSpriteIdList.First(val => val.bonus.bonusType == bonus.bonusType));

		bonus.StartBonusMode();
	}
	
	public void FinishBonusMode(Bonus bonus)
	{
		// Throws if the bonus was never started through StartBonusMode.
		BonusAndSpriteID bonusAndSpriteId = activeBonusList.First(val => val.bonus.bonusType == bonus.bonusType);
		activeBonusList.Remove(bonusAndSpriteId);
	}

	public void FinishAllBonusses()
	{
		foreach(var bonusAndSpriteId in activeBonusList.ToList())
		{
			bonusAndSpriteId.bonus.FinishBonusModeInstantly();
		}
	}

	public void FinishStage()
	{
		ExplodeActiveBonus();
		
		DeactivateBonuses();
	}

	public void DeactivateAll()
	{
		foreach(var bonus in ActiveBonusBubbleScript.ToList())
		{
			DeactivateBonusBubble(bonus.bonus, ScoreActionEnum.MissedBonus);
		}
	}

	private void DeactivateBonuses()
	{
		foreach(var activeBonusAndSpriteId in activeBonusList.ToList())
		{
			activeBonusAndSpriteId.bonus.GameOver();
		}
	}

	public void ExplodeActiveBonus()
	{
		foreach(var bonusBubble in ActiveBonusBubbleScript.ToList())
		{
			bonusBubble.Missed();
		}
	}

	private void UpdatePlayerPrefs(BonusTypeEnum bonusType)
	{
		// Example: owning 3, a collection stores 2 in the Bonus player pref.
		_bonusAmount--;
		Accessor.UserScript.SetSpecificPlayerPref(PlayerPrefType.Bonus, _bonusAmount);   
	}
	
	public void GameOver()
	{
		DeactivateBonuses();
	}

	//PushMessage
	private void SendMessageToObjectiveManager(object obj, ObjectiveCategoryEnum category)
	{
		Accessor.ObjectiveManagerScript.CheckObjectives(category, obj);
	}
}

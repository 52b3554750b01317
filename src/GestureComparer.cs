/*
 * Matches gestures drawn on screen against a set of stored templates and passes a good match to
 * whatever the player can act on at that moment. AddGestureToList fills a template list for each
 * enemy family, and SetCurMapGestures rebuilds the active set for one map from them. UpdateFrame
 * picks a target kind from the stage, kill mode, boss phase and tutorial state. When comparing is
 * enabled through SetCanCompareGestures, it scores each queued on-screen gesture with the
 * protractor recognizer. onScreenGestureList is cleared on every UpdateFrame, compared or not, so
 * gestures must be queued before that call.
 */
using System.Collections.Generic;

using System.Xml.Serialization;
using System;

using System.Linq;
using UnityEngine;


public class GestureComparer : MonoBehaviour 
{
	/// <summary>
	/// Holds the loader's own list object, not a copy, so later additions to it are seen by
	/// AddGestureToList and SetCurMapGestures.
	/// </summary>
	private	List<Gesture>		allGestures;
	/// <summary>
	/// Rebuilt by SetCurMapGestures; contains the type-none templates followed by the selected
	/// map's list.
	/// </summary>
	private	List<Gesture>		_curMapGestures;
	
	private	List<Gesture>		_forestMapGestures;
	private	List<Gesture>		_caveMapGesture;
	private	List<Gesture>		_mountainMapGesture;
	private	List<Gesture>		_tutorialGestures;
	/// <summary>
	/// Starts false, so no gesture is compared until SetCanCompareGestures(true) is called.
	/// </summary>
	private	bool				_canCompare;

	public	List<Gesture>		onScreenGestureList;
	/// <summary>
	/// A match needs a score strictly greater than this; a score of exactly 1.8 fails every target
	/// check.
	/// </summary>
	public	float				protractorTreshold = 1.8f;


    private void Awake()
    {
		onScreenGestureList			= new List<Gesture>();
        // Read in Awake, so the loader must have created its list by now.
        allGestures					= Accessor.LoadGesturesScript.allGestureList;
		
		_curMapGestures				= new List<Gesture>();
		
		_forestMapGestures			= new List<Gesture>();
		_caveMapGesture				= new List<Gesture>();
		_mountainMapGesture			= new List<Gesture>();
		_tutorialGestures			= new List<Gesture>();
    }
	
	private void Start()
	{
		// Tutorial templates are gathered only once, here; any added to the loader's list after
		// Start are not picked up.
		_tutorialGestures.AddRange(allGestures.FindAll(val => val.type == GestureTypeEnum.tutorial));
	}
	
	/// <summary>
	/// Copies every template of the given type into the family's list: Crawler feeds Forest, Masked
	/// feeds Cave and Winged feeds Mountain. If the list already holds any template of that type,
	/// nothing is added, so calling twice with the same type adds its templates only once. Other
	/// families are ignored.
	/// </summary>
	public void AddGestureToList(GestureTypeEnum type, EnemyFamilyEnum enemyFamily)
	{
		List<Gesture> list = allGestures.Where(val => val.type == type).ToList();
		
		switch(enemyFamily)
		{
			case EnemyFamilyEnum.Crawler:
				if(!_forestMapGestures.Any(val => val.type == type))
				{
					_forestMapGestures.AddRange(list);
				}
				break;
			case EnemyFamilyEnum.Masked:
				if(!_caveMapGesture.Any(val => val.type == type))
				{
					_caveMapGesture.AddRange(list);
				}
				break;
			case EnemyFamilyEnum.Winged:
				if(!_mountainMapGesture.Any(val => val.type == type))
				{
					_mountainMapGesture.AddRange(list);
				}
				break;
		}
	
	}
	
	
	/// <summary>
	/// Later changes to a map list are not reflected until this is called again. A map with no case
	/// here gets only the type-none templates.
	/// </summary>
	public void SetCurMapGestures(MapEnum mapType)
	{
		_curMapGestures.Clear();
		
		_curMapGestures.AddRange(allGestures.Where(val => val.type == GestureTypeEnum.none));
		
		
		switch(mapType)
		{
			case MapEnum.Forest:
				_curMapGestures.AddRange(_forestMapGestures);
				break;
			case MapEnum.Cave:
				_curMapGestures.AddRange(_caveMapGesture);
				break;
			case MapEnum.Mountain:
				_curMapGestures.AddRange(_mountainMapGesture);
				break;
			
		}
	}
	
	/// <summary>
	/// Chooses which target a match should hit, or None to skip matching, and runs the comparison
	/// only when it is enabled.
	/// </summary>
	public void UpdateFrame()
	{
		GestureElementEnum		gestureElementEnum	= GestureElementEnum.None;
		

		if(Accessor.StageManagerScript.curStageType == StageTypeEnum.StagesToBossStage &&
			Accessor.GameStateScript.killMode == KillingModeEnum.ManualKill)
		{
			gestureElementEnum							= GestureElementEnum.Enemy;
		}
		else if(Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.CrawlerPhase1 ||
				Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase1)
			{
				gestureElementEnum						= GestureElementEnum.Enterable;
			}
			else if(Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.CrawlerPhase2  ||
				Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.WingedPhase2)
			{
				gestureElementEnum						= GestureElementEnum.CircleElement;
			}
			else if(Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase2)
			{
				gestureElementEnum						= GestureElementEnum.FallingRock;
			}
			else if(Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.WingedPhase1)
			{
				gestureElementEnum						= GestureElementEnum.Crystal;
			}
			
		}
		
		// Checked after the stage checks, so during the mission part of the tutorial it overrides
		// any target chosen above.
		if(Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial && 
			Accessor.TutorialManagerScript.isBonusTutorialPassed &&
			!Accessor.TutorialManagerScript.isFullTutorialCompleted &&
			Accessor.TutorialManagerScript.CanDrawMissionGesture())
		{
			gestureElementEnum						= GestureElementEnum.Tutorial;
		}
		
		if(_canCompare)
		{
			CompareCanditateWithGestures(gestureElementEnum);
		}
		else
		{
			onScreenGestureList.Clear();
		}
	}
	
	/// <summary>
	/// With no queued gestures or a None target, nothing is scored, but the queue is still cleared.
	/// Each gesture is passed its first two points, so every queued gesture needs at least two.
	/// </summary>
	private void CompareCanditateWithGestures(GestureElementEnum gestureElementEnum)
	{
		if(onScreenGestureList.Count > 0 && gestureElementEnum !=  GestureElementEnum.None)
		{
			foreach(Gesture onScreenGesture in onScreenGestureList)
			{
                List<float> vectorForComparer = Utilities.ProtractorProcess(onScreenGesture);
				
				Result result;
				
				if(Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
				{
					// A new merged list is built for each gesture. Tutorial templates come first,
					// then the current map's.
					List<Gesture>	tutorialAndMapGestures		= new List<Gesture>();
					tutorialAndMapGestures.AddRange(_tutorialGestures);
					tutorialAndMapGestures.AddRange(_curMapGestures);
					
					result			= GestureRecognizer.ProtractorRecognize(vectorForComparer, onScreenGesture.points[0], onScreenGesture.points[1], tutorialAndMapGestures);
				}
				else
				{
					result			= GestureRecognizer.ProtractorRecognize(vectorForComparer, onScreenGesture.points[0], onScreenGesture.points[1], _curMapGestures);
				}
				
				if(gestureElementEnum == GestureElementEnum.Enemy)
				{
					FindEnemyByResult(result, onScreenGesture);
				}
				else if(gestureElementEnum == GestureElementEnum.Enterable)
				{
					FindEggByResult(result, onScreenGesture);	
				}
				else if(gestureElementEnum == GestureElementEnum.CircleElement)
				{
					FindCircleElementByResult(result, onScreenGesture);	
				}
				else if(gestureElementEnum == GestureElementEnum.Tutorial)
				{
					FindTutorialElementByResult(result, onScreenGesture);
				}
				else if(gestureElementEnum == GestureElementEnum.FallingRock)
				{
					FindFallingRockByResult(result, onScreenGesture);
				}
				else if(gestureElementEnum == GestureElementEnum.Crystal)
				{
					FindCrystalByResult(result, onScreenGesture);
				}
			}
		}
		
		onScreenGestureList.Clear();
	}
	
	/// <summary>
	/// The score test does not depend on the enemy. Only the first enemy in enemiesInBounds whose
	/// sign equals the matched type is acted on.
	/// </summary>
	public void FindEnemyByResult(Result result, Gesture gesture)
	{
		foreach(Enemy enemy in Accessor.EnemyCollector.enemiesInBounds)
		{
			if(result.Score > protractorTreshold && result.Type == enemy.enemySign)
			{
				GetIntoFoundEnemy(enemy);
				break;
			}
		}
	}
	
	/// <summary>
	/// Does nothing once the game is over. CharacterLeftEnemy is called only when the enemy
	/// returned by the player differs from the character's current parent enemy.
	/// </summary>
	public void GetIntoFoundEnemy(Enemy enemy)
	{
		if(Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver)
		{
			Enemy foundEnemy = Accessor.PlayerScript.ActionSuccessEnemy(enemy);

			if(foundEnemy != null)
			{
				if(Accessor.CharacterScript._curParentEnemy != foundEnemy)
				{
                    Accessor.EnemyCollector.CharacterLeftEnemy(foundEnemy, KillType.ByPlayer);
				}
			}
		}
	}
	
	/// <summary>
	/// Acts on only the first available enterable whose gesture type equals the match.
	/// </summary>
	private void FindEggByResult(Result result, Gesture onScreenGesture)
	{
		foreach(EnterableObjectScript egg in Accessor.EnterableManagerScript.availableEnterablesToEnter)
		{
			if(result.Score > protractorTreshold && result.Type == egg.gesture.gestureType)
			{
				GetIntoFoundEgg(egg);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same flow as GetIntoFoundEnemy, but compares against the boss character's current parent
	/// enterable.
	/// </summary>
	public void GetIntoFoundEgg(EnterableObjectScript egg)
	{
		if(Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver)
		{
			EnterableObjectScript foundEgg = (EnterableObjectScript)Accessor.PlayerScript.ActionSuccess(egg, true);
			
			if(foundEgg != null)
			{
				if(Accessor.BossStageMainManagerScript.curCharacterBossScript.curParentEnterable != foundEgg)
				{
					Accessor.EnterableManagerScript.CharacterLeftEnterable(foundEgg);
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when no circle gesture is active. A low score and a wrong type both count as a
	/// wrong gesture.
	/// </summary>
	private void FindCircleElementByResult(Result result, Gesture onScreenGesture)
	{
		if(Accessor.AlchemistCircleScript.curActiveGesture != null)
		{
			if(result.Score > protractorTreshold && result.Type == Accessor.AlchemistCircleScript.curActiveGesture.gestureType)
			{
				Accessor.AlchemistCircleScript.GestureDrawn();
			}
			else
			{
				Accessor.AlchemistCircleScript.WrongGestureDrawn();
			}
		}
	}
	
	private void FindFallingRockByResult(Result result, Gesture onScreenGesture)
	{
		// Assumes the Cave manager is a MaskedBossStageManager; the cast throws if it is not.
		MaskedBossStageManager		maskedManager		= (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
		
		List<FallingRockPiece>		availablePieceList	= maskedManager.GetFallingRockScript().availablePiecesToEnter;
		
		// Only the first available piece whose gesture type equals the match is entered.
		foreach(FallingRockPiece rock in availablePieceList)
		{
			if(result.Score > protractorTreshold && result.Type == rock.gesture.gestureType)
			{
				GetIntoFoundRockPiece(rock);
				break;
			}
		}
	}
	
	public void GetIntoFoundRockPiece(FallingRockPiece piece)
	{
		MaskedBossStageManager		maskedManager		= (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
		
		if(Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver)
		{
			// The result is cast back to FallingRockPiece before it is compared with the boss
			// character's current parent enterable.
			FallingRockPiece foundPiece = (FallingRockPiece)Accessor.PlayerScript.ActionSuccess(piece.GetInterface(), false);
			
			if(foundPiece != null)
			{
				if(Accessor.BossStageMainManagerScript.curCharacterBossScript.curParentEnterable != foundPiece)
				{
					maskedManager.GetFallingRockScript().CharacterLeftRockPiece(foundPiece);
				}
			}
		}
	}
	
	private void FindCrystalByResult(Result result, Gesture onScreenGesture)
	{
		// Assumes the Mountain manager is a WingedBossStageManager; the cast throws if it is not.
		WingedBossStageManager		wingedManager		= (WingedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Mountain);
		
		List<CrystalScript>			availableCrystalList	= wingedManager.GetCrystalManagerScript().availableCrystalList;
		
		foreach(CrystalScript crystal in availableCrystalList)
		{
			if(result.Score > protractorTreshold && result.Type == crystal.gesture.gestureType)
			{
				GetIntoFoundCrystal(crystal);
				break;
			}
		}
	}
	
	public void GetIntoFoundCrystal(CrystalScript crystal)
	{
		WingedBossStageManager		wingedManager		= (WingedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Mountain);
		
		if(Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver)
		{
			// Same flow as the rock piece: act, cast the result back, and release it only when it
			// is not the current parent.
			CrystalScript foundCrystal = (CrystalScript)Accessor.PlayerScript.ActionSuccess(crystal.GetInterface(), false);
			
			if(foundCrystal != null)
			{
				if(Accessor.BossStageMainManagerScript.curCharacterBossScript.curParentEnterable != foundCrystal)
				{
					wingedManager.GetCrystalManagerScript().CharacterLeftCrystal(foundCrystal);
				}
			}
		}
	}
	
	private void FindTutorialElementByResult(Result result, Gesture onScreenGesture)
	{
		// Completes the mission only for the tutorial's requested gesture type; a wrong or weak
		// match is ignored.
		if(result.Score > protractorTreshold && result.Type == Accessor.TutorialManagerScript.tutorialGesture)
		{
			Accessor.TutorialManagerScript.MissionTutorialCompleted();
		}
	}
	
	public void SetCanCompareGestures(bool canCompare)
	{
		_canCompare = canCompare;
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The first run's lessons, played in the Tutorial game state before the first wave: drawing a
/// monster's sign to enter it, collecting a star, the bonus lesson (BonusTutorial) and the
/// tutorial mission (drawing the tutorial sign). Each passed lesson is saved in PlayerPrefs, so a
/// later start plays only what is left, and goes straight to play once all are passed. The first
/// fever ever shows its own message.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	private const string DrawingTutorialKey = "DrawingTutorialPassed";
	private const string CollectTutorialKey = "CollectTutorialPassed";
	private const string BonusTutorialKey = "BonusTutorialPassed";
	private const string FullTutorialKey = "TutorialCompleted";
	private const string FeverTutorialKey = "FeverTutorialPassed";

	private enum HintType
	{
		None,
		EnemySign,
		Star,
		MissionSign
	}

	/// <summary>
	/// Seconds the UI fade layer takes to darken or clear for a lesson.
	/// </summary>
	public float fadeTime = 0.5f;

	/// <summary>
	/// The drawing hint prefab (with a ShowDrawingScript), placed at z drawingZ.
	/// </summary>
	public GameObject DrawingTutorialObject;
	public float drawingZ;

	/// <summary>
	/// Seconds a sign hint takes to draw, and seconds a star hint marks the star.
	/// </summary>
	public float signDrawingTime = 1.5f;
	public float collectHintTime = 1f;

	/// <summary>
	/// The height of a drawn sign hint, as a share of the screen height.
	/// </summary>
	public float signDrawingScreenSize = 0.4f;

	/// <summary>
	/// The drawing lesson's monster stops this far (x) from the hero.
	/// </summary>
	public float enemyDistanceFromCharacter = 6f;

	/// <summary>
	/// Tutorial stars to collect to pass the star lesson.
	/// </summary>
	public int starsToCollect = 1;

	/// <summary>
	/// Seconds the fever and the closing messages stay.
	/// </summary>
	public float messageTime = 3f;

	/// <summary>
	/// The sign the tutorial mission asks for.
	/// </summary>
	public GestureTypeEnum tutorialGesture = GestureTypeEnum.tutorial;

	public bool isTutorialActive;
	public bool isCollectTutorialPassed;
	public bool isBonusTutorialPassed;
	public bool isFullTutorialCompleted;
	public bool isFirstFeverEver;

	private bool _isDrawingTutorialPassed;
	private bool _isCollectTutorialRunning;
	private bool _canDrawMissionGesture;
	private int _tutorialSparkCollected;

	private HintType _hintType;
	private GestureTypeEnum _hintSign;
	private GameObject _drawingObject;

	private BonusTutorial _bonusTutorial;

	private void Awake()
	{
		_bonusTutorial = GetComponentInChildren<BonusTutorial>();
		LoadTutorialState();
	}

	/// <summary>
	/// Called while a new game is set up, before the hero is placed: reads what was passed and,
	/// when lessons are left, puts the game in the Tutorial state.
	/// </summary>
	public void InitTutorialStage()
	{
		StopTutorial();
		LoadTutorialState();
		_tutorialSparkCollected = 0;

		isTutorialActive = !isFullTutorialCompleted;
		if (isTutorialActive)
		{
			Accessor.GameStateScript.CurGameState = GameStateEnum.Tutorial;
		}
	}

	/// <summary>
	/// Called once the new game is set up: plays the lessons left, or begins play at once.
	/// </summary>
	public void StartTutorialStage()
	{
		if (isTutorialActive)
		{
			StartCoroutine("TutorialProgress");
		}
		else
		{
			BeginPlay();
		}
	}

	public void FinishGameScene()
	{
		StopTutorial();
		isTutorialActive = false;
	}

	/// <summary>
	/// A revive during the lessons drops the lesson in progress; once play resumes, the lessons
	/// left start again.
	/// </summary>
	public void Revive()
	{
		if (isTutorialActive)
		{
			StopTutorial();
			Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.ResetMessageCache();
			StartCoroutine(RestartAfterRevive());
		}
	}

	#region LESSONS
	private IEnumerator TutorialProgress()
	{
		Accessor.GameStateScript.CurGameState = GameStateEnum.Tutorial;
		Accessor.PlayerScript.StopPlayerLifeTime();
		// The drawing and bonus lessons spawn the map's monsters.
		Accessor.EnemyManagerScript.SetAvailableEnemiesForCurMap();

		bool isLayerFaded = false;
		if (!_isDrawingTutorialPassed)
		{
			yield return StartCoroutine(DrawingTutorialProgress());
			isLayerFaded = true;
		}
		if (!isCollectTutorialPassed)
		{
			yield return StartCoroutine(CollectStarTutorialProgress(isLayerFaded));
		}
		else if (isLayerFaded)
		{
			yield return StartCoroutine(FadeLessonOut());
		}
		if (!isBonusTutorialPassed)
		{
			yield return StartCoroutine(BonusTutorialProgress());
		}
		if (!isFullTutorialCompleted)
		{
			yield return StartCoroutine(MissionTutorialProgress());
		}

		FinishTutorial();
	}

	/// <summary>
	/// A monster walks in and stops near the hero; its sign is drawn as a hint until the player
	/// draws it and the hero enters the monster. The monster drops the star lesson's stars when the
	/// hero leaves it.
	/// </summary>
	private IEnumerator DrawingTutorialProgress()
	{
		yield return StartCoroutine(Accessor.EnemyManagerScript.SpawnDefinedEnemy(DirectionEnum.Right, true, false, true, Vector3.zero, false));

		Enemy enemy = Accessor.EnemyManagerScript.lastSpawnedEnemy;
		enemy.MoveInFrontOfUIFadeLayer();
		Accessor.EnemyManagerScript.AddToEnemiesInGame(enemy);

		// The sign can be drawn only on a monster in bounds, and may be drawn before it stops.
		int prevSuccessCount = Accessor.PlayerScript.successCount;
		while ((!Accessor.EnemyCollector.enemiesInBounds.Contains(enemy) || enemy.distanceToCharacter > enemyDistanceFromCharacter) && prevSuccessCount == Accessor.PlayerScript.successCount)
		{
			yield return null;
		}

		enemy.StopEnemy();
		Accessor.CharacterGenericScript.MoveLumInFrontOfUIFadeLayer();
		StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.In, fadeTime, FadeLayerReason.Tutorial));
		ShowTutorialMessage(TutorialTextType.DrawingTut);

		ShowHints(HintType.EnemySign, enemy.enemySign);

		while (prevSuccessCount == Accessor.PlayerScript.successCount)
		{
			yield return null;
		}

		StopHints();
		_isDrawingTutorialPassed = true;
		SaveTutorialPref(DrawingTutorialKey);
		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.StopShowingMessage());
	}

	/// <summary>
	/// The stars come from the drawing lesson's monster when the hero leaves it, or from the hero
	/// when that lesson was passed in an earlier run. A missed star comes back
	/// (RestartCollectStarTutorial) until one is collected.
	/// </summary>
	private IEnumerator CollectStarTutorialProgress(bool isLayerFaded)
	{
		_isCollectTutorialRunning = true;

		if (isLayerFaded)
		{
			while (Accessor.CharacterScript.IsInEnemy)
			{
				yield return null;
			}
			// The kill drops its stars over the next frames.
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			Accessor.CharacterGenericScript.MoveLumInFrontOfUIFadeLayer();
			StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.In, fadeTime, FadeLayerReason.Tutorial));
		}

		if (GetTutorialStar() == null)
		{
			Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position, Vector3.zero, Vector3.zero, true, -1);
		}

		ShowTutorialMessage(TutorialTextType.CollectStarTut);
		ShowHints(HintType.Star, GestureTypeEnum.none);

		while (!isCollectTutorialPassed)
		{
			yield return null;
		}

		StopHints();
		_isCollectTutorialRunning = false;
		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.StopShowingMessage());
		yield return StartCoroutine(FadeLessonOut());
	}

	private IEnumerator BonusTutorialProgress()
	{
		_bonusTutorial.StartCoroutine(_bonusTutorial.BonusTutorialProgress());

		while (!_bonusTutorial.IsCompleted())
		{
			yield return null;
		}

		isBonusTutorialPassed = true;
		SaveTutorialPref(BonusTutorialKey);
	}

	/// <summary>
	/// The tutorial sign is drawn as a hint until the player draws it (GestureComparer matches it
	/// while CanDrawMissionGesture holds and calls MissionTutorialCompleted).
	/// </summary>
	private IEnumerator MissionTutorialProgress()
	{
		Accessor.PlayerScript.StopPlayerLifeTime();
		ShowTutorialMessage(TutorialTextType.MissionTut);
		ShowHints(HintType.MissionSign, tutorialGesture);
		_canDrawMissionGesture = true;

		while (!isFullTutorialCompleted)
		{
			yield return null;
		}

		yield return StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.StopShowingMessage());
	}

	private IEnumerator FadeLessonOut()
	{
		Accessor.CharacterGenericScript.MoveLumBack(true);
		yield return StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.Out, fadeTime, FadeLayerReason.Tutorial));
	}

	private void FinishTutorial()
	{
		isTutorialActive = false;
		// The bonus lesson stops the hero's get-out timer; play runs with it.
		Accessor.CharacterScript.StartTimer();
		Accessor.PlayerScript.ResetPlayerLifeTime();
		Accessor.PlayerScript.ResumePlayerLifeTime();
		ShowTutorialMessage(TutorialTextType.TutorialCompleted, messageTime);
		BeginPlay();
	}

	/// <summary>
	/// Play proper: the first wave starts.
	/// </summary>
	private void BeginPlay()
	{
		Accessor.GameStateScript.CurGameState = GameStateEnum.GameDuring;
		Accessor.WaveScript.NewWave(false, StageTypeEnum.SurvivalStage);
	}

	private IEnumerator RestartAfterRevive()
	{
		while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring)
		{
			yield return null;
		}
		StartTutorialStage();
	}
	#endregion

	#region CALLED BY THE LESSONS' OBJECTS
	/// <summary>
	/// A tutorial star was collected.
	/// </summary>
	public void IncreaseTutorialSparkCollected()
	{
		_tutorialSparkCollected++;
		if (!isCollectTutorialPassed && _tutorialSparkCollected >= starsToCollect)
		{
			isCollectTutorialPassed = true;
			SaveTutorialPref(CollectTutorialKey);
		}
	}

	/// <summary>
	/// A missed tutorial star (or life star) was thrown again from prevPos's path: the hint moves
	/// to the new one.
	/// </summary>
	public void RestartCollectStarTutorial(bool isNewCollectable, Vector3 prevPos)
	{
		if (_isCollectTutorialRunning && isNewCollectable)
		{
			ShowHints(HintType.Star, GestureTypeEnum.none);
		}
	}

	/// <summary>
	/// A missed bonus-lesson bubble was thrown again: the bonus lesson shows the new one.
	/// </summary>
	public void RestartBonusTutorial(bool isNewCollectable, Vector3 prevPos)
	{
		_bonusTutorial.RestartCollectBonusTutorial(isNewCollectable, prevPos);
	}

	/// <summary>
	/// True while the tutorial mission waits for its sign.
	/// </summary>
	public bool CanDrawMissionGesture()
	{
		return _canDrawMissionGesture;
	}

	public void MissionTutorialCompleted()
	{
		if (!_canDrawMissionGesture)
		{
			return;
		}

		_canDrawMissionGesture = false;
		StopHints();
		isFullTutorialCompleted = true;
		SaveTutorialPref(FullTutorialKey);
		Accessor.ObjectiveManagerScript.TutorialObjectiveCompleted();
	}

	/// <summary>
	/// Called when fever starts: the first fever ever shows its message.
	/// </summary>
	public void CheckActivateFeverTutorial()
	{
		if (isFirstFeverEver)
		{
			isFirstFeverEver = false;
			SaveTutorialPref(FeverTutorialKey);
			ShowTutorialMessage(TutorialTextType.FeverTut, messageTime);
		}
	}

	/// <summary>
	/// Shows the type's text ("TUTORIAL_n") at the bottom of the screen until it is stopped.
	/// </summary>
	public void ShowTutorialMessage(TutorialTextType textType)
	{
		ShowTutorialMessage(textType, 0f);
	}
	#endregion

	#region HINTS
	private void ShowTutorialMessage(TutorialTextType textType, float autoStopTime)
	{
		string text = tk2dTextMeshExtentions.GetTextWithProperLanguage("TUTORIAL_" + (int)textType);
		text = text.Replace("&#10;", "\n");
		Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.ShowScreenMessage(text, autoStopTime);
	}

	/// <summary>
	/// Replaces the hint shown by a new one, repeated until StopHints.
	/// </summary>
	private void ShowHints(HintType hintType, GestureTypeEnum sign)
	{
		StopHints();
		_hintType = hintType;
		_hintSign = sign;
		StartCoroutine("HintProgress");
	}

	private void StopHints()
	{
		StopCoroutine("HintProgress");
		_hintType = HintType.None;
		if (_drawingObject != null)
		{
			Destroy(_drawingObject);
			_drawingObject = null;
		}
	}

	private IEnumerator HintProgress()
	{
		while (_hintType != HintType.None)
		{
			List<Vector2> points;
			float time;

			if (_hintType == HintType.Star)
			{
				ICollectable star = GetTutorialStar();
				if (star == null)
				{
					yield return null;
					continue;
				}
				points = new List<Vector2> { star.GetPosition() };
				time = collectHintTime;
			}
			else
			{
				points = GetSignDrawingPoints(_hintSign);
				time = signDrawingTime;
			}

			_drawingObject = Instantiate(DrawingTutorialObject, new Vector3(0, 0, drawingZ), Quaternion.identity) as GameObject;
			_drawingObject.transform.parent = transform;
			_drawingObject.GetComponent<ShowDrawingScript>().Draw(points, time);

			// The drawing destroys its own object when it is done.
			while (_drawingObject != null)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// The newest star on screen; tutorial stars are the only stars during the star lesson.
	/// </summary>
	private ICollectable GetTutorialStar()
	{
		return Accessor.CollectableCollector.allCollectablesInGame.LastOrDefault(val =>
			val.GetGameObject().activeSelf &&
			(val.GetCollectableType() == CollectableTypeEnum.Spark || val.GetCollectableType() == CollectableTypeEnum.LifeSpark));
	}

	/// <summary>
	/// The sign's template, laid out in the middle of the screen signDrawingScreenSize high, in
	/// world points of the game camera.
	/// </summary>
	private List<Vector2> GetSignDrawingPoints(GestureTypeEnum sign)
	{
		List<Vector2> worldPoints = new List<Vector2>();
		Gesture template = Accessor.LoadGesturesScript.allGestureList.FirstOrDefault(val => val.type == sign);
		if (template == null || template.points.Count == 0)
		{
			return worldPoints;
		}

		Vector2 min = template.points[0];
		Vector2 max = template.points[0];
		foreach (Vector2 point in template.points)
		{
			min = new Vector2(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y));
			max = new Vector2(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y));
		}

		Vector2 middle = (min + max) / 2f;
		float templateSize = Mathf.Max(max.x - min.x, max.y - min.y);
		float scale = templateSize > 0f ? Screen.height * signDrawingScreenSize / templateSize : 0f;
		Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Camera camera = Accessor.SceneManagerScript.MainCamera;

		foreach (Vector2 point in template.points)
		{
			Vector2 screenPoint = screenCenter + (point - middle) * scale;
			Vector3 worldPoint = camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			worldPoints.Add(new Vector2(worldPoint.x, worldPoint.y));
		}
		return worldPoints;
	}
	#endregion

	#region STATE
	private void StopTutorial()
	{
		StopAllCoroutines();
		StopHints();
		_isCollectTutorialRunning = false;
		_canDrawMissionGesture = false;
		if (_bonusTutorial != null)
		{
			_bonusTutorial.StopAllCoroutines();
			_bonusTutorial.DeactivateShowCollecting();
		}
	}

	private void LoadTutorialState()
	{
		_isDrawingTutorialPassed = PlayerPrefs.GetInt(DrawingTutorialKey) == 1;
		isCollectTutorialPassed = PlayerPrefs.GetInt(CollectTutorialKey) == 1;
		isBonusTutorialPassed = PlayerPrefs.GetInt(BonusTutorialKey) == 1;
		isFullTutorialCompleted = PlayerPrefs.GetInt(FullTutorialKey) == 1;
		isFirstFeverEver = PlayerPrefs.GetInt(FeverTutorialKey) != 1;
	}

	private void SaveTutorialPref(string key)
	{
		Accessor.PlayerPrefsManagerScript.SetPlayerPref(key, 1);
	}
	#endregion
}

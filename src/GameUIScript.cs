using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game scene's UI: the in-game HUD (score, star counter, life timer, pause button, info text,
/// objective counter), the revive offer, the pause buttons, the boss stage's HUD and the game over
/// screen. Its elements are UIElements run by UIElementManager: the HUD's are under InGameUI, the game
/// over screen's under GameOverUI, and the shared ones (StarCounter, ObjectiveNotification, ButtonHome,
/// LevelAndBest, SSPlane, ...) are added to the current UI by their UIElementEnum.
/// </summary>
public class GameUIScript : MonoBehaviour
{
	#region Roots and parts

	/// <summary>
	/// The parent of the in-game HUD's elements (Score, TimerCarrier, ButtonPause, bonusUI).
	/// </summary>
	public GameObject InGameUI;

	/// <summary>
	/// The parent of the game over screen's own elements (scoreObjectEndgame, Star_Endgame, MissionBadge,
	/// AllTimeBest, ButtonReplay, ButtonShoppe, JellyPromoteGameOver, the GC leaderboard); it stays
	/// active, its elements are shown and hidden.
	/// </summary>
	public GameObject GameOverUI;

	public EndGameLeaderboardUIScript LeaderboardUI;
	public ScreenShotScript screenShotScript;
	public ShowMessageScript showMessageScript;
	public ScreenBottomMessageScript screenBottomMessageScript;

	/// <summary>
	/// The combo and unlock texts, on the bonusUI element.
	/// </summary>
	public InfoTextController InfoTextController;

	/// <summary>
	/// The life timer, on the TimerCarrier element.
	/// </summary>
	public TimerScript timerScript;

	/// <summary>
	/// The current objective's counter ("3 / 10").
	/// </summary>
	public tk2dTextMesh objectiveCounterText;

	/// <summary>
	/// The badge on the game over shop button with the number of shop items the stars can buy.
	/// </summary>
	public GameObject shopNotification;
	public tk2dTextMesh shopNotificationText;

	#endregion

	/// <summary>
	/// The game over screen's shared elements, as the shop adds them back when it returns to it.
	/// </summary>
	private static readonly UIElementEnum[] GameOverGenericElements =
	{
		UIElementEnum.ButtonHome, UIElementEnum.Level, UIElementEnum.Best, UIElementEnum.LevelAndBest,
		UIElementEnum.TutorialText, UIElementEnum.SSPlane
	};

	/// <summary>
	/// Shown where they stand by the game over progress, not moved in.
	/// </summary>
	private static readonly UIElementEnum[] GameOverShownInPlace =
	{
		UIElementEnum.Star_Endgame, UIElementEnum.GCButton, UIElementEnum.GCSpidey, UIElementEnum.GCBat,
		UIElementEnum.GCCrow, UIElementEnum.GCVader, UIElementEnum.GCViking
	};

	private static readonly UIElementEnum[] GameOverButtons =
	{
		UIElementEnum.ButtonReplay, UIElementEnum.ButtonHome, UIElementEnum.ButtonShoppe, UIElementEnum.SSPlane,
		UIElementEnum.GCButton, UIElementEnum.JellyPromoteGameOver
	};

	private static readonly UIElementEnum[] PauseButtons =
	{
		UIElementEnum.ButtonHome, UIElementEnum.ButtonReplay
	};

	private UIElementManager ElementManager
	{
		get { return Accessor.UIElementManagerScript; }
	}

	private List<UIElement> InGameElements()
	{
		return InGameUI.GetComponentsInChildren<UIElement>(true).ToList();
	}

	private List<UIElement> GameOverElements()
	{
		return GameOverUI.GetComponentsInChildren<UIElement>(true).ToList();
	}

	private void SetInGameUIScene()
	{
		ElementManager.SetCurUIScene(UIElementManager.UISceneEnum.InGame, InGameUI);
		ElementManager.AddGenericElementsToCurUI(UIElementEnum.StarCounter);
		ElementManager.AddGenericElementsToCurUI(UIElementEnum.ObjectiveNotification);
	}

	#region In game

	/// <summary>
	/// Brings the HUD in, for a new run or after a revive: every element slides in from off screen but
	/// the objective notification, which the top messages slide in, and the timer in a boss stage.
	/// </summary>
	public IEnumerator LoadInGameUICo(bool isRevive)
	{
		UIElementManager elements = ElementManager;

		SetInGameUIScene();
		elements.PlaceUIElements();
		elements.ActivateCurUIElements();
		elements.SetCurUIElementsAvailable(true);

		InfoTextController.Clear();
		MakeStarVisible();
		if (!isRevive)
		{
			SetObjectiveCouterVisibility(false);
			// A new run shows the current missions at the top, one after another, and the first one's
			// counter.
			ObjectiveManager objectives = Accessor.ObjectiveManagerScript;
			if (objectives != null && objectives.currentObjectives.Count > 0)
			{
				foreach (ObjectiveInfo mission in objectives.currentObjectives.Where(o => o.category != ObjectiveCategoryEnum.Null))
				{
					showMessageScript.ShowScreenTopMessage(mission.description, true, mission.spriteID);
				}
				objectives.StartCountingObjective();
			}
			if (Accessor.PlayerScript != null)
			{
				UpdateScoreText(Accessor.PlayerScript.GetScore());
				UpdateStarText(Accessor.PlayerScript.sparkAmount);
			}
		}

		bool isBossStage = Accessor.StageManagerScript != null && Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage;
		List<UIElement> toMove = InGameElements();
		UIElement starCounter = elements.GetUIElement(UIElementEnum.StarCounter);
		if (starCounter != null)
		{
			toMove.Add(starCounter);
		}
		if (isBossStage)
		{
			toMove.RemoveAll(e => e.name == UIElementEnum.TimerCarrier.ToString());
		}

		if (showMessageScript.gameObject.activeInHierarchy)
		{
			showMessageScript.StopCoroutine("TopMessageCoroutine");
			showMessageScript.StartShowingMessage();
		}

		foreach (UIElement element in toMove.Take(toMove.Count - 1))
		{
			StartCoroutine(elements.MoveUIElement(element, ButtonMovePos.OriginalPos));
		}
		if (toMove.Count > 0)
		{
			yield return StartCoroutine(elements.MoveUIElement(toMove[toMove.Count - 1], ButtonMovePos.OriginalPos, null, true));
		}
	}

	/// <summary>
	/// Takes the HUD away when the character dies; the star counter stays, for the revive and the game
	/// over screen.
	/// </summary>
	public IEnumerator UnloadInGameUI()
	{
		UIElementManager elements = ElementManager;

		showMessageScript.StopShowingMessage();
		if (showMessageScript.gameObject.activeInHierarchy)
		{
			StartCoroutine(elements.MoveUIElement(UIElementEnum.ObjectiveNotification, ButtonMovePos.DestionationPos));
		}
		InfoTextController.Clear();
		SetObjectiveCouterVisibility(false);

		List<UIElement> toMove = InGameElements().Where(e => e.gameObject.activeInHierarchy).ToList();
		foreach (UIElement element in toMove.Take(toMove.Count - 1))
		{
			StartCoroutine(elements.MoveUIElement(element, ButtonMovePos.DestionationPos));
		}
		if (toMove.Count > 0)
		{
			yield return StartCoroutine(elements.MoveUIElement(toMove[toMove.Count - 1], ButtonMovePos.DestionationPos, null, true));
		}

		foreach (UIElement element in InGameElements())
		{
			element.DeactivateUIElement();
		}
	}

	public void UpdateScoreText(int score)
	{
		SetElementText(UIElementEnum.Score, score.ToString(), false);
	}

	public void UpdateStarText(int starCount)
	{
		SetElementText(UIElementEnum.StarCounter, starCount.ToString(), true);
	}

	public void UpdateTimerText(float remainingTime)
	{
		timerScript.SetTime(remainingTime);
	}

	public void MakeStarVisible()
	{
		ElementManager.SetUIElementVisibility(UIElementEnum.StarCounter, true);
	}

	public void MakeStarInvisible()
	{
		ElementManager.SetUIElementVisibility(UIElementEnum.StarCounter, false);
	}

	public void SetObjectiveCouterVisibility(bool isVisible)
	{
		objectiveCounterText.renderer.enabled = isVisible;
	}

	public void SetObjectiveCounterText(string text)
	{
		objectiveCounterText.text = text;
		objectiveCounterText.Commit();
	}

	private void SetElementText(UIElementEnum elementEnum, string text, bool placeSprites)
	{
		UIElementManager elements = ElementManager;
		UIElementTextMesh element = elements != null ? elements.GetUIElement(elementEnum) as UIElementTextMesh : null;
		if (element != null)
		{
			element.SetTexts(text, placeSprites);
		}
	}

	#endregion

	#region Boss stage

	/// <summary>
	/// The life timer stops in a boss stage, so it leaves the screen.
	/// </summary>
	public IEnumerator LoadBossStageUI()
	{
		yield return StartCoroutine(ElementManager.MoveUIElement(UIElementEnum.TimerCarrier, ButtonMovePos.DestionationPos, null, true));
	}

	/// <summary>
	/// Brings the life timer back after the boss stage.
	/// </summary>
	public IEnumerator UnloadBossStageUI()
	{
		yield return StartCoroutine(ElementManager.MoveUIElement(UIElementEnum.TimerCarrier, ButtonMovePos.OriginalPos, null, true));
	}

	#endregion

	#region Revive

	/// <summary>
	/// Slides the revive offer in, its text showing the revive's price in stars, and makes it the
	/// button of the current UI.
	/// </summary>
	public IEnumerator LoadReviveUI()
	{
		UIElementManager elements = ElementManager;
		elements.SetCurUIScene(UIElementManager.UISceneEnum.Revive, null);
		elements.AddGenericElementsToCurUI(UIElementEnum.ReviveContainter);
		elements.AddGenericElementsToCurUI(UIElementEnum.StarCounter);

		UIElement revive = elements.GetUIElement(UIElementEnum.ReviveContainter);
		if (revive == null)
		{
			yield break;
		}

		tk2dTextMesh reviveText = revive.GetComponentsInChildren<tk2dTextMesh>(true).FirstOrDefault();
		if (reviveText != null && Accessor.PlayerScript != null)
		{
			reviveText.SetAndCommitText(Accessor.PlayerScript.GetReviveCost().ToString());
		}

		revive.SetToSpecificPos(ButtonMovePos.DestionationPos);
		revive.ActivateUIElement();
		revive.isAvailable = true;
		yield return StartCoroutine(elements.MoveUIElement(revive, ButtonMovePos.OriginalPos, null, true));
	}

	public IEnumerator UnloadReviveUI()
	{
		UIElementManager elements = ElementManager;
		UIElement revive = elements.GetUIElement(UIElementEnum.ReviveContainter);
		if (revive == null)
		{
			yield break;
		}

		revive.isAvailable = false;
		if (revive.gameObject.activeInHierarchy)
		{
			yield return StartCoroutine(elements.MoveUIElement(revive, ButtonMovePos.DestionationPos, null, true));
		}
		revive.DeactivateUIElement();
	}

	#endregion

	#region Pause

	/// <summary>
	/// Slides the home and replay buttons in; with the pause button they make the current UI.
	/// </summary>
	public void LoadPauseUI()
	{
		UIElementManager elements = ElementManager;
		GameOverUI.SetActive(true);

		elements.SetCurUIScene(UIElementManager.UISceneEnum.Pause, null);
		elements.AddGenericElementsToCurUI(UIElementEnum.ButtonPause);
		foreach (UIElementEnum buttonEnum in PauseButtons)
		{
			elements.AddGenericElementsToCurUI(buttonEnum);
			UIElement button = elements.GetUIElement(buttonEnum);
			if (button == null)
			{
				continue;
			}

			button.SetToSpecificPos(ButtonMovePos.DestionationPos);
			button.ActivateUIElement();
			button.isAvailable = true;
			StartCoroutine(elements.MoveUIElement(button, ButtonMovePos.OriginalPos));
		}
	}

	/// <summary>
	/// Slides the pause buttons out and makes the HUD the current UI again.
	/// </summary>
	public void UnloadPauseUI()
	{
		SetInGameUIScene();
		StartCoroutine(UnloadPauseButtons());
	}

	private IEnumerator UnloadPauseButtons()
	{
		UIElementManager elements = ElementManager;
		List<UIElement> buttons = PauseButtons.Select(e => elements.GetUIElement(e)).Where(e => e != null && e.gameObject.activeInHierarchy).ToList();
		foreach (UIElement button in buttons)
		{
			button.isAvailable = false;
		}
		foreach (UIElement button in buttons.Take(buttons.Count - 1))
		{
			StartCoroutine(elements.MoveUIElement(button, ButtonMovePos.DestionationPos));
		}
		if (buttons.Count > 0)
		{
			yield return StartCoroutine(elements.MoveUIElement(buttons[buttons.Count - 1], ButtonMovePos.DestionationPos, null, true));
		}

		// The home button is the game over screen's too, should it have come meanwhile.
		if (elements.CurUIScene != UIElementManager.UISceneEnum.GameOver)
		{
			foreach (UIElement button in buttons)
			{
				button.DeactivateUIElement();
			}
		}
	}

	/// <summary>
	/// While the game is paused, a tap that misses the buttons of the pause screen resumes the game.
	/// </summary>
	public IEnumerator CheckUnpauseGame()
	{
		while (Accessor.GameStateScript.CurGameState == GameStateEnum.Pause)
		{
			UIButtonManager buttons = Accessor.UIButtonManagerScript;
			if (Input.GetMouseButtonDown(0) && !buttons.IsActionPerforming && !IsInputOverCurButton())
			{
				buttons.IsActionPerforming = true;
				yield return StartCoroutine(Accessor.StageManagerScript.UnPauseGame());
				buttons.IsActionPerforming = false;
				yield break;
			}
			yield return null;
		}
	}

	private bool IsInputOverCurButton()
	{
		Camera uiCamera = Accessor.SceneManagerScript.SecondCamera;
		return Accessor.UIButtonManagerScript.CurBigButtons.Values.Any(b => Utilities.RayCastToButtons(b.gameObject, uiCamera));
	}

	#endregion

	#region Game over

	/// <summary>
	/// Shows the game over screen: its elements and the shared ones wait off screen for the progress to
	/// bring them in, the stars and the leaderboard wait hidden in place, and the level and best score
	/// come in at once.
	/// </summary>
	public IEnumerator LoadGameOverUI(GameOverReason reason)
	{
		UIElementManager elements = ElementManager;

		GameOverUI.SetActive(true);

		UIElement tutorialText = elements.GetUIElement(UIElementEnum.TutorialText);
		bool isTutorialTextShown = tutorialText != null && tutorialText.gameObject.activeSelf;

		elements.SetCurUIScene(UIElementManager.UISceneEnum.GameOver, GameOverUI);
		foreach (UIElementEnum element in GameOverGenericElements)
		{
			elements.AddGenericElementsToCurUI(element);
		}

		elements.PlaceUIElements();
		elements.ActivateCurUIElements();
		elements.SetCurUIElementsAvailable(true);

		foreach (UIElementEnum elementEnum in GameOverShownInPlace)
		{
			UIElement element = elements.GetUIElement(elementEnum);
			if (element != null)
			{
				element.SetToSpecificPos(ButtonMovePos.OriginalPos);
				element.DeactivateUIElement();
			}
		}

		// The bottom message keeps what it showed; it is not part of the results.
		if (tutorialText != null)
		{
			tutorialText.SetToSpecificPos(ButtonMovePos.OriginalPos);
			if (!isTutorialTextShown)
			{
				tutorialText.DeactivateUIElement();
			}
		}

		if (Accessor.PlayerScript != null)
		{
			UIElementTextMesh score = elements.GetUIElement(UIElementEnum.scoreObjectEndgame) as UIElementTextMesh;
			if (score != null)
			{
				score.SetTexts(Accessor.PlayerScript.GetScore().ToString());
			}

			UIElementTextMesh stars = elements.GetUIElement(UIElementEnum.Star_Endgame) as UIElementTextMesh;
			if (stars != null)
			{
				stars.SetTexts(Accessor.PlayerScript.sparkAmount.ToString(), true);
			}
		}

		LevelAndBestScript levelAndBest = Accessor.UIManagerScript.levelAndBestScript;
		if (levelAndBest != null)
		{
			levelAndBest.RefreshTexts();
			levelAndBest.SetColor(true);
		}

		LeaderboardUI.InitLeaderboards();

		SetGameOverButtonAvailabilities(true);
		CalculateShopNotificationAmount();

		yield return StartCoroutine(elements.MoveUIElement(UIElementEnum.LevelAndBest, ButtonMovePos.OriginalPos, null, true));
	}

	public void SetGameOverButtonAvailabilities(bool isAvailable)
	{
		UIElementManager elements = ElementManager;
		foreach (UIElementEnum button in GameOverButtons)
		{
			elements.SetUIElementAvailable(button, isAvailable);
		}
	}

	/// <summary>
	/// The level shown is the multiplier, which a completed mission raises.
	/// </summary>
	public void CheckLevelText()
	{
		LevelAndBestScript levelAndBest = Accessor.UIManagerScript.levelAndBestScript;
		if (levelAndBest != null)
		{
			levelAndBest.SetLevelTextMesh(Accessor.UserScript.multiplier);
		}
	}

	/// <summary>
	/// Shows the best score, which this run may have raised.
	/// </summary>
	public void CheckBestText()
	{
		LevelAndBestScript levelAndBest = Accessor.UIManagerScript.levelAndBestScript;
		if (levelAndBest != null)
		{
			levelAndBest.SetBestScoreTextMesh(Accessor.UserScript.highScore);
		}
	}

	/// <summary>
	/// Counts the upgrades and power-ups the player's stars can buy now, as their shop rows price them,
	/// and shows the number on the shop button's badge, the badge hidden at none.
	/// </summary>
	public void CalculateShopNotificationAmount()
	{
		int stars = Accessor.UserScript.totalSparkCount;
		Accessor.StoreScript.InitItemAmounts();
		int count = Accessor.StoreScript.storeItemList.Count(i => (i.ItemInfo.CategoryType == "upgrade" || i.ItemInfo.CategoryType == "pickup")
			&& i.canBePurchased && i.payButtonScript.Price <= stars);

		shopNotificationText.text = count.ToString();
		shopNotificationText.Commit();
		shopNotification.SetActive(count > 0);
	}

	/// <summary>
	/// Clears the game's UI for a replay: the game over screen, the pause buttons, the revive offer, the
	/// HUD and the messages go, and the fade layer drops. The next LoadInGameUICo brings the HUD back.
	/// </summary>
	public void DisableCommonInGameUI()
	{
		UIElementManager elements = ElementManager;

		elements.DeactivateCurUIElements();
		foreach (UIElement element in GameOverElements())
		{
			element.DeactivateUIElement();
		}
		foreach (UIElementEnum elementEnum in GameOverGenericElements.Concat(PauseButtons).Concat(new[] { UIElementEnum.ReviveContainter, UIElementEnum.ShareSSOnFB, UIElementEnum.ShareSSOnTwitter, UIElementEnum.SaveToRoll }))
		{
			elements.DeactivateSpecificElement(elementEnum);
		}

		showMessageScript.StopShowingMessage();
		InfoTextController.Clear();
		SetObjectiveCouterVisibility(false);
		shopNotification.SetActive(false);

		ParkObjectiveNotification();

		if (Accessor.UIManagerScript != null)
		{
			Accessor.UIManagerScript.DisableFadeUILayer();
		}
	}

	/// <summary>
	/// Takes the whole game UI away, the HUD and the star counter too, when the game scene is left for
	/// the main menu.
	/// </summary>
	public IEnumerator UnloadGameUICo()
	{
		StopAllCoroutines();
		DisableCommonInGameUI();

		foreach (UIElement element in InGameElements())
		{
			element.DeactivateUIElement();
		}
		ElementManager.DeactivateSpecificElement(UIElementEnum.StarCounter);
		ElementManager.SetUIElementVisibility(UIElementEnum.StarCounter, true);
		ParkObjectiveNotification();

		yield return null;
	}

	/// <summary>
	/// The objective notification is shared with the shop, which shows messages on it without
	/// activating it: it is kept active, off screen.
	/// </summary>
	private void ParkObjectiveNotification()
	{
		UIElement notification = ElementManager.GetUIElement(UIElementEnum.ObjectiveNotification);
		if (notification != null)
		{
			notification.SetToSpecificPos(ButtonMovePos.DestionationPos);
			notification.ActivateUIElement();
		}
	}

	#endregion
}

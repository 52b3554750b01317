using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Watches presses on the buttons of the current UI each frame. A press on a button's collider pushes it in; a
/// release over the same button lets it out and runs the button's handler in UIButtonActions, while sliding off
/// it lets it out and does nothing. No press is taken while an action is performing.
/// </summary>
public class UIButtonManager : MonoBehaviour
{
	/// <summary>
	/// Raised while a button's action runs (a scene change, a menu opening, a pop-up, ...), so that no other
	/// press starts one.
	/// </summary>
	public bool IsActionPerforming { get; set; }

	private UIButton _pressedButton;

	/// <summary>
	/// The objects pushed in and not let out yet.
	/// </summary>
	private readonly HashSet<GameObject> _pushedObjects = new HashSet<GameObject>();

	/// <summary>
	/// How far each object pushed in, or still going back out, stands from where it rests.
	/// </summary>
	private readonly Dictionary<GameObject, Vector3> _pressOffsets = new Dictionary<GameObject, Vector3>();
	private readonly Dictionary<GameObject, Coroutine> _pressRoutines = new Dictionary<GameObject, Coroutine>();

	/// <summary>
	/// The buttons of the current UI that are on, by element.
	/// </summary>
	public Dictionary<UIElementEnum, UIButton> CurBigButtons
	{
		get
		{
			Dictionary<UIElementEnum, UIButton> buttons = new Dictionary<UIElementEnum, UIButton>();
			foreach (UIButton button in Accessor.UIElementManagerScript.CurUIElements.OfType<UIButton>())
			{
				if (button.hasElementEnum && button.gameObject.activeInHierarchy && !buttons.ContainsKey(button.elementEnum))
				{
					buttons.Add(button.elementEnum, button);
				}
			}
			return buttons;
		}
	}

	public UIButton GetUIElement(UIElementEnum elementEnum)
	{
		return Accessor.UIElementManagerScript.GetUIElement(elementEnum) as UIButton;
	}

	void Update()
	{
		CheckInput();
	}

	private void CheckInput()
	{
		SceneManager sceneManager = Accessor.SceneManagerScript;
		Camera uiCamera = sceneManager != null ? sceneManager.SecondCamera : null;
		if (uiCamera == null || Accessor.UIElementManagerScript == null)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0) && _pressedButton == null && !IsActionPerforming)
		{
			// Of overlapping buttons, the one nearest the camera, drawn over the others, takes the press.
			_pressedButton = CurBigButtons.Values
				.Where(b => b.isAvailable && Utilities.RayCastToButtons(b.gameObject, uiCamera))
				.OrderBy(b => uiCamera.WorldToScreenPoint(b.transform.position).z)
				.FirstOrDefault();
			if (_pressedButton != null)
			{
				PushButton(_pressedButton, true);
			}
		}

		if (_pressedButton == null)
		{
			return;
		}

		UIButton button = _pressedButton;
		if (!button.gameObject.activeInHierarchy)
		{
			// Hidden while held: the press is dropped.
			_pressedButton = null;
			PushButton(button, false);
			return;
		}

		bool isOverButton = Utilities.RayCastToButtons(button.gameObject, uiCamera);
		if (Input.GetMouseButtonUp(0))
		{
			_pressedButton = null;
			PushButton(button, false);

			if (isOverButton && button.isAvailable && !IsActionPerforming)
			{
				IEnumerator action = ButtonAction(button);
				if (action != null)
				{
					StartCoroutine(action);
				}
			}
		}
		else if (!Input.GetMouseButton(0) || !isOverButton)
		{
			_pressedButton = null;
			PushButton(button, false);
		}
	}

	private void PushButton(UIButton button, bool isPressed)
	{
		UIManager uiManager = Accessor.UIManagerScript;
		Vector3 clickAmount = uiManager != null ? uiManager.bigButtonClickAmount : Vector3.zero;
		float clickTime = uiManager != null ? uiManager.clickTime : 0f;

		if (isPressed)
		{
			ButtonPressed(button.gameObject, clickAmount.y, clickAmount.z, clickTime, "linear");
		}
		else
		{
			ButtonReleased(button.gameObject, clickAmount.y, clickAmount.z, clickTime, "linear");
		}
	}

	/// <summary>
	/// Pushes the object in: moves it by yMove and zMove from where it rests, over time seconds of real time.
	/// </summary>
	public void ButtonPressed(GameObject button, float yMove, float zMove, float time, string ease)
	{
		if (button == null || !_pushedObjects.Add(button))
		{
			return;
		}

		MovePressOffset(button, new Vector3(0f, yMove, zMove), time, ease);
	}

	/// <summary>
	/// Lets a pushed-in object out: it goes back by what the press moved it, so a second release does nothing.
	/// </summary>
	public void ButtonReleased(GameObject button, float yMove, float zMove, float time, string ease)
	{
		if (button == null || !_pushedObjects.Remove(button))
		{
			return;
		}

		MovePressOffset(button, Vector3.zero, time, ease);
	}

	private void MovePressOffset(GameObject button, Vector3 targetOffset, float time, string ease)
	{
		Coroutine running;
		if (_pressRoutines.TryGetValue(button, out running) && running != null)
		{
			StopCoroutine(running);
		}

		_pressRoutines[button] = StartCoroutine(PressOffsetRoutine(button, targetOffset, time, ease));
	}

	private IEnumerator PressOffsetRoutine(GameObject button, Vector3 targetOffset, float time, string ease)
	{
		Vector3 startOffset;
		_pressOffsets.TryGetValue(button, out startOffset);
		_pressOffsets[button] = startOffset;
		Transform target = button.transform;

		// Moves by the change of the offset, so a move of the element itself at the same time is kept.
		IEnumerator tween = UIElement.Tween(target, time, t =>
		{
			Vector3 offset = Vector3.Lerp(startOffset, targetOffset, Ease(ease, t));
			target.localPosition += offset - _pressOffsets[button];
			_pressOffsets[button] = offset;
		});
		while (tween.MoveNext())
		{
			yield return tween.Current;
		}

		_pressRoutines.Remove(button);
		if (button == null)
		{
			_pushedObjects.Remove(button);
			_pressOffsets.Remove(button);
		}
		else if (targetOffset == Vector3.zero)
		{
			_pressOffsets.Remove(button);
		}
	}

	private static float Ease(string ease, float t)
	{
		switch (ease)
		{
			case "linear":
				return t;
			default:
				Debug.LogWarning("Unknown ease " + ease + ", taken as linear");
				return t;
		}
	}

	/// <summary>
	/// The handler of a button, by its element; the toggles pick theirs by the state they switch.
	/// </summary>
	private IEnumerator ButtonAction(UIButton button)
	{
		switch (button.elementEnum)
		{
			case UIElementEnum.ButtonPlayMainMenu:
				return ChangeScene(SceneEnum.GameScene);
			case UIElementEnum.ButtonShoppeMainMenu:
			case UIElementEnum.ButtonShoppe:
				return ChangeScene(SceneEnum.ShopScene);
			case UIElementEnum.ButtonSpecies:
				return ChangeScene(SceneEnum.SpeciesScene);
			case UIElementEnum.ButtonBack:
				return Back(button);
			case UIElementEnum.ButtonHome:
				return UIButtonActions.GoHome(button);
			case UIElementEnum.ButtonReplay:
				return UIButtonActions.ReplayGame(button);
			case UIElementEnum.ButtonPause:
				return Accessor.GameStateScript.CurGameState == GameStateEnum.Pause
					? UIButtonActions.UnPauseGame(button)
					: UIButtonActions.PauseGame(button);
			case UIElementEnum.Volume:
				return AudioListener.pause ? UIButtonActions.UnmuteSounds(button) : UIButtonActions.MuteSounds(button);
			case UIElementEnum.ButtonMenu:
				return Accessor.UIManagerScript.mainMenuUIScript.IsSideMenuOpen
					? UIButtonActions.CloseSideMenu(button)
					: UIButtonActions.OpenSideMenu(button);
			case UIElementEnum.GameCenter:
				return UIButtonActions.OnGameCenterButtonPress(button);
			case UIElementEnum.Info:
				return UIButtonActions.OnInfoButtonPress(button);
			case UIElementEnum.JellyPromote:
			case UIElementEnum.JellyPromoteGameOver:
				return UIButtonActions.OnJellyPromoteButtonPressed(button);
			case UIElementEnum.MMButton:
				return UIButtonActions.OnMMLeaderboardButtonPress(button);
			case UIElementEnum.MMFBConnectButton:
				return UIButtonActions.OnMMFBConnectButtonPress(button);
			case UIElementEnum.GCButton:
				return UIButtonActions.OnGCButtonPress(button);
			case UIElementEnum.GCFBConnectButton:
				return UIButtonActions.OnGCFBConnectButtonPress(button);
			case UIElementEnum.ReviveContainter:
				return UIButtonActions.Revive(button);
			case UIElementEnum.SSPlane:
				return UIButtonActions.OpenScreenShot(button);
			case UIElementEnum.ShareSSOnFB:
				return UIButtonActions.ShareGameSSOnFB(button);
			case UIElementEnum.ShareSSOnTwitter:
				return UIButtonActions.ShareGameSSOnTwitter(button);
			case UIElementEnum.SaveToRoll:
				return UIButtonActions.SaveSSToRoll(button);
			case UIElementEnum.ShareSpeciesOnFB:
				return UIButtonActions.ShareSpeciesOnFB(button);
			case UIElementEnum.ShareSpeciesOnTwitter:
				return UIButtonActions.ShareSpeciesOnTwitter(button);
			case UIElementEnum.GetMoreButton:
				return UIButtonActions.OnGetMoreButtonPressed(button);
			case UIElementEnum.PowerUpsButton:
				return GoToStoreSection(StoreSectionEnum.PowerUps, button);
			case UIElementEnum.UpgradesButton:
				return GoToStoreSection(StoreSectionEnum.Upgrades, button);
			case UIElementEnum.CustomizationButton:
				return GoToStoreSection(StoreSectionEnum.Customization, button);
			case UIElementEnum.CompanionButton:
				return GoToStoreSection(StoreSectionEnum.Companions, button);
			case UIElementEnum.ColorButton:
				return GoToStoreSection(StoreSectionEnum.Colors, button);
			case UIElementEnum.t1popUpBuyButton:
				return UIButtonActions.OnT1PopUpBuyButton(button);
			case UIElementEnum.t1popUpSkipButton:
				return UIButtonActions.OnT1PSkipButton(button);
			case UIElementEnum.t1watchmoviebutton:
				return UIButtonActions.OnT1WatchMovieButtonPressed(button);
			case UIElementEnum.t2popUpCollectButton:
				return UIButtonActions.OnT2CollectButton(button);
			case UIElementEnum.t3popUpCheckButton:
				return UIButtonActions.OnT3CheckButton(button);
			case UIElementEnum.t3popUpSkipButton:
				return UIButtonActions.OnT3SkipButton(button);
			default:
				return null;
		}
	}

	/// <summary>
	/// The back button closes the credits on the main menu, and leaves the shop or the species for the screen
	/// they were entered from.
	/// </summary>
	private IEnumerator Back(UIButton button)
	{
		switch (Accessor.UIElementManagerScript.CurUIScene)
		{
			case UIElementManager.UISceneEnum.MainMenu:
				return UIButtonActions.OnInfoClosePressed(button);
			case UIElementManager.UISceneEnum.Shop:
				return LeaveScene(Accessor.ShopStageManagerScript.FinishShopScene());
			case UIElementManager.UISceneEnum.Species:
				return LeaveScene(FindObjectOfType<SpeciesStageManager>().FinishSpeciesScene());
			default:
				return null;
		}
	}

	/// <summary>
	/// Leaving the game over screen for another shows an ad, as going home from it does.
	/// </summary>
	private IEnumerator ChangeScene(SceneEnum scene)
	{
		IsActionPerforming = true;
		bool isAds = Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene;
		yield return StartCoroutine(Accessor.SceneManagerScript.LoadScene(scene, false, isAds));
		IsActionPerforming = false;
	}

	private IEnumerator LeaveScene(IEnumerator finishScene)
	{
		IsActionPerforming = true;
		yield return StartCoroutine(finishScene);
		IsActionPerforming = false;
	}

	private IEnumerator GoToStoreSection(StoreSectionEnum section, UIButton button)
	{
		Accessor.StoreMovementScript.selectedStoreSectionEnum = section;
		return UIButtonActions.OnGoToStoreSectionButtonPressed(button);
	}
}

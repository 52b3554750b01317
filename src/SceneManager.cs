using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the screens of the game level: the main menu, the game, the shop and the species encyclopedia.
/// Load finishes the screen shown and starts the next one through their stage managers, and each frame
/// this drives the running one's UpdateFrame, FixedUpdateFrame and LateUpdateFrame. It also keeps the
/// cameras: MainCamera, the camera of the screen shown (ChangeCamera swaps it), and SecondCamera, the UI
/// camera drawn over it. At the level's start it opens the main menu, on its first start waiting for the
/// "insert coin" tap.
/// </summary>
public class SceneManager : MonoBehaviour
{
	private Camera _mainCamera;
	private Camera _secondCamera;

	/// <summary>
	/// The camera of the screen shown; ChangeCamera swaps it. Until set, the game scene's camera (the
	/// level's "GameSceneMainCamera"), so that it can be read from any script's Awake.
	/// </summary>
	public Camera MainCamera
	{
		get
		{
			if (_mainCamera == null)
			{
				GameObject gameCamera = Accessor.GameSceneMainCamera;
				_mainCamera = gameCamera != null ? gameCamera.GetComponent<Camera>() : Camera.main;
			}
			return _mainCamera;
		}
		set { _mainCamera = value; }
	}

	/// <summary>
	/// The UI camera, drawn over MainCamera on every screen. Until set, the camera on the level's
	/// UICameraProperties object.
	/// </summary>
	public Camera SecondCamera
	{
		get
		{
			if (_secondCamera == null)
			{
				UICameraProperties uiCameraProperties = Accessor.UICameraPropertiesScript;
				_secondCamera = uiCameraProperties != null ? uiCameraProperties.GetComponent<Camera>() : null;
			}
			return _secondCamera;
		}
		set { _secondCamera = value; }
	}

	public SceneEnum currentSceneType = SceneEnum.None;
	public SceneEnum prevSceneType = SceneEnum.None;

	/// <summary>
	/// The stage managers of the four screens.
	/// </summary>
	public MainMenuStageManager mainMenuStageManager;
	public StageManager stageManager;
	public ShopStageManager shopStageManager;
	public SpeciesStageManager speciesStageManager;

	/// <summary>
	/// Whether the next main menu is the first of the run, which waits for a tap before showing its
	/// buttons.
	/// </summary>
	public bool isFirstMainMenu = true;

	private bool _isLoading;
	private bool _isFinishing;
	private SceneEnum _requestedWhileFinishing = SceneEnum.None;

	IEnumerator Start()
	{
		// The other screens' cameras stay off until their screen is shown; their objects stay active,
		// for the scripts they may carry.
		foreach (GameObject sceneCamera in new[] { Accessor.ShopSceneMainCamera, Accessor.SpeciesSceneMainCamera })
		{
			Camera other = sceneCamera != null ? sceneCamera.GetComponent<Camera>() : null;
			if (other != null && other != MainCamera)
			{
				other.enabled = false;
			}
		}

		// One frame lets every script of the level run its Start before the menu is set up.
		yield return null;

		yield return StartCoroutine(LoadScene(SceneEnum.MainMenuScene, false, false));
	}

	#region Cameras

	/// <summary>
	/// Shows the screen of the given camera: it is switched on, its object too (leaving the game switches
	/// the game camera's object off), and the camera shown before is switched off.
	/// </summary>
	public void ChangeCamera(Camera newCamera)
	{
		if (newCamera == null)
		{
			return;
		}

		Camera oldCamera = MainCamera;
		if (oldCamera != null && oldCamera != newCamera)
		{
			oldCamera.enabled = false;
		}

		newCamera.gameObject.SetActive(true);
		newCamera.enabled = true;
		MainCamera = newCamera;
	}

	#endregion

	#region Loading screens

	/// <summary>
	/// Leaves the screen shown for the given one. isFade covers the screen before the one shown is
	/// finished. Leaving the shop or the encyclopedia goes where they return to themselves: the shop
	/// entered from the game over screen goes back to it, otherwise the main menu opens. isAds is not
	/// read: the game over progress shows the interstitials itself.
	/// </summary>
	public void Load(SceneEnum scene, bool isFade, bool isAds)
	{
		if (_isFinishing)
		{
			// Asked by the screen being finished (the shop and the encyclopedia load the main menu
			// themselves): it is where the load in progress goes.
			_requestedWhileFinishing = scene;
			return;
		}
		if (_isLoading)
		{
			return;
		}

		StartCoroutine(LoadRoutine(scene, isFade));
	}

	/// <summary>
	/// Load, to be waited for: it ends once the next screen's start has ended.
	/// </summary>
	public IEnumerator LoadScene(SceneEnum scene, bool isFade, bool isAds)
	{
		if (_isFinishing)
		{
			_requestedWhileFinishing = scene;
			yield break;
		}
		if (_isLoading)
		{
			yield break;
		}

		// Run on this object, so that a caller stopping its own coroutines cannot leave a load half
		// done.
		yield return StartCoroutine(LoadRoutine(scene, isFade));
	}

	private IEnumerator LoadRoutine(SceneEnum scene, bool isFade)
	{
		_isLoading = true;

		SceneEnum leaving = currentSceneType;

		if (isFade && leaving != SceneEnum.None)
		{
			yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		}

		_requestedWhileFinishing = SceneEnum.None;
		_isFinishing = true;
		yield return StartCoroutine(FinishScene(leaving, scene));
		_isFinishing = false;

		if (_requestedWhileFinishing != SceneEnum.None)
		{
			scene = _requestedWhileFinishing;
			_requestedWhileFinishing = SceneEnum.None;
		}
		else if (currentSceneType != leaving)
		{
			// The screen finished has brought back the one it was entered from (the shop returning
			// to the game over screen): nothing more to start.
			prevSceneType = leaving;
			_isLoading = false;
			yield break;
		}

		prevSceneType = leaving;
		currentSceneType = scene;
		_isLoading = false;

		yield return StartCoroutine(StartScene(scene, leaving));
	}

	/// <summary>
	/// Finishes the screen left. The game is kept behind the shop opened from its game over screen.
	/// The shop and the encyclopedia are finished only when their UI is still up: a back button may
	/// have finished them already, which is how they come to load the main menu.
	/// </summary>
	private IEnumerator FinishScene(SceneEnum leaving, SceneEnum next)
	{
		UIManager uiManager = Accessor.UIManagerScript;

		switch (leaving)
		{
			case SceneEnum.MainMenuScene:
				yield return StartCoroutine(mainMenuStageManager.FinishMainMenuScene(next));
				break;

			case SceneEnum.GameScene:
				if (next != SceneEnum.ShopScene)
				{
					yield return StartCoroutine(stageManager.FinishGameScene());
				}
				break;

			case SceneEnum.ShopScene:
				if (uiManager.IsShopUILoaded)
				{
					yield return StartCoroutine(shopStageManager.FinishShopScene());
				}
				break;

			case SceneEnum.SpeciesScene:
				if (uiManager.IsSpeciesUILoaded)
				{
					yield return StartCoroutine(speciesStageManager.FinishSpeciesScene());
				}
				break;
		}
	}

	private IEnumerator StartScene(SceneEnum scene, SceneEnum leaving)
	{
		switch (scene)
		{
			case SceneEnum.MainMenuScene:
				bool firstInit = isFirstMainMenu;
				isFirstMainMenu = false;
				yield return StartCoroutine(mainMenuStageManager.StartMainMenuScene(firstInit));
				break;

			case SceneEnum.GameScene:
				yield return StartCoroutine(stageManager.StartGameScene(leaving));
				break;

			case SceneEnum.ShopScene:
				yield return StartCoroutine(shopStageManager.StartShopScene(leaving));
				break;

			case SceneEnum.SpeciesScene:
				yield return StartCoroutine(speciesStageManager.StartSpeciesScene());
				break;
		}
	}

	#endregion

	#region Frames

	void Update()
	{
		if (_isFinishing)
		{
			return;
		}

		MoveDrawingObjectScript drawing = Accessor.MoveDrawingObjectScript;
		if (drawing != null && drawing.gameObject.activeInHierarchy)
		{
			drawing.UpdateFrame();
		}

		switch (currentSceneType)
		{
			case SceneEnum.MainMenuScene:
				mainMenuStageManager.UpdateFrame();
				break;
			case SceneEnum.GameScene:
				stageManager.UpdateFrame();
				break;
			case SceneEnum.ShopScene:
				shopStageManager.UpdateFrame();
				break;
			case SceneEnum.SpeciesScene:
				speciesStageManager.UpdateFrame();
				break;
		}
	}

	void FixedUpdate()
	{
		if (!_isFinishing && currentSceneType == SceneEnum.GameScene)
		{
			stageManager.FixedUpdateFrame();
		}
	}

	void LateUpdate()
	{
		if (!_isFinishing && currentSceneType == SceneEnum.GameScene)
		{
			stageManager.LateUpdateFrame();
		}
	}

	#endregion
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the UI scripts of the game level's screens and loads and unloads each screen's UI through them.
/// It also runs the two fades: the transition, a black layer in front of everything that covers the
/// screen while one screen changes to another (Fade.In covers, Fade.Out uncovers), and the fade layer
/// (the level's "UIFader"), a dark layer between the game world and the UI, raised for the main menu,
/// a pause, a tutorial or the game over screen. Both fades run in real time, so they also run while the
/// game is paused. The button press look (clickTime, bigButtonClickAmount) and the tap test
/// (IsInputDistanceValid) are kept here for the input scripts.
/// </summary>
public class UIManager : MonoBehaviour
{
	#region UI scripts

	public MainMenuUIScript mainMenuUIScript;
	public GameUIScript gameUIScript;
	public ShopUIScript shopUIScript;
	public SpeciesUIScript speciesUIScript;
	public LevelAndBestScript levelAndBestScript;
	public GameOverProgressScript gameOverProgressScript;
	public PopUpManager popUpManager;

	#endregion

	#region Fades

	/// <summary>
	/// The black layer in front of everything for screen changes; it starts covering the screen, and the
	/// first screen's start uncovers it.
	/// </summary>
	public GameObject transitionLayer;

	/// <summary>
	/// Seconds a whole transition fade takes.
	/// </summary>
	public float transitionTime = 0.5f;

	/// <summary>
	/// The dark layer between the game and the UI: the level's "UIFader".
	/// </summary>
	public GameObject FadeLayer
	{
		get
		{
			if (_fadeLayer == null)
			{
				_fadeLayer = Accessor.UIFader;
			}
			return _fadeLayer;
		}
	}

	/// <summary>
	/// The fade layer's alpha while raised.
	/// </summary>
	public float fadeLayerAlpha = 0.7f;

	#endregion

	#region Input

	/// <summary>
	/// Seconds a pressed button takes to go in or come out.
	/// </summary>
	public float clickTime = 0.08f;

	/// <summary>
	/// How far a big button is pushed in while pressed: y and z are its moves along those axes (x is not
	/// used).
	/// </summary>
	public Vector3 bigButtonClickAmount = new Vector3(0f, -0.05f, 0.1f);

	/// <summary>
	/// The farthest, in world units, a press may travel before its release and still count as a tap.
	/// </summary>
	public float maxTapDistance = 0.3f;

	#endregion

	private GameObject _fadeLayer;
	private readonly HashSet<FadeLayerReason> _fadeLayerReasons = new HashSet<FadeLayerReason>();
	private int _fadeLayerVersion;
	private int _transitionVersion;

	/// <summary>
	/// Whether the shop's UI is up: from LoadShopUI until UnloadShopUI.
	/// </summary>
	public bool IsShopUILoaded { get; private set; }

	/// <summary>
	/// Whether the encyclopedia's UI is up: from LoadSpeciesUI until UnloadSpeciesUI.
	/// </summary>
	public bool IsSpeciesUILoaded { get; private set; }

	void Awake()
	{
		// The level opens covered; the main menu's start fades the cover out.
		SetLayerAlpha(transitionLayer, 1f);
		SetLayerAlpha(FadeLayer, 0f);
	}

	#region Input

	/// <summary>
	/// Whether a press and its release, in world positions, are close enough to count as a tap rather
	/// than a drag.
	/// </summary>
	public bool IsInputDistanceValid(Vector3 startPos, Vector3 endPos)
	{
		return Vector3.Distance(startPos, endPos) <= maxTapDistance;
	}

	#endregion

	#region Transition

	/// <summary>
	/// Fade.In covers the screen with the transition layer, Fade.Out uncovers it, over transitionTime
	/// seconds of real time (less when it is already part of the way). A newer transition ends this one.
	/// </summary>
	public IEnumerator FadeTransition(Fade fade)
	{
		int version = ++_transitionVersion;
		float target = fade == Fade.In ? 1f : 0f;

		if (transitionLayer == null)
		{
			yield return StartCoroutine(Utilities.WaitRealTime(transitionTime));
			yield break;
		}

		float from = GetLayerAlpha(transitionLayer);
		float duration = transitionTime * Mathf.Abs(target - from);
		SetLayerVisible(transitionLayer, true);
		yield return Utilities.TweenRealTime(duration, () => version == _transitionVersion,
			t => SetLayerAlpha(transitionLayer, Mathf.Lerp(from, target, t)));
	}

	#endregion

	#region Fade layer

	/// <summary>
	/// Raises the fade layer at once, as the main menu shows it over the game world.
	/// </summary>
	public void EnableFadeUILayer()
	{
		_fadeLayerVersion++;
		_fadeLayerReasons.Clear();
		_fadeLayerReasons.Add(FadeLayerReason.StartScene);
		SetLayerAlpha(FadeLayer, fadeLayerAlpha);
	}

	/// <summary>
	/// Drops the fade layer at once, whatever raised it.
	/// </summary>
	public void DisableFadeUILayer()
	{
		_fadeLayerVersion++;
		_fadeLayerReasons.Clear();
		SetLayerAlpha(FadeLayer, 0f);
	}

	/// <summary>
	/// Whether the fade layer is raised for any reason (a pause, a tutorial, the game over screen, the
	/// main menu).
	/// </summary>
	public bool IsFadeLayerActive()
	{
		return _fadeLayerReasons.Count > 0;
	}

	/// <summary>
	/// Fade.In raises the fade layer for the reason over the given seconds of real time; Fade.Out drops
	/// that reason, and the layer fades out once no reason is left. StartScene's Fade.Out (a screen or a
	/// revive starting) drops every reason. A newer fade of the layer ends this one.
	/// </summary>
	public IEnumerator FadeUILayer(Fade fade, float time, FadeLayerReason reason)
	{
		if (fade == Fade.In)
		{
			_fadeLayerReasons.Add(reason);
		}
		else if (reason == FadeLayerReason.StartScene)
		{
			_fadeLayerReasons.Clear();
		}
		else
		{
			_fadeLayerReasons.Remove(reason);
		}

		float target = _fadeLayerReasons.Count > 0 ? fadeLayerAlpha : 0f;
		int version = ++_fadeLayerVersion;

		if (FadeLayer == null)
		{
			yield return StartCoroutine(Utilities.WaitRealTime(time));
			yield break;
		}

		float from = GetLayerAlpha(FadeLayer);
		if (Mathf.Approximately(from, target))
		{
			SetLayerAlpha(FadeLayer, target);
			yield break;
		}

		SetLayerVisible(FadeLayer, true);
		yield return Utilities.TweenRealTime(time, () => version == _fadeLayerVersion,
			t => SetLayerAlpha(FadeLayer, Mathf.Lerp(from, target, t)));
	}

	#endregion

	#region Layers

	/// <summary>
	/// A layer's alpha: its sprite's colour when it is a sprite, else its material's.
	/// </summary>
	private static float GetLayerAlpha(GameObject layer)
	{
		if (layer == null)
		{
			return 0f;
		}

		tk2dBaseSprite sprite = layer.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			return layer.renderer != null && !layer.renderer.enabled ? 0f : sprite.color.a;
		}

		Renderer layerRenderer = layer.renderer;
		if (layerRenderer == null)
		{
			return 0f;
		}
		return layerRenderer.enabled ? layerRenderer.material.color.a : 0f;
	}

	/// <summary>
	/// Sets a layer's alpha; a layer at no alpha has its renderer switched off.
	/// </summary>
	private static void SetLayerAlpha(GameObject layer, float alpha)
	{
		if (layer == null)
		{
			return;
		}

		tk2dBaseSprite sprite = layer.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
		else if (layer.renderer != null)
		{
			Color color = layer.renderer.material.color;
			color.a = alpha;
			layer.renderer.material.color = color;
		}

		SetLayerVisible(layer, alpha > 0f);
	}

	private static void SetLayerVisible(GameObject layer, bool isVisible)
	{
		if (isVisible && !layer.activeSelf)
		{
			layer.SetActive(true);
		}
		if (layer.renderer != null)
		{
			layer.renderer.enabled = isVisible;
		}
	}

	#endregion

	#region Screens' UI

	public IEnumerator LoadMainMenuUI(bool firstInit)
	{
		EnsureActive(mainMenuUIScript);
		yield return StartCoroutine(mainMenuUIScript.LoadUI(firstInit));
	}

	public IEnumerator UnloadMainMenuUI()
	{
		EnsureActive(mainMenuUIScript);
		yield return StartCoroutine(mainMenuUIScript.UnloadUI());
	}

	/// <summary>
	/// Brings the in-game UI in: for a new run (the score, the star counter, the timer, the pause
	/// button) or after a revive.
	/// </summary>
	public IEnumerator LoadGameUI(bool isRevive)
	{
		EnsureActive(gameUIScript);
		yield return StartCoroutine(gameUIScript.LoadInGameUICo(isRevive));
	}

	/// <summary>
	/// Takes every piece of the game's UI away (in game, revive, pause, game over), when the game scene
	/// is left for the main menu.
	/// </summary>
	public IEnumerator UnloadGameUI()
	{
		if (gameOverProgressScript.gameObject.activeInHierarchy)
		{
			gameOverProgressScript.StopProgress();
		}

		EnsureActive(gameUIScript);
		yield return StartCoroutine(gameUIScript.UnloadGameUICo());

		DisableFadeUILayer();
	}

	/// <summary>
	/// Shows the game over screen and starts its results progress (stars, mission, best score,
	/// leaderboard, buttons).
	/// </summary>
	public IEnumerator LoadGameOverUI(GameOverReason reason)
	{
		EnsureActive(gameUIScript);
		yield return StartCoroutine(gameUIScript.LoadGameOverUI(reason));

		EnsureActive(gameOverProgressScript);
		gameOverProgressScript.StartProgress();
	}

	public IEnumerator LoadShopUI()
	{
		IsShopUILoaded = true;
		EnsureActive(shopUIScript);
		yield return StartCoroutine(shopUIScript.LoadShopUI());
	}

	public IEnumerator UnloadShopUI()
	{
		// Cleared before anything else, so that a SceneManager.Load asked next knows the shop is
		// finished.
		IsShopUILoaded = false;
		EnsureActive(shopUIScript);
		yield return StartCoroutine(shopUIScript.UnloadShopUI());
	}

	public IEnumerator LoadSpeciesUI()
	{
		IsSpeciesUILoaded = true;
		EnsureActive(speciesUIScript);
		yield return StartCoroutine(speciesUIScript.LoadSpeciesUI());
	}

	public IEnumerator UnloadSpeciesUI()
	{
		IsSpeciesUILoaded = false;
		EnsureActive(speciesUIScript);
		yield return StartCoroutine(speciesUIScript.UnloadSpeciesUI());
	}

	/// <summary>
	/// A UI script runs its moves as its own coroutines, which an inactive object cannot start.
	/// </summary>
	private static void EnsureActive(Component script)
	{
		if (!script.gameObject.activeSelf)
		{
			script.gameObject.SetActive(true);
		}
	}

	#endregion
}

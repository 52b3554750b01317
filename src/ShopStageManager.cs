/*
 * Runs the shop stage. Each frame it routes control either to store movement or to the store
 * popup, and two coroutines enter and leave the shop behind a fade. StartShopScene stores the
 * scene the player came from. FinishShopScene reads that value to choose between restoring the
 * game scene (camera, UI layers, scene type) and loading the main menu, so StartShopScene has to
 * run first.
 */
using System.Collections;
using UnityEngine;

public class ShopStageManager : MonoBehaviour
{
	/// <summary>
	/// Set only by StartShopScene. Any value other than GameScene or MainMenuScene makes
	/// FinishShopScene do nothing after its first fade.
	/// </summary>
	private SceneEnum prevScene;

	public bool isPopUpMenuActive;

	public void UpdateFrame()
	{
		// Movement runs only when neither this stage's popup nor the UI popup manager's popup is
		// open. If only the manager's popup is open, neither script gets the frame.
		if (!isPopUpMenuActive && !Accessor.UIManagerScript.popUpManager.isPopUpActive)
		{
			Accessor.StoreMovementScript.UpdateFrame();
		}
		else if (isPopUpMenuActive)
		{
			Accessor.StorePopUpScript.UpdateFrame();
		}
	}

	public IEnumerator StartShopScene(SceneEnum prevScene)
	{
		this.prevScene = prevScene;
		Accessor.MoveDrawingObjectScript.StartScene();
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		if (prevScene == SceneEnum.GameScene)
		{
			// Coming from the game scene, these five game UI objects move to layer 15.
			// FinishShopScene moves the same five back to layer 14, so the two lists must stay
			// matched.
			Utilities.SetLayerRecursively(Accessor.UIButtonManagerScript.GetUIElement(UIElementEnum.ButtonHome).gameObject, 15);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.LevelAndBest).gameObject, 15);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText).gameObject, 15);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.SSPlane).gameObject, 15);
			Utilities.SetLayerRecursively(Accessor.UIManagerScript.gameUIScript.GameOverUI, 15);
		}
		Accessor.SceneManagerScript.ChangeCamera(Accessor.ShopSceneMainCamera.camera);
		Accessor.StoreScript.InitStoreContainerPosition();
		Accessor.StoreScript.InitItemAmounts();
		Accessor.UIManagerScript.shopUIScript.SetShopUI();
		Accessor.StoreScript.SetStarCount(Accessor.UserScript.totalSparkCount);
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.Out));
		// Started without yield, so this coroutine ends while the shop UI is still loading.
		StartCoroutine(Accessor.UIManagerScript.LoadShopUI());
	}

	public IEnumerator FinishShopScene()
	{
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		StartCoroutine(Accessor.UIManagerScript.UnloadShopUI());
		if (prevScene == SceneEnum.GameScene)
		{
			Accessor.SceneManagerScript.ChangeCamera(Accessor.GameSceneMainCamera.camera);
			Utilities.SetLayerRecursively(Accessor.UIButtonManagerScript.GetUIElement(UIElementEnum.ButtonHome).gameObject, 14);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.LevelAndBest).gameObject, 14);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText).gameObject, 14);
			Utilities.SetLayerRecursively(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.SSPlane).gameObject, 14);
			Utilities.SetLayerRecursively(Accessor.UIManagerScript.gameUIScript.GameOverUI, 14);
			Accessor.UIManagerScript.gameUIScript.CalculateShopNotificationAmount();
			Accessor.SceneManagerScript.currentSceneType = SceneEnum.GameScene;
			yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.Out));
		}
		else if (prevScene == SceneEnum.MainMenuScene)
		{
			// The main menu load is asked not to fade, because the screen was already faded at the
			// top of this method.
			Accessor.SceneManagerScript.Load(SceneEnum.MainMenuScene, isFade: false, isAds: false);
		}
	}
}

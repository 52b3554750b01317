/*
 * Builds and tears down the shop's UI scene through the global UI element manager. SetShopUI
 * registers the shop scene with its back button and star counter, places and activates them, and
 * starts the objective message display. LoadShopUI then slides the shop buttons in one after
 * another. UnloadShopUI deactivates the shop elements, restores the game-over scene's element list
 * when the shop was opened from the game scene, and stops the messages.
 */
using UnityEngine;
using System.Collections;

public class ShopUIScript : MonoBehaviour 
{
	#region PUBLIC VARIABLE ACCESSORS
	
	public ShowMessageScript showMessageScript;
	
	#endregion
	
	void Start () 
	{
		InitObjects();
	}
	
	private void InitObjects()
	{
		// The message display is found through the objective notification element, so that element
		// must exist before Start runs.
		showMessageScript = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ObjectiveNotification).GetComponent<ShowMessageScript>();
	}
	
	public void SetShopUI()
	{
		// The scene must be set before generic elements are added, because they are added to the
		// current scene's element list.
		Accessor.UIElementManagerScript.SetCurUIScene(UIElementManager.UISceneEnum.Shop, this.gameObject);
		
		Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.ButtonBack);
		Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.StarCounter);
		
		Accessor.UIManagerScript.gameUIScript.MakeStarVisible();
			
		// Placing comes before activating, so elements appear already at their positions.
		Accessor.UIElementManagerScript.PlaceUIElements();
		Accessor.UIElementManagerScript.ActivateCurUIElements();
		
		showMessageScript.StartShowingMessage();
	}
	
	public IEnumerator LoadShopUI()
	{
		yield return StartCoroutine(MoveButtonsToOriginalPos());
	}

	public IEnumerator UnloadShopUI()
	{
		Accessor.UIElementManagerScript.DeactivateCurUIElements();
		
		// Only when returning to the game scene is the game-over element set rebuilt; the elements
		// are registered here but not placed or activated.
		if(Accessor.SceneManagerScript.prevSceneType == SceneEnum.GameScene)
		{
			Accessor.UIElementManagerScript.SetCurUIScene(UIElementManager.UISceneEnum.GameOver, Accessor.UIManagerScript.gameUIScript.GameOverUI);
		
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.ButtonHome);
			
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.Level);
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.Best);
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.LevelAndBest);
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.TutorialText);
			Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.SSPlane);
			
			// Clearing this flag lets the button manager accept a new action once the shop is
			// closed.
			Accessor.UIButtonManagerScript.IsActionPerforming = false;
		}
		
		// Stopping also clears the queued messages, so none carry over to the next scene.
		showMessageScript.StopShowingMessage();
		yield return null;
	}
	
	/// <summary>
	/// Each button starts its slide 0.1 seconds after the previous one, so the sixth starts 0.5
	/// seconds after the first; the coroutine ends when the back button's move finishes.
	/// </summary>
	private IEnumerator MoveButtonsToOriginalPos()
	{
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.GetMoreButton, ButtonMovePos.OriginalPos, null, true));
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.PowerUpsButton, ButtonMovePos.OriginalPos, null, true));
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.UpgradesButton, ButtonMovePos.OriginalPos, null, true));
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.CustomizationButton, ButtonMovePos.OriginalPos, null, true));
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.CompanionButton, ButtonMovePos.OriginalPos, null, true));
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ColorButton, ButtonMovePos.OriginalPos, null, true));
	
		yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonBack, ButtonMovePos.OriginalPos, null, true));
	}
}

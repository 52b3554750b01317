/*
 * Sets up the species screen's UI scene with a back button, then slides the back button and the
 * Facebook and Twitter share buttons into place; unloading only deactivates the current elements.
 */
using UnityEngine;
using System.Collections;

public class SpeciesUIScript : MonoBehaviour 
{
	public IEnumerator LoadSpeciesUI()
	{
		Accessor.UIElementManagerScript.SetCurUIScene(UIElementManager.UISceneEnum.Species, this.gameObject);
		
		Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.ButtonBack);
		
		Accessor.UIElementManagerScript.PlaceUIElements();
		Accessor.UIElementManagerScript.ActivateCurUIElements();

		// The load ends when the Twitter share button's move finishes; the other two start at the
		// same time.
		yield return StartCoroutine(MoveButtonsToOriginalPos());
	}

	public IEnumerator UnloadSpeciesUI()
	{
		Accessor.UIElementManagerScript.DeactivateCurUIElements();
		
		yield return null;
	}
	
	private IEnumerator MoveButtonsToOriginalPos()
	{
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonBack, ButtonMovePos.OriginalPos, null, true));
		
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSpeciesOnFB, ButtonMovePos.OriginalPos, null, true));
		
		yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ShareSpeciesOnTwitter, ButtonMovePos.OriginalPos, null, true));
	}
}

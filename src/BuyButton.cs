/*
 * Shop purchase button that, while the shop scene shows no pop-up, polls the mouse each frame to
 * press, release and fire its action. A press starts only inside the sprite's bounds. The action
 * runs on mouse release while a raycast still hits the button. It spends the Sparks count stored
 * in PlayerPrefs to buy ParentItem, selects an item already bought, or opens a pop-up asking for
 * more stars.
 */
using System;
using UnityEngine;
using System.Linq;

public class BuyButton : MenuButton
{
    public float Price;
    public string Type;
    public StoreItem ParentItem;

    /// <summary>
    /// Offsets and duration passed to the UI button manager for both the press and the release
    /// animation.
    /// </summary>
    public float YmoveTo = -0.2f;
    public float ZmoveTo = 0.1f;
    public float ScaleTime = 0.1f;
    public float PriceDisableAlpha = 0.25f;

    public tk2dSprite buttonBgSprite;
    public tk2dSprite StarSprite;
    public tk2dTextMesh PriceSprite;
    public tk2dTextMesh SelectText;

    private GameObject _activeButton;

    private float maxDistanceForPress = 0.1f;
    private Vector3 startPos;

    private void Awake()
    {
        // Looks up the children named star, price and Select, overwriting any references set on
        // the component.
        buttonBgSprite = GetComponent<tk2dSprite>();
        StarSprite = transform.FindChild("star").GetComponent<tk2dSprite>();
        PriceSprite = transform.FindChild("price").GetComponent<tk2dTextMesh>();
        SelectText = transform.FindChild("Select").GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        if (Accessor.SceneManagerScript.currentSceneType == SceneEnum.ShopScene && !Accessor.ShopStageManagerScript.isPopUpMenuActive)
            CheckInput();
    }

    void CheckInput()
    {
        //if Clicked
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        //if Pressed
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            Vector3 pos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Replaces z with the button's own depth so the bounds test compares only the
            // pointer's x and y.
            pos = new Vector3(pos.x, pos.y, transform.position.z);

            if (Input.GetMouseButtonDown(0))
            {
                // A selected item that is not purchasable ignores presses.
                if (ParentItem.canBePurchased || !ParentItem.isSelected)
                {
                    if (gameObject.renderer.bounds.Contains(pos))
                    {
                        Accessor.StoreMovementScript.isBuyButtonPressed = true;
                        _activeButton = gameObject;
                        Accessor.UIButtonManagerScript.ButtonPressed(gameObject, YmoveTo, ZmoveTo, ScaleTime, "linear");
                    }
                }
            }
            // Runs before the release block below, so on the mouse-up frame the action fires while
            // the button still counts as held.
            if (_activeButton != null)
                if ((Input.GetMouseButtonUp(0)) && (Utilities.RayCastToButtons(gameObject, Accessor.SceneManagerScript.MainCamera)))
                {
                    ButtonAction();
                }

            if (_activeButton != null)
            {
                // Dragging off the button while holding cancels without firing, and any mouse up
                // ends the press.
                if (((Input.GetMouseButton(0)) && (Utilities.RayCastToButtons(gameObject, Accessor.SceneManagerScript.MainCamera) == false)) || (Input.GetMouseButtonUp(0)))
                {
                    Accessor.StoreMovementScript.isBuyButtonPressed = false;
                    _activeButton = null;
                    Accessor.UIButtonManagerScript.ButtonReleased(gameObject, YmoveTo, ZmoveTo, ScaleTime, "linear");
                }
            }
        }
    }

    public void SetStarAndPrice(bool isActive)
    {
        StarSprite.gameObject.SetActive(isActive);
        PriceSprite.gameObject.SetActive(isActive);
    }

    public void SetSelectedText(bool isActive)
    {
        SelectText.gameObject.SetActive(isActive);
    }

    public override void ButtonAction()
    {
        int currentSparkCount = PlayerPrefs.GetInt("Sparks");
        // && binds tighter than ||, so this reads: (enough sparks and purchasable) or already
        // bought, and in both cases not already selected.
        if (((currentSparkCount >= Price) && (ParentItem.canBePurchased) || (ParentItem.isBought)) && (!ParentItem.isSelected))
        {
            if (!ParentItem.isBought)
            {
                // Price is a float and the difference is truncated to int, e.g. 500 sparks and
                // price 120 leave 380.
                int newCount = (int)(PlayerPrefs.GetInt("Sparks") - Price);
                Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", newCount);

                Accessor.UserScript.SetTotalSparkCount(newCount);
                Accessor.StoreScript.SetStarCount(newCount);
            }
            Accessor.SoundManagerScript.PlayPurchased();
            // Runs both for a fresh purchase and for selecting an owned item.
            ParentItem.BuyLocalItem();
        }
        else if ((currentSparkCount < Price) && (ParentItem.canBePurchased))
        {
            // The pop-up receives the price truncated to int.
            StartCoroutine(Accessor.UIManagerScript.popUpManager.ActivatePopUp(PopUpReasonEnum.buyMoreStar, (int)Price));
        }
    }
}

/*
 * Loads pop-up definitions from the "PopUpReasons" XML resource and shows one of three templates
 * for a given reason. The templates are a shop-item offer or a star-pack offer (both template 1),
 * a reward collection (template 2) and a companions prompt (template 3). ActivatePopUp fills the
 * chosen template, scales it in, and waits until isPopUpActive is cleared. That happens in
 * ClosePopUpScreen, which the button handlers Purchase, Skip, Collect and CheckCompanion start.
 * Setup stores the chosen definition, template, store item or product, and reason in fields, and
 * the handlers read them later. A template left null means no pop-up is shown.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Prime31.GoKitLite;
using System;

public class PopUpObject
{
    /// <summary>
    /// Must match a PopUpReasonEnum name exactly. For shop items it also matches the store item's
    /// Title and the PlayerPrefs key that holds the item's level.
    /// </summary>
    public string reasonName;
    public PopUpReasonEnum popUpReason;
    public string description;
    public string templateType;
    /// <summary>
    /// Kept as text and null when the XML has no rewardAmount attribute; CollectProgress parses it
    /// with int.Parse.
    /// </summary>
    public string rewardAmount;

    public PopUpObject(string reasonName, PopUpReasonEnum popUpReason, string description, string templateType)
    {
        this.reasonName = reasonName;
        this.popUpReason = popUpReason;
        this.description = description;
        this.templateType = templateType;
    }
}

public class PopUpManager : MonoBehaviour
{
    /// <summary>
    /// Used as the duration of the scale-in tween and as the wait after both opening and closing.
    /// </summary>
    public float popUpTime;
    public float closeTime;
    /// <summary>
    /// Each template is reset to this scale before opening, so the tween grows it from here to 1.
    /// </summary>
    public float initScale;

    private PopUpObject _targetPopUpObject;
    private GameObject _targetPopUpTemplate;

    private List<PopUpObject> _popUpObjectList;

    /// <summary>
    /// A pop-up percentage: a shop-item pop-up shows only when the random draw is not above this
    /// value.
    /// </summary>
    public float popUpPossibility;

    public GameObject popUpTemplate1;
    public tk2dTextMesh t1descriptionText;
    public tk2dSprite t1bubbleSprite;
    public tk2dSprite t1starSprite;
    public tk2dSprite t1shopItemIconSprite;
    public tk2dSprite t1productIconSprite;
    public GameObject t1buttonPay;
    public tk2dTextMesh t1shopItemPriceText;
    public tk2dTextMesh t1productPriceText;
    public GameObject t1buttonCancel;
    public List<tk2dSprite> t1lvlSpriteList;

    public GameObject popUpTemplate2;
    public tk2dTextMesh t2descriptionText;
    public tk2dTextMesh t2starCountText;
    public GameObject t2buttonCollect;

    public GameObject popUpTemplate3;
    public tk2dTextMesh t3descriptionText;
    public GameObject t3buttonCheck;
    public GameObject t3buttonSkip;

    /// <summary>
    /// True from the start of the scale-in until ClosePopUpScreen ends; WaitForPopUpClose polls it.
    /// </summary>
    public bool isPopUpActive;

    private StoreItem _tempStoreItem;
    private StoreKitProduct _tempProduct;

    /// <summary>
    /// Kept so that ClosePopUpScreen can leave the action lock alone for the star-pack offer.
    /// </summary>
    private PopUpReasonEnum _curPopUpReason;

    void Awake()
    {
        LoadPopUpReasonFromXML();
    }

    private void LoadPopUpReasonFromXML()
    {
        _popUpObjectList = new List<PopUpObject>();

        TextAsset tempTextAsset = Resources.Load("PopUpReasons") as TextAsset;
        XDocument popUpReasonsDoc = XDocument.Parse(tempTextAsset.ToString());

        // Each template's reasons take that template's name. A missing name or description
        // attribute makes .Value throw NullReferenceException. A reason name that is not an enum
        // member makes IdentifyPopUpReasonEnum throw.
        for (int i = 0; i < popUpReasonsDoc.Descendants("template").Count(); i++)
        {
            XElement templateElement = popUpReasonsDoc.Descendants("template").ElementAt(i);
            string templateName = templateElement.Attribute("name").Value;

            for (int j = 0; j < templateElement.Descendants("reason").Count(); j++)
            {
                XElement reasonElement = templateElement.Descendants("reason").ElementAt(j);
                string reason = reasonElement.Attribute("name").Value;
                string description = reasonElement.Attribute("description").Value;

                PopUpObject tempPopUpObject = new PopUpObject(reason, IdentifyPopUpReasonEnum(reason), description, templateName);

                // The explicit string cast gives null for a missing attribute instead of throwing,
                // so rewardAmount stays null.
                if ((string)reasonElement.Attribute("rewardAmount") != null)
                    tempPopUpObject.rewardAmount = reasonElement.Attribute("rewardAmount").Value;

                _popUpObjectList.Add(tempPopUpObject);
            }
        }
    }

    public IEnumerator ActivatePopUp(PopUpReasonEnum popUpReason, int amount = 0)
    {
        // Cleared first so that WaitForPopUpClose cannot return early because of an earlier
        // pop-up's state.
        isPopUpActive = false;
        SetProperTemplate(popUpReason, amount);
        // A setup method sets the template to null to skip the pop-up; the coroutine then ends
        // without showing anything.
        if (_targetPopUpTemplate != null)
        {
            yield return StartCoroutine(PopUpScreen());

            yield return StartCoroutine(WaitForPopUpClose());
        }
    }

    private void SetProperTemplate(PopUpReasonEnum popUpReason, int amount)
    {
        // First throws InvalidOperationException when no XML definition has this reason.
        _targetPopUpObject = _popUpObjectList.First(val => val.popUpReason == popUpReason);
        _curPopUpReason = popUpReason;

        switch (popUpReason)
        {
            case PopUpReasonEnum.bullet_time:
            case PopUpReasonEnum.combo_machine:
            case PopUpReasonEnum.twinkle:
            case PopUpReasonEnum.energize:
            case PopUpReasonEnum.magnet:
                SetShopItemTemplate();
                break;
            case PopUpReasonEnum.objectiveCompleted:
                SetCollectRewardTemplate();
                break;
            case PopUpReasonEnum.buyMoreStar:
                SetBuyMoreStarsTemplate(amount);
                break;
            case PopUpReasonEnum.checkCompanions:
                SetCheckCompanionsTemplate();
                break;
        }
    }

    private void SetShopItemTemplate()
    {
        // First throws when no store item has a Title equal to the reason name.
        _tempStoreItem = Accessor.StoreScript.storeItemList.First(val => val.ItemInfo.Title == _targetPopUpObject.reasonName);

        float rndValue = Utilities.NextInt(0, 101);
        // With popUpPossibility 30, a draw of 31 skips the pop-up and a draw of 30 shows it. The
        // action lock is released on every skip, because no close will run to release it.
        if (rndValue > popUpPossibility)
        {
            _targetPopUpTemplate = null;
            Accessor.UIButtonManagerScript.IsActionPerforming = false;

            return;
        }

        // Also skipped when the player cannot afford the item or it is at level 3. For example, 40
        // sparks against a CurPrice of "50" skips it.
        if (Accessor.UserScript.totalSparkCount < int.Parse(_tempStoreItem.ItemInfo.CurPrice) || _tempStoreItem.itemLevel == 3)
        {
            _targetPopUpTemplate = null;
            Accessor.UIButtonManagerScript.IsActionPerforming = false;

            return;
        }

        _targetPopUpTemplate = popUpTemplate1;

        // The text key is built from the title; the title "magnet" gives "POP_UP_MAGNET".
        string proMessage = ("POP_UP_" + _tempStoreItem.ItemInfo.Title.ToUpper()).GetTextWithProperLanguage();
        proMessage = Utilities.ToTitleCase(proMessage, Utilities.TitleCase.All);

        t1descriptionText.text = proMessage;

        // Template 1 is shared with the star-pack offer, so every renderer is set each time: the
        // shop parts on and the product parts off.
        t1bubbleSprite.renderer.enabled = true;
        t1bubbleSprite.spriteId = _tempStoreItem.bubbleSprite.spriteId;

        t1shopItemIconSprite.renderer.enabled = true;
        t1shopItemIconSprite.spriteId = _tempStoreItem.iconSprite.spriteId;

        t1shopItemPriceText.renderer.enabled = true;
        t1shopItemPriceText.text = _tempStoreItem.ItemInfo.CurPrice;

        t1starSprite.renderer.enabled = true;

        t1productIconSprite.renderer.enabled = false;
        t1productPriceText.renderer.enabled = false;

        // All level markers are hidden first, then the first N are shown, where N is the stored
        // level. A level of 2 lights entries 0 and 1.
        foreach (tk2dSprite item in t1lvlSpriteList)
        {
            item.gameObject.SetActive(false);
        }

        if (_tempStoreItem.ItemInfo.CategoryType == "upgrade")
        {
            int upgradeLevel = PlayerPrefs.GetInt(_targetPopUpObject.reasonName, 0);
            if (_targetPopUpObject.reasonName != "starry")
            {
                for (int i = 0; i < upgradeLevel; i++)
                {
                    t1lvlSpriteList[i].gameObject.SetActive(true);
                }
            }
        }

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.PopUpTemplate1);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1popUpBuyButton);

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1popUpSkipButton);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1watchmoviebutton);


        // The scale is reset before activation, so the pop-up starts small for the tween in
        // PopUpScreen.
        popUpTemplate1.transform.localScale = new Vector3(initScale, initScale, 1f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.PopUpTemplate1).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpBuyButton).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpSkipButton).ActivateUIElement();

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpBuyButton).isAvailable = true;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpSkipButton).isAvailable = true;

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1watchmoviebutton).isAvailable = true;
    }

    private void SetBuyMoreStarsTemplate(int targetAmount)
    {
        _targetPopUpTemplate = popUpTemplate1;

        // The shortfall is targetAmount minus the current sparks.
        int tempMoneyAmount = targetAmount - Accessor.UserScript.totalSparkCount;
        _tempProduct = null;
        // Picks the first IAP product, in list order, whose Amount covers the shortfall. With a
        // target of 120 and 50 sparks the shortfall is 70, so packs of 50, 100 and 500 in that
        // order give 100. It is the smallest qualifying pack only if the list is in ascending
        // order.
        foreach (StoreKitProduct item in Accessor.StorePopUpScript.storekitItemsScript.ProductList.Where(val => val.Type == StoreKitItemType.IAP))
        {
            if (int.Parse(item.Amount) >= tempMoneyAmount)
            {
                _tempProduct = item;
                break;
            }
        }

        if (_tempProduct == null)
        {
            _targetPopUpTemplate = null;
            Accessor.UIButtonManagerScript.IsActionPerforming = false;

            return;
        }

        foreach (tk2dSprite item in t1lvlSpriteList)
        {
            item.gameObject.SetActive(false);
        }

        // The text key comes from the reason name, and its "{stars}" placeholder is replaced with
        // the pack's Amount.
        string proMessage = ("POP_UP_" + _targetPopUpObject.reasonName.ToUpper()).GetTextWithProperLanguage();
        // Setup stops above when no pack covers the shortfall, so _tempProduct is set here.
        proMessage = proMessage.Replace("{stars}", _tempProduct.Amount);
        proMessage = Utilities.ToTitleCase(proMessage, Utilities.TitleCase.All);

        t1descriptionText.text = proMessage;

        t1productPriceText.renderer.enabled = true;
        t1productPriceText.text = _tempProduct.Price;

        t1productIconSprite.renderer.enabled = true;

        t1starSprite.renderer.enabled = false;
        t1bubbleSprite.renderer.enabled = false;

        t1shopItemIconSprite.renderer.enabled = false;
        t1shopItemPriceText.renderer.enabled = false;

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.PopUpTemplate1);
        
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1popUpBuyButton);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1popUpSkipButton);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t1watchmoviebutton);

        popUpTemplate1.transform.localScale = new Vector3(initScale, initScale, 1f);
        // Disables every element of the current UI, including those just added; only the three
        // pop-up buttons are then made available again below.
        Accessor.UIElementManagerScript.SetCurUIElementsAvailable(false);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.PopUpTemplate1).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpBuyButton).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpSkipButton).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1watchmoviebutton).ActivateUIElement();

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpBuyButton).isAvailable = true;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1popUpSkipButton).isAvailable = true;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t1watchmoviebutton).isAvailable = true;
    }

    private void SetCollectRewardTemplate()
    {
        // The reward text is the raw rewardAmount attribute from the XML.
        _targetPopUpTemplate = popUpTemplate2;

        string proMessage = ("POP_UP_" + _targetPopUpObject.reasonName.ToUpper()).GetTextWithProperLanguage();
        proMessage = Utilities.ToTitleCase(proMessage, Utilities.TitleCase.All);
        t2descriptionText.text = proMessage;

        t2starCountText.text = _targetPopUpObject.rewardAmount;

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.PopUpTemplate2);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t2popUpCollectButton);

        popUpTemplate2.transform.localScale = new Vector3(initScale, initScale, 1f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.PopUpTemplate2).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t2popUpCollectButton).ActivateUIElement();

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t2popUpCollectButton).isAvailable = true;
    }

    private void SetCheckCompanionsTemplate()
    {
        _targetPopUpTemplate = popUpTemplate3;
        // Unlike the other templates, this one shows the XML description directly instead of a
        // localized key.
        t3descriptionText.text = _targetPopUpObject.description;

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.PopUpTemplate3);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t3popUpCheckButton);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.t3popUpSkipButton);

        popUpTemplate3.transform.localScale = new Vector3(initScale, initScale, 1f);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.PopUpTemplate3).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t3popUpCheckButton).ActivateUIElement();
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t3popUpSkipButton).ActivateUIElement();

        Accessor.UIElementManagerScript.SetCurUIElementsAvailable(false);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t3popUpCheckButton).isAvailable = true;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.t3popUpSkipButton).isAvailable = true;
    }

    private IEnumerator PopUpScreen()
    {
        isPopUpActive = true;

        Vector3 targetScale = new Vector3(1f, 1f, 1f);

        // The template's children are enabled before the tween, so the pop-up is visible while it
        // grows.
        _targetPopUpTemplate.SetActiveImmediateChildren(true);

        GoKitLite.instance.scaleTo(_targetPopUpTemplate.transform, popUpTime, targetScale, 0f, GoKitLiteEasing.Exponential.EaseOut);

        yield return new WaitForSeconds(popUpTime);
        // The action lock is released only after the full tween time, so button actions are held
        // until the pop-up has opened.
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// This is the only place that clears isPopUpActive and makes the current UI's elements
    /// available again, so every handler path ends here.
    /// </summary>
    public IEnumerator ClosePopUpScreen()
    {
        yield return new WaitForSeconds(0.3f);

        Vector3 targetScale = new Vector3(0.001f, 0.001f, 0.001f);

        GoKitLite.instance.scaleTo(_targetPopUpTemplate.transform, closeTime, targetScale, 0f, GoKitLiteEasing.Linear.EaseNone);

        // The wait uses popUpTime rather than closeTime, so the flag clears 0.3 + popUpTime
        // seconds after the call, whatever closeTime is.
        yield return new WaitForSeconds(popUpTime);

        // For buyMoreStar the action lock is left as it is.
        if (_curPopUpReason != PopUpReasonEnum.buyMoreStar)
            Accessor.UIButtonManagerScript.IsActionPerforming = false;

        isPopUpActive = false;
        Accessor.UIElementManagerScript.SetCurUIElementsAvailable(true);
    }

    private IEnumerator WaitForPopUpClose()
    {
        // Polls once per frame, which keeps ActivatePopUp running until the pop-up has closed.
        while (isPopUpActive)
        {
            yield return null;
        }
    }

    public void Purchase()
    {
        // Reasons other than the five shop items and buyMoreStar do nothing here.
        switch (_targetPopUpObject.popUpReason)
        {
            case PopUpReasonEnum.bullet_time:
            case PopUpReasonEnum.combo_machine:
            case PopUpReasonEnum.twinkle:
            case PopUpReasonEnum.energize:
            case PopUpReasonEnum.magnet:
                StartCoroutine(PurchaseStoreItemProgress());
                break;
            case PopUpReasonEnum.buyMoreStar:
                StartCoroutine(PurchaseStoreKitProduct());
                break;
        }
    }

    private IEnumerator PurchaseStoreItemProgress()
    {
        // The price is subtracted from the stored "Sparks" value, not from UserScript. The float
        // result is truncated: 250 - "100" gives 150. The new count is then written to
        // PlayerPrefs, the user and the store.
        int newStarCount = (int)(PlayerPrefs.GetInt("Sparks") - float.Parse(_tempStoreItem.ItemInfo.CurPrice));
        Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", newStarCount);
        Accessor.UserScript.SetTotalSparkCount(newStarCount);
        Accessor.StoreScript.SetStarCount(newStarCount);
        Accessor.SoundManagerScript.PlayPurchased();

        _tempStoreItem.BuyLocalItem();

        // The level is read again after BuyLocalItem, so the markers show the value stored by the
        // purchase.
        if (_tempStoreItem.ItemInfo.CategoryType == "upgrade")
        {
            int itemLevel = PlayerPrefs.GetInt(_targetPopUpObject.reasonName, 0);
            if (_targetPopUpObject.reasonName != "starry")
            {
                for (int i = 0; i < itemLevel; i++)
                {
                    t1lvlSpriteList[i].gameObject.SetActive(true);
                }
            }
        }


        yield return new WaitForSeconds(0.3f);

        StartCoroutine(ClosePopUpScreen());
    }

    private IEnumerator PurchaseStoreKitProduct()
    {
        // The pop-up starts closing 0.3 s after the purchase call, without awaiting any result
        // from it.
        Accessor.StorePopUpScript.storekitItemsScript.InitiateXTPurchase(_tempProduct);

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(ClosePopUpScreen());
    }

    public void Skip()
    {
        StartCoroutine(ClosePopUpScreen());
        // The lock is released at once, even for buyMoreStar, which ClosePopUpScreen itself leaves
        // locked.
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public void Collect()
    {
        StartCoroutine(CollectProgress());
    }

    private IEnumerator CollectProgress()
    {
        // The reward count runs to completion before closing. int.Parse throws if this reason's
        // XML had no rewardAmount.
        yield return StartCoroutine(Accessor.UIManagerScript.gameOverProgressScript.CountRewardStarStep(int.Parse(_targetPopUpObject.rewardAmount)));

        StartCoroutine(ClosePopUpScreen());
    }

    public void CheckCompanion()
    {
        StartCoroutine(CheckCompanionProgress());
    }

    private IEnumerator CheckCompanionProgress()
    {
        // The pop-up closes fully first. The section is then set before the shop scene loads, so
        // GoToSelectedSection has a target.
        yield return StartCoroutine(ClosePopUpScreen());

        Accessor.StoreMovementScript.selectedStoreSectionEnum = StoreSectionEnum.Companions;
        yield return StartCoroutine(Accessor.SceneManagerScript.LoadScene(SceneEnum.ShopScene, false, true));
        yield return StartCoroutine(Accessor.StoreMovementScript.GoToSelectedSection());
    }

    public PopUpReasonEnum IdentifyPopUpReasonEnum(string popUpReason)
    {
        // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
        // member, such as "Magnet" when the member is magnet.
        return (PopUpReasonEnum)Enum.Parse(typeof(PopUpReasonEnum), popUpReason);
    }
}

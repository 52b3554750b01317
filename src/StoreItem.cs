/*
 * Drives one entry in the in-game store: it shows the item's name, description, price and level,
 * and carries out a purchase. Awake finds the child sprites and text meshes by fixed names and
 * child indexes. SetItemInfo then fills in the text, adds a BuyButton to the pay button, lays out
 * the button and sets the starting purchase state. Costume, color, companion and skip-objective
 * entries build their visuals from prefabs instead of the bubble icon. Start relies on SetItemInfo
 * having already set ItemInfo and payButtonScript. After that, BuyLocalItem saves the purchase
 * through PlayerPrefs and keeps the canBePurchased, isSelected and isBought flags and the pay
 * button in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class StoreItem : MonoBehaviour
{

    /// <summary>
    /// World-space vertical gap that SetItemInfo leaves between the name text and the description
    /// text.
    /// </summary>
    public float titleDescriptionInterval;
    public ItemInfo ItemInfo;
    /// <summary>
    /// Set once the entry is owned: a costume, color or companion that has been bought or is in
    /// use.
    /// </summary>
    public bool isBought;
    /// <summary>
    /// Saved count or level read from PlayerPrefs under the item title: upgrade level for upgrades,
    /// stock count for pickups.
    /// </summary>
    public int itemLevel;
    public tk2dSprite iconSprite;
    public tk2dSprite bubbleSprite;
    public tk2dSprite starSprite;
    public List<tk2dSprite> lvlSpriteList;
    public tk2dTextMesh itemNameTextMesh;
    public tk2dTextMesh itemNameShadow;
    public tk2dTextMesh itemDescTextMesh;
    public tk2dTextMesh itemDescShadow;
    public tk2dTextMesh itemPriceTextMesh;
    public tk2dTextMesh itemLevelTextMesh;
    /// <summary>
    /// Only assigned by SetLumPrefab, SetCompanionPrefab and SetColorPrefab, so only those entries
    /// can go through BuyNewLumOrColor.
    /// </summary>
    GameObject selectedTag;
    GameObject payButton;
    tk2dSlicedSprite payButtonSprite;
    GameObject itemLevelObject;
    public BuyButton payButtonScript;
    BoxCollider payButtonCollider;

    /// <summary>
    /// Cleared by DeactivatePayButton. Set again by the code that shows the button, because
    /// ActivatePayButton does not touch it.
    /// </summary>
    public bool canBePurchased;
    /// <summary>
    /// Set by DeactivatePayButton and cleared by ActivatePayButton, so it also becomes true when an
    /// upgrade or pickup reaches its limit.
    /// </summary>
    public bool isSelected;

    void Awake()
    {
        lvlSpriteList = new List<tk2dSprite>();

        bubbleSprite = transform.FindChild("icon_cover").GetComponent<tk2dSprite>();
        iconSprite = bubbleSprite.transform.FindChild("icon").GetComponent<tk2dSprite>();
        lvlSpriteList.Add(bubbleSprite.transform.FindChild("lvl1").GetComponent<tk2dSprite>());
        lvlSpriteList.Add(bubbleSprite.transform.FindChild("lvl2").GetComponent<tk2dSprite>());
        lvlSpriteList.Add(bubbleSprite.transform.FindChild("lvl3").GetComponent<tk2dSprite>());
        // Under itemDetails, child 1 is the name and child 0 the description. Each one's first
        // child is its shadow copy.
        GameObject itemNameTextMeshParentTemp = transform.FindChild("itemDetails").GetChild(1).gameObject;
        itemNameTextMesh = itemNameTextMeshParentTemp.GetComponent<tk2dTextMesh>();
        itemNameShadow = itemNameTextMeshParentTemp.transform.GetChild(0).
            GetComponent<tk2dTextMesh>();
        GameObject itemDescTextMeshParentTemp = transform.FindChild("itemDetails").GetChild(0).gameObject;
        itemDescTextMesh = itemDescTextMeshParentTemp.GetComponent<tk2dTextMesh>();
        itemDescShadow = itemDescTextMeshParentTemp.transform.GetChild(0).
            GetComponent<tk2dTextMesh>();
        // The pay button is the first child of ButtonPay, and the price text and star icon sit
        // under it.
        payButton = transform.FindChild("ButtonPay").GetChild(0).gameObject;
        payButtonSprite = payButton.GetComponent<tk2dSlicedSprite>();
        itemPriceTextMesh = payButton.transform.FindChild("price").GetComponent<tk2dTextMesh>();
        starSprite = payButton.transform.FindChild("star").GetComponent<tk2dSprite>();

        itemLevelObject = transform.FindChild("itemlevel").gameObject;
        itemLevelTextMesh = itemLevelObject.transform.GetChild(0).GetComponent<tk2dTextMesh>();
    }
    // Use this for initialization
    void Start()
    {
        InitItem();
    }

    void InitItem()
    {
        // Parses the price string that SetItemInfo or InitItemAmountOrLevel stored.
        payButtonScript.Price = float.Parse(ItemInfo.CurPrice);
        payButtonScript.ParentItem = this;
    }

    /// <summary>
    /// Fills the entry from itemInfo. The order matters: payButtonScript has to exist before the
    /// layout, level and prefab steps run, because each of them uses it.
    /// </summary>
    public void SetItemInfo(ItemInfo itemInfo)
    {
        ItemInfo = itemInfo;
        string str = string.Empty;
        Transform prevTransform = itemNameTextMesh.transform;

        // The name is looked up with the uppercased title as the key, and the description with
        // that key plus _DESC.
        str = ItemInfo.Title.ToUpper().GetTextWithProperLanguage();
        str = str.FirstLetterToUpper();

        itemNameTextMesh.SetAndCommitText(str);
        itemNameShadow.SetAndCommitText(str);

        // Places the description a fixed distance below the name. Only y changes, x and z stay as
        // they are.
        Vector3 newPos = itemDescTextMesh.transform.position;
        newPos.y = prevTransform.position.y - titleDescriptionInterval;
        itemDescTextMesh.transform.position = newPos;

        str = (ItemInfo.Title.ToUpper() + "_DESC").GetTextWithProperLanguage();
        // For Russian, German and Italian only the first letter is capitalised. Every other
        // language capitalises each word.
        if (Language.CurrentLanguage() == LanguageCode.RU ||
            Language.CurrentLanguage() == LanguageCode.DE ||
            Language.CurrentLanguage() == LanguageCode.IT)
        {
            str = str.ToTitleCase(Utilities.TitleCase.First);
        }
        else
        {
            str = str.ToTitleCase(Utilities.TitleCase.All);
        }

        itemDescTextMesh.SetAndCommitText(str);
        itemDescShadow.SetAndCommitText(str);
        itemPriceTextMesh.SetAndCommitText(ItemInfo.CurPrice);


        // A new BuyButton component is added every time this runs.
        payButtonScript = payButton.gameObject.AddComponent<BuyButton>();
        payButtonScript.SetSelectedText(false);

        ScalePayButtonToDevice();
        // Needs the price text already committed, because the text bounds set the width of the
        // star-and-price group.
        SetStarAndPricePositions();

        // Decides whether the pay button shows, and sets the upgrade price from the saved level.
        InitItemAmountOrLevel();

        string iconName = string.Empty;

        //SPECIAL ITEMS
        if (itemInfo.CategoryType == "pickup")
        {
            bubbleSprite.spriteId = iconSprite.GetSpriteIdByName("power_pack_bubble");
        }
        else if (itemInfo.CategoryType == "upgrade")
        {
            if (itemInfo.Title != "starry")
            {
                bubbleSprite.spriteId = iconSprite.GetSpriteIdByName("upgrade_bubble");
            }
            else
            {
                bubbleSprite.spriteId = iconSprite.GetSpriteIdByName("starry_bubble");
            }
        }
        else if (itemInfo.CategoryType == "costumes")
        {
            SetLumPrefab(itemInfo);
            bubbleSprite.gameObject.SetActive(false);
        }
        else if (itemInfo.CategoryType == "colors")
        {
            SetColorPrefab(itemInfo);
            bubbleSprite.gameObject.SetActive(false);
        }
        else if (itemInfo.CategoryType == "companions")
        {
            SetCompanionPrefab(itemInfo);
            bubbleSprite.gameObject.SetActive(false);
        }
        else if (itemInfo.CategoryType == "skipObjective")
        {
            SetSkipObjectivePrefab(itemInfo);
            bubbleSprite.gameObject.SetActive(false);
        }

        // The pickup check comes before the general power_ups case, so a power-up pickup gets the
        // shared pack icon rather than a per-title one.
        if (itemInfo.CategoryName == "power_ups" && itemInfo.CategoryType == "pickup")
        {
            iconName = "pack_lum_icon";
        }
        else if (itemInfo.CategoryName == "power_ups")
        {
            iconName = "power_" + itemInfo.Title;
        }
        else if (itemInfo.CategoryName == "upgrades")
        {
            iconName = "upgrade_" + itemInfo.Title;
        }
        else if (itemInfo.CategoryName == "boosts")
        {
            iconName = "boost_" + itemInfo.Title;
        }

        iconSprite.spriteId = iconSprite.GetSpriteIdByName(iconName);

    }

    void ScalePayButtonToDevice()
    {
    }

    /// <summary>
    /// Centers the star and price as one group inside the pay button, and keeps the price at its
    /// original x offset from the star.
    /// </summary>
    void SetStarAndPricePositions()
    {
        //Setting Star and Price Text
        float itemPriceTextSize = starSprite.renderer.bounds.max.x - itemPriceTextMesh.renderer.bounds.min.x;
        Vector3 sizeOfButton = payButton.renderer.bounds.size;
        float itemPriceDistXBetweenStarSprite = itemPriceTextMesh.transform.position.x - starSprite.transform.position.x;
        float starSize = starSprite.renderer.bounds.max.y - starSprite.renderer.bounds.min.y;
        // Puts the star's right edge at the right end of the centered group. For example, a button
        // with max x 2 and width 2 and a group width of 1 gives (2 - 1) / 2 = 0.5, so the star's
        // right edge lands at 1.5 and its center sits one half-width left of that.
        float starTargetXPos = payButton.renderer.bounds.max.x - ((sizeOfButton.x - itemPriceTextSize) / 2) - (starSprite.renderer.bounds.extents.x);
        // Centers the star vertically in the button with the same formula applied to heights.
        float starTargetYPos = payButton.renderer.bounds.max.y - ((sizeOfButton.y - starSize) / 2) - (starSprite.renderer.bounds.extents.y);

        starSprite.transform.position = new Vector3(starTargetXPos, starTargetYPos, starSprite.transform.position.z);
        Vector3 priceTempPos = itemPriceTextMesh.transform.position;
        // The price moves by the same amount as the star and is raised 0.045 units.
        itemPriceTextMesh.transform.position = new Vector3(starTargetXPos + itemPriceDistXBetweenStarSprite, starTargetYPos + 0.045f, priceTempPos.z);

        //Setting SELECTED text
        float textXPos = payButton.renderer.bounds.max.x - (sizeOfButton.x - (payButtonScript.SelectText.renderer.bounds.size.x)) / 2 - (payButtonScript.SelectText.renderer.bounds.extents.x);
        payButtonScript.SelectText.transform.position = new Vector3(textXPos, starTargetYPos - 0.05f, priceTempPos.z);
    }

    /// <summary>
    /// Reads the saved level, then sets the level display, the price and whether the button is
    /// shown. It hides every level pip first, so running it again starts from a clean state.
    /// </summary>
    public void InitItemAmountOrLevel()
    {
        itemLevel = PlayerPrefs.GetInt(ItemInfo.Title, 0);
        foreach (tk2dSprite sprite in lvlSpriteList)
        {
            sprite.gameObject.SetActive(false);
        }
        if (ItemInfo.CategoryType == "upgrade")
        {
            // The price doubles with each level: price = DefaultPrice * 2^level. A DefaultPrice of
            // 100 at level 2 gives 400.
            ItemInfo.CurPrice = (ItemInfo.DefaultPrice * Mathf.Pow(2, itemLevel)).ToString();
            payButtonScript.Price = float.Parse(ItemInfo.CurPrice);
            itemPriceTextMesh.text = ItemInfo.CurPrice;
            // maxChars is set to the new string length so the whole price fits in the text mesh.
            itemPriceTextMesh.maxChars = ItemInfo.CurPrice.Length;
            itemPriceTextMesh.Commit();
            itemLevelObject.SetActive(false);
            // Starry gets no level pips. Other upgrades light one pip per level.
            if (ItemInfo.Title != "starry")
            {
                for (int i = 0; i < itemLevel; i++)
                {
                    lvlSpriteList[i].gameObject.SetActive(true);
                }
            }

            // Starry can be bought only once. Other upgrades stop at the store's limit, and the
            // button is hidden once the saved level equals that limit.
            int maxLevelOfUpgrade = Accessor.StoreScript.MaxUpgradeLevelLimit;
            if (ItemInfo.Title == "starry")
            {
                maxLevelOfUpgrade = 1;
            }
            if (itemLevel == maxLevelOfUpgrade)
            {
                DeactivatePayButton();
            }
            else
            {
                canBePurchased = true;
                ActivatePayButton();
            }
        }
        else if (ItemInfo.CategoryType == "pickup")
        {
            itemLevelTextMesh.text = itemLevel.ToString();
            // Pickups stop being sold once 99 or more are saved.
            if (itemLevel >= 99)
            {
                DeactivatePayButton();
            }
            else
            {
                canBePurchased = true;
                ActivatePayButton();
            }
        }
        else if (ItemInfo.CategoryType == "costumes" || ItemInfo.CategoryType == "colors" || ItemInfo.CategoryType=="skipObjective" ||
            ItemInfo.CategoryType == "companions")
        {
            itemLevelObject.SetActive(false);
        }

        // Hides the level badge whenever nothing is owned, for every category.
        if (itemLevel == 0)
        {
            itemLevelObject.SetActive(false);
        }

        // Commits the count text set in the pickup branch.
        itemLevelTextMesh.Commit();
    }

    /// <summary>
    /// Runs the effect of a purchase for this entry's category and saves it. It does not touch the
    /// price paid.
    /// </summary>
    public void BuyLocalItem()
    {

        // The time of the first purchase is saved. The second purchase reports the minutes since
        // the first, and later purchases send only the item-name event.
        if (!PlayerPrefs.HasKey("FirstBuy"))
        {
            PlayerPrefs.SetString("FirstBuy", System.DateTime.Now.ToString());
            GA.API.Design.NewEvent("First Buy Item: " + ItemInfo.Title, Time.timeSinceLevelLoad);
        }
        else if (!PlayerPrefs.HasKey("SecondBuy"))
        {
            PlayerPrefs.SetString("SecondBuy", System.DateTime.Now.ToString());
            TimeSpan ts = System.DateTime.Now.Subtract(System.Convert.ToDateTime(PlayerPrefs.GetString("FirstBuy")));
            GA.API.Design.NewEvent("Second Buy Item:" + ItemInfo.Title, (float)ts.TotalMinutes);
        }
        GA.API.Design.NewEvent("Item Name: " + ItemInfo.Title);

        switch (ItemInfo.CategoryType)
        {
            // Each pickup purchase adds 5 to the saved count. The level badge appears when the
            // count was 0 before.
            case "pickup":
                int intItem = PlayerPrefs.GetInt(ItemInfo.Title, 0);
                Accessor.PlayerPrefsManagerScript.SetPlayerPref(ItemInfo.Title, intItem + 5);
                if (intItem == 0)
                {
                    itemLevelObject.SetActive(true);
                }
                itemLevelTextMesh.text = (intItem + 5).ToString();
                itemLevelTextMesh.Commit();
                // This checks the count before the 5 were added.
                if (intItem >= 100)
                {
                    DeactivatePayButton();
                }
                itemLevelTextMesh.Commit();
                break;

            // Raises the saved level by one and reprices for the next level. If the level was 2,
            // it becomes 3 and the new price is DefaultPrice * 8.
            case "upgrade":
                intItem = PlayerPrefs.GetInt(ItemInfo.Title, 0);
                Accessor.PlayerPrefsManagerScript.SetPlayerPref(ItemInfo.Title, intItem + 1);
                ItemInfo.CurPrice = (ItemInfo.DefaultPrice * Mathf.Pow(2, (float)(intItem + 1))).ToString();
                itemPriceTextMesh.text = ItemInfo.CurPrice;
                payButtonScript.Price = float.Parse(ItemInfo.CurPrice);
                itemPriceTextMesh.maxChars = ItemInfo.CurPrice.Length;
                itemPriceTextMesh.Commit();
                int maxLevelOfUpgrade = Accessor.StoreScript.MaxUpgradeLevelLimit;

                if (ItemInfo.Title == "starry")
                {
                    maxLevelOfUpgrade = 1;
                }
                if (intItem + 1 >= maxLevelOfUpgrade)
                {
                    DeactivatePayButton();
                }
                if (ItemInfo.Title != "starry")
                {
                    // Lights pips 0 up to the new level minus one, matching InitItemAmountOrLevel.
                    for (int i = 0; i < intItem + 1; i++)
                    {
                        lvlSpriteList[i].gameObject.SetActive(true);
                    }
                    // itemLevel is kept in step only for non-starry upgrades.
                    itemLevel++;
                }
                break;

            case "costumes":
                Accessor.CharacterUnlockScript.UnlockNewLum(ItemInfo.Title);

                #region BuyNewLumOrColor
                // First throws if no store item has the current costume title, so the costume in
                // use must have an entry in storeItemList.
                StoreItem prevCostumeItem = Accessor.StoreScript.storeItemList.First(val => val.ItemInfo.Title == Accessor.UserScript.lumTypeString);
                BuyNewLumOrColor(prevCostumeItem);
                #endregion BuyNewLumOrColor

                // Saves the new costume as the current one and updates the user's current value
                // after the previous entry has been reset.
                Accessor.PlayerPrefsManagerScript.SetPlayerPref("LumType", ItemInfo.Title);
                Accessor.UserScript.lumTypeString = ItemInfo.Title;

                break;

            case "companions":
                Accessor.CharacterUnlockScript.UnlockNewCompanion(ItemInfo.Title);
                #region BuyNewLumOrColor
                StoreItem prevCompanionItem;
                // An empty companion string means none is equipped, so there is no previous entry
                // to reset.
                if (Accessor.UserScript.companionString != string.Empty)
                    prevCompanionItem = Accessor.StoreScript.storeItemList.First(val => val.ItemInfo.Title == Accessor.UserScript.companionString);
                else
                    prevCompanionItem = null;
                
                BuyNewLumOrColor(prevCompanionItem);
                #endregion BuyNewLumOrColor
                Accessor.PlayerPrefsManagerScript.SetPlayerPref("CompanionType", ItemInfo.Title);
                Accessor.UserScript.companionString = ItemInfo.Title;
                break;

            case "colors":
                Accessor.ColorManagerScript.UnlockNewColor(ItemInfo.Title);
                #region BuyNewLumOrColor
                // Like the costume case, the current color must have a matching entry in
                // storeItemList.
                StoreItem prevColorItem = Accessor.StoreScript.storeItemList.First(val => val.ItemInfo.Title == Accessor.UserScript.colorString);
                BuyNewLumOrColor(prevColorItem);
                #endregion BuyNewLumOrColor
                Accessor.PlayerPrefsManagerScript.SetPlayerPref("ColorType", ItemInfo.Title);
                Accessor.UserScript.colorString = ItemInfo.Title;
                break;

            case "skipObjective":
                // Skips the current objective, then blocks the button for a short time before
                // checking whether it can be sold again.
                Accessor.ObjectiveManagerScript.SkipObjective();
                StartCoroutine(WaitForNewPurchase());
                break;

        }
    }
    /// <summary>
    /// Moves the selected state from prevItem to this entry. Both entries must have selectedTag
    /// assigned by one of the prefab setup methods.
    /// </summary>
    void BuyNewLumOrColor(StoreItem prevItem)
    {
        if (prevItem != null)
        {
            // The previous entry goes back to its owned-but-not-selected look, the same one the
            // prefab setup gives owned items: button shown, star and price hidden, select text on.
            prevItem.selectedTag.SetActive(false);
            prevItem.ActivatePayButton();
            prevItem.payButtonScript.SetSelectedText(true);
            prevItem.payButtonScript.SetStarAndPrice(false);
        }

        selectedTag.SetActive(true);
        payButtonScript.SetSelectedText(true);
        // The entry now in use hides its button and, through DeactivatePayButton, is marked not
        // purchasable and selected.
        DeactivatePayButton();
        payButtonScript.SetSelectedText(true);
        isBought = true;
    }
    /// <summary>
    /// Builds the costume preview as a child of this entry and sets its state from whether the
    /// costume is in use, owned, or not yet bought.
    /// </summary>
    void SetLumPrefab(ItemInfo itemInfo)
    {
        Vector3 lumPos = Accessor.StoreScript.LumPrefab.transform.localPosition;
        List<tk2dSprite> prefabList = new List<tk2dSprite>();


        // The copy goes to the prefab's own local position, now relative to this entry.
        GameObject tempLum = Instantiate(Accessor.StoreScript.LumPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        tempLum.transform.parent = transform;
        tempLum.transform.localPosition = lumPos;

        selectedTag = tempLum.transform.FindChild("SelectedTag").gameObject;

        // Collects the body, body shine, eyes, head and head shine sprites, which SetCharacterType
        // uses to show this costume.
        prefabList.Add(tempLum.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body").GetComponent<tk2dSprite>());
        prefabList.Add(tempLum.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body_shine").GetComponent<tk2dSprite>());
        prefabList.Add(tempLum.transform.FindChild("mon_lum_eyes_carrier").GetChild(0).GetComponent<tk2dSprite>());
        prefabList.Add(tempLum.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head").GetComponent<tk2dSprite>());
        prefabList.Add(tempLum.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head_shine").GetComponent<tk2dSprite>());

        Accessor.CharacterGenericScript.SetCharacterType(prefabList, itemInfo.Title);

        string lumType = Accessor.UserScript.lumTypeString;

        // There are three states: in use (tag shown, no button), owned (select text instead of
        // price), and for sale (star and price shown).
        if (lumType == itemInfo.Title)
        {
            isSelected = true;
            isBought = true;
            canBePurchased = false;
            selectedTag.SetActive(true);
            payButtonScript.SetStarAndPrice(false);
            DeactivatePayButton();
        }
        else if (Accessor.UserScript.ownedLumTypesList.Contains(itemInfo.Title))
        {
            canBePurchased = false;
            isBought = true;
            selectedTag.SetActive(false);
            payButtonScript.SetStarAndPrice(false);
            payButtonScript.SetSelectedText(true);
        }
        else
        {
            canBePurchased = true;
            payButtonScript.SetStarAndPrice(true);
            payButtonScript.SetSelectedText(false);
            selectedTag.SetActive(false);
        }

    }

    /// <summary>
    /// Works like SetLumPrefab, but uses the companion prefab, which is placed at the lum prefab's
    /// local position.
    /// </summary>
    void SetCompanionPrefab(ItemInfo itemInfo)
    {
        Vector3 lumPos = Accessor.StoreScript.LumPrefab.transform.localPosition;
        List<tk2dSprite> prefabList = new List<tk2dSprite>();


        GameObject tempCompanion = Instantiate(Accessor.StoreScript.CompanionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        tempCompanion.transform.parent = transform;
        tempCompanion.transform.localPosition = lumPos;

        selectedTag = tempCompanion.transform.FindChild("SelectedTag").gameObject;

        string companionType = Accessor.UserScript.companionString;

        // The companion prefab holds one child per companion. Only the child named after this
        // title stays active, and every other child, SelectedTag included, is set inactive first.
        for (int i = 0; i < tempCompanion.transform.childCount; i++)
        {
            GameObject child = tempCompanion.transform.GetChild(i).gameObject;
            if (child.name == itemInfo.Title)
            {
                child.SetActive(true);
            }
            else
            {
                child.SetActive(false);
            }
        }

        if (companionType == itemInfo.Title)
        {
            isSelected = true;
            isBought = true;
            canBePurchased = false;
            selectedTag.SetActive(true);
            payButtonScript.SetStarAndPrice(false);
            DeactivatePayButton();
        }
        else if (Accessor.UserScript.ownedCompanionStringList.Contains(itemInfo.Title))
        {
            canBePurchased = false;
            isBought = true;
            selectedTag.SetActive(false);
            payButtonScript.SetStarAndPrice(false);
            payButtonScript.SetSelectedText(true);
        }
        else
        {
            canBePurchased = true;
            payButtonScript.SetStarAndPrice(true);
            payButtonScript.SetSelectedText(false);
            selectedTag.SetActive(false);
        }
    }
    
    /// <summary>
    /// Builds the color swatch and tints its shine sprite with the matching color from the color
    /// manager. Any other title keeps the prefab's own tint.
    /// </summary>
    void SetColorPrefab(ItemInfo itemInfo)
    {
        Vector3 colorPos = Accessor.StoreScript.ColorPrefab.transform.localPosition;
        tk2dSprite bodySprite;
        tk2dSprite shineSprite;
        GameObject tempColor = Instantiate(Accessor.StoreScript.ColorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        tempColor.transform.parent = transform;
        tempColor.transform.localPosition = colorPos;

        selectedTag = tempColor.transform.FindChild("SelectedTag").gameObject;

        bodySprite = tempColor.transform.FindChild("icon_cover").GetComponent<tk2dSprite>();
        // The shine sprite is the second child of icon_cover.
        shineSprite = bodySprite.transform.GetChild(1).GetComponent<tk2dSprite>();

        switch (itemInfo.Title)
        {
            case "blueColor":
                shineSprite.color = Accessor.ColorManagerScript.blueColor;
                break;
            case "redColor":
                shineSprite.color = Accessor.ColorManagerScript.redColor;
                break;
            case "greenColor":
                shineSprite.color = Accessor.ColorManagerScript.greenColor;
                break;
            case "purpleColor":
                shineSprite.color = Accessor.ColorManagerScript.purpleColor;
                break;
        }

        string colorType = Accessor.UserScript.colorString;

        if (colorType == itemInfo.Title)
        {
            canBePurchased = false;
            isSelected = true;
            isBought = true;
            selectedTag.SetActive(true);
            // Hides the button directly instead of calling DeactivatePayButton, so the flags are
            // set on the lines above.
            payButton.SetActive(false);
        }
        else if (Accessor.UserScript.ownedColorTypesList.Contains(itemInfo.Title))
        {
            canBePurchased = false;
            isBought = true;
            selectedTag.SetActive(false);
            payButtonScript.SetStarAndPrice(false);
            payButtonScript.SetSelectedText(true);
        }
        else
        {
            canBePurchased = true;
            payButtonScript.SetStarAndPrice(true);
            payButtonScript.SetSelectedText(false);
            selectedTag.SetActive(false);
        }

    }

    /// <summary>
    /// Places the skip-objective visual. This entry has no selectedTag and always starts as
    /// purchasable.
    /// </summary>
    void SetSkipObjectivePrefab(ItemInfo itemInfo)
    {
        Vector3 prefabPos = Accessor.StoreScript.SkipObjectivePrefab.transform.localPosition;
        tk2dSprite bodySprite;
        tk2dSprite shineSprite;
        GameObject skipObjectivePrefab = Instantiate(Accessor.StoreScript.SkipObjectivePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        skipObjectivePrefab.transform.parent = transform;
        skipObjectivePrefab.transform.localPosition = prefabPos;

        bodySprite = skipObjectivePrefab.transform.FindChild("icon_cover").GetComponent<tk2dSprite>();
        shineSprite = bodySprite.transform.GetChild(0).GetComponent<tk2dSprite>();

        canBePurchased = true;
        isSelected = false;
    }

    /// <summary>
    /// Hides the button and marks the entry as not purchasable and selected.
    /// </summary>
    void DeactivatePayButton()
    {
        canBePurchased = false;
        isSelected = true;
        payButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the button and clears isSelected, but leaves canBePurchased for the caller to set.
    /// </summary>
    void ActivatePayButton()
    {
        isSelected = false;
        payButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Keeps the skip button hidden for 4 seconds after a skip. It comes back only if the objective
    /// manager still reports objectives available.
    /// </summary>
    IEnumerator WaitForNewPurchase()
    {
        DeactivatePayButton();
        yield return new WaitForSeconds(4);
        if (Accessor.ObjectiveManagerScript.GetAvailableObjectiveCount() > 0)
        {
            canBePurchased = true;
            ActivatePayButton();
        }

    }

}

/*
 * Loads the purchasable spark packs from the StoreKitItems resource and runs their purchases,
 * either through the payment plugin or through social and video rewards. Awake fills ProductList
 * from XML, and RegisterAndroidPaymentItems later overwrites the prices with store values.
 * InitiateXTPurchase sets the UI busy flag and branches on the product type; each branch ends,
 * directly or through a callback, by clearing that flag or by calling SucceedEvent and
 * AllTransactionsEnded. SucceedEvent is the one place that adds sparks, and it updates saved
 * prefs, the user and the store display together.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;

public class StoreKitProduct
{
    public string Amount;
    public string Identifier;       //Identifier for Amount
    public string Price;            //Price of Amount
    public string FormattedAmount;  //Formatted amount
    public StoreKitItemType Type;          

    public StoreKitProduct(string amount, string identifier, string price, StoreKitItemType type)
    {
        // FormattedAmount keeps the display form, while Amount strips commas for int.Parse:
        // "1,000" becomes "1000".
        FormattedAmount = amount;
        Amount = amount.Replace(",", string.Empty); ;
        Identifier = identifier;
        Price = price;
        Type = type;
    }

    public void SetPrice(string price)
    {
        Price = price;
    }
}

public class StoreKitItemsScript : FBAndTwitterManager
{
    public List<StoreKitProduct> ProductList;

    string _requestIdentifiers;
    string _productPrefix;
    List<string> _requestIdentifierList;
    public bool StoreKitResponseReceived;
    public bool StoreKitReadyToBuy;
    bool _storekitItemsRequested = false;

    public bool InitComplete = false;
    public bool InitFailed = false;

    private void Awake()
    {
        ProductList = new List<StoreKitProduct>();
        _requestIdentifierList = new List<string>();
        LoadInfoFromXML();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SubscribeXTEvents();
            RequestXTItems();
        }
    }

    void LoadInfoFromXML()
    {
        var storeKitItems = Resources.Load("StoreKitItems") as TextAsset;
        // ToString on a TextAsset returns its text; a missing resource leaves storeKitItems null,
        // and Awake throws here.
        XDocument doc = XDocument.Parse(storeKitItems.ToString());
        _productPrefix = doc.Root.Attribute("identifier").Value;
        foreach (var shopitem in doc.Descendants("iapproduct"))
        {
            // Each attribute must be present, because .Value on a missing attribute throws.
            string amount = shopitem.Attribute("amount").Value;
            string type = shopitem.Attribute("type").Value;
            string postfix = shopitem.Attribute("postfix").Value;
            string price = shopitem.Attribute("price").Value;

            // The type text must match a StoreKitItemType name exactly, or Enum.Parse throws.
            StoreKitItemType sktype = (StoreKitItemType)Enum.Parse(typeof(StoreKitItemType), type);

            ProductList.Add(new StoreKitProduct(amount, postfix, price, sktype));

            // Products with an empty postfix stay in ProductList but are left out of the request
            // list.
            if (postfix != string.Empty)
                _requestIdentifierList.Add(postfix);

            ConcatIdentifiers(postfix);
        }
    }

    void ConcatIdentifiers(string postfix)
    {
        // The field starts as null, so the result begins with a comma: postfixes a and b give
        // ",a,b", and an empty postfix still adds a comma.
        _requestIdentifiers = _requestIdentifiers + "," + postfix;
    }

    #region Implementation
    public void InitiateXTPurchase(StoreKitProduct productInfo)
    {
        Debug.Log("initiating purchase: " + productInfo.Identifier.ToLowerInvariant() + " - " + productInfo.Price);
        // Set before branching; each branch either clears it or leaves it for the purchase or
        // share callbacks to end.
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        switch (productInfo.Type)
        {
            case StoreKitItemType.IAP:
                if (InitComplete)
                {
                    // The three handlers are added for each purchase, and each handler removes all
                    // three, so a finished purchase leaves none subscribed and the next call adds
                    // them afresh.
                    VallarixPayment.OnPurchaseCompleted += OnAndroidPurchaseCompleted;
                    VallarixPayment.OnPurchaseCanceled += OnAndroidPurchaseCanceled;
                    VallarixPayment.OnPurchaseFailed += OnAndroidPurchaseFailed;
                    VallarixPayment.PurchaseItem(productInfo.Identifier.ToLowerInvariant());
                }
                else
                {
                    Accessor.UIButtonManagerScript.IsActionPerforming = false;
                }
                break;
            case StoreKitItemType.Social:
                Dictionary<string, object> dict;
                // For Social products, Price holds the channel name rather than a price, and
                // Amount holds the reward.
                switch (productInfo.Price)
                {
                    case "twitter":
                        int lastTimeOfTwitter = PlayerPrefs.GetInt("LastTwitterDate");
                        DateTime now = DateTime.Now;

                        // Only the stored day of the month is compared: a share is offered
                        // whenever today's day differs from the day saved by the last success.
                        if (lastTimeOfTwitter != now.Day)
                        {
                            Accessor.PopUpTwitterManager.UserPressedTwitterButton(this, ShareType.Message, "I'm rescuing world from Darkness, why don't you come #Darklings and save the world! http://social.example/game", int.Parse(productInfo.Amount));
                        }
                        else
                        {
                            Accessor.UIButtonManagerScript.IsActionPerforming = false;
                        }
                        break;
                    case "video":
                        // A rewarded ad is shown only when CalculateRemainingTime on the saved
                        // LastVideoDate with 1200 returns zero and an ad is ready; the busy flag
                        // is cleared either way.
                        if (VallarixUtility.CalculateRemainingTime(VallarixUtility.ParseDateTime(PlayerPrefs.GetString("LastVideoDate")), 1200) == TimeSpan.Zero
                            && AdvertisementManager.IsRewardedAdReady())
                        {
                            AdvertisementManager.ShowRewardedAd(OnRewardedAdSucceeded);
                        }
                        Accessor.UIButtonManagerScript.IsActionPerforming = false;
                        break;
                    case "facebook":
                        int lastTimeOfFacebook = PlayerPrefs.GetInt("LastFacebookDate");
                        now = DateTime.Now;

                        if (lastTimeOfFacebook != now.Day)
                        {
                            dict = new Dictionary<string, object>();
                            dict.Add("link", "http://studio.example");
                            dict.Add("name", "Darklings Game");
                            dict.Add("picture", "http://images.example/logo.png");
                            dict.Add("caption", "Darklings Game");
                            dict.Add("description", "I'm saving world from darkness, why don't you come #Darklings and save the world! https://store.example/apps/game");

                            // The coroutine runs on this component, and the busy flag below is
                            // cleared right after it starts rather than when the share ends.
                            StartCoroutine(Accessor.PopUpFacebookManager.UserPressedShareWithFacebook(this, dict, ShareType.Message,
                                int.Parse(productInfo.Amount), null, null, "I'm saving world from darkness, why don't you come #Darklings and save the world! https://store.example/apps/game"));
                        }
                        Accessor.UIButtonManagerScript.IsActionPerforming = false;

                        break;
                }          
                break;
        }
    }

    void OnRewardedAdSucceeded()
    {
        // A fixed reward of 250 sparks; the timestamp written afterwards feeds the video check in
        // InitiateXTPurchase.
        SucceedEvent(250);
        AllTransactionsEnded();
        PlayerPrefs.SetString("LastVideoDate", VallarixUtility.DateTimeStringify(System.DateTime.Now));
    }

    public void RegisterAndroidPaymentItems(List<VallarixPaymentItem> items)
    {
        if (items == null)
        {
            return;
        }

        foreach (VallarixPaymentItem item in items)
        {
            for (int i = 0; i < ProductList.Count; i++)
            {
                // Lowers the local Identifier and compares it with item.ProductId as given; the
                // first match takes the store price, and later products are not checked.
                if (ProductList[i].Identifier.ToLowerInvariant().Equals(item.ProductId))
                {
                    ProductList[i].SetPrice(item.Price);
                    break;
                }
            }
        }
    }

    void OnAndroidPurchaseCanceled()
    {
        VallarixPayment.OnPurchaseCompleted -= OnAndroidPurchaseCompleted;
        VallarixPayment.OnPurchaseCanceled -= OnAndroidPurchaseCanceled;
        VallarixPayment.OnPurchaseFailed -= OnAndroidPurchaseFailed;

        KitXTItemFailed(string.Empty);
    }

    void OnAndroidPurchaseFailed()
    {
        VallarixPayment.OnPurchaseCompleted -= OnAndroidPurchaseCompleted;
        VallarixPayment.OnPurchaseCanceled -= OnAndroidPurchaseCanceled;
        VallarixPayment.OnPurchaseFailed -= OnAndroidPurchaseFailed;

        KitXTItemFailed(string.Empty);
    }

    void OnAndroidPurchaseCompleted(VallarixPaymentPurchaseResult result)
    {
        VallarixPayment.OnPurchaseCompleted -= OnAndroidPurchaseCompleted;
        VallarixPayment.OnPurchaseCanceled -= OnAndroidPurchaseCanceled;
        VallarixPayment.OnPurchaseFailed -= OnAndroidPurchaseFailed;

        // Unsubscribes before granting, so a second completion from the plugin doesn't reach this
        // handler.
        KitXTItemPurchased(result.ProductId);
    }
    void SubscribeXTEvents()
    {
    }

    void RequestXTItems()
    {
    }

    public void KitXTItemPurchased(string msg)
    {
        // Identifiers are compared in lower case, matching the lowered ID sent in
        // InitiateXTPurchase.
        StoreKitProduct productInfo = ProductList.Find(o => o.Identifier.ToLowerInvariant() == msg);

        // The reward comes from the ID itself, not from Amount: every "ss" is removed and the rest
        // is parsed, so "ss500" grants 500.
        SucceedEvent(int.Parse(msg.Replace("ss", string.Empty)));
        AllTransactionsEnded();

        // Strips digits, commas and periods, leaving only the currency text: "$4.99" gives "$".
        string currency = productInfo.Price.Replace("0", string.Empty).Replace("1", string.Empty).Replace("2", string.Empty).Replace("3", string.Empty).Replace("4", string.Empty).Replace("5", string.Empty).Replace("6", string.Empty).Replace("7", string.Empty).Replace("8", string.Empty).Replace("9", string.Empty).Replace(",", string.Empty).Replace(".", string.Empty);
        // Removes the currency and the separators to get the price in minor units: "$4.99" gives
        // 499.
        int realmoney = int.Parse(productInfo.Price.Replace(currency, string.Empty).Replace(",", string.Empty).Replace(".", string.Empty));
        GA.API.Business.NewEvent(productInfo.Amount + " Stars", currency, realmoney);

        // Only the first two purchases are recorded: the first stores its time and logs seconds
        // since level load, and the second logs minutes since the first.
        if (!PlayerPrefs.HasKey("FirstIAP"))
        {
            PlayerPrefs.SetString("FirstIAP", DateTime.Now.ToString());
            GA.API.Design.NewEvent("FirstIAP: " + productInfo.Amount, Time.timeSinceLevelLoad);
        }
        else if (!PlayerPrefs.HasKey("SecondIAP"))
        {
            PlayerPrefs.SetString("SecondIAP", DateTime.Now.ToString());
            TimeSpan timeToCompare = DateTime.Now.Subtract(Convert.ToDateTime(PlayerPrefs.GetString("FirstIAP")));
            GA.API.Design.NewEvent("FirstIAP:" + productInfo.Amount, (float)timeToCompare.TotalMinutes);
        }   
    }

    void KitXTItemFailed(string msg)
    {
		string[] buttons = { "OK" };
        AllTransactionsEnded();
    }   
    #endregion

	private void RequestItems()
    {
        if (!_storekitItemsRequested)
        {
            _storekitItemsRequested = true;
        }
    }

	public void ReceivedProductResults(string msg)
    {
        Debug.Log("\nSetting storekit Items\n" + StoreKitResponseReceived + " " + msg);

        StoreKitResponseReceived = true;
    }

    public void ProductsReceived(string msg)
    {

    }

    // Event fired when all products have been received from iTunesConnect
    public void StoreKitItemsReady(string msg)
    {
        Debug.Log("\nStoreKitItems are set\n" + msg);
        StoreKitResponseReceived = true;
    }

    // Event fired when a transaction completes successfully
    public void StoreKitItemPurchased(string msg)
    {
        // Stops a coroutine started under that name on this component, and does nothing if none is
        // running.
        StopCoroutine("WaitForPurchaseToComplete");
        // Unlike KitXTItemPurchased, the ID is matched exactly and the reward comes from Amount.
        StoreKitProduct productInfo = ProductList.Find(o => o.Identifier == msg);

        SucceedEvent(int.Parse(productInfo.Amount));

        AllTransactionsEnded();
    }

    /// <summary>
    /// amount must be a boxed int, since any other boxed type makes the cast throw. Example: 300
    /// saved sparks plus 250 stores and shows 550.
    /// </summary>
    public override void SucceedEvent(object amount)
    {
        int amountOfPrevSparks = Accessor.UserScript.totalSparkCount;

        int grapeshotVer = (int)amount;

        int amountOfCurSparks = amountOfPrevSparks + grapeshotVer;

        Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", amountOfCurSparks);
        Accessor.UserScript.SetTotalSparkCount(amountOfCurSparks);
        Accessor.StoreScript.SetStarCount(amountOfCurSparks);
    }

    public void StoreKitItemFailed(string msg)
    {
        StopCoroutine("WaitForPurchaseToComplete");
        Debug.Log("WaitForPurchaseToComplete Ended");
		string[] buttons = { "OK" };

        AllTransactionsEnded();
    }

    public void StoreKitItemRestored(string msg)
    {

    }

    // Event fired when the "restore purchases" operation failed to complete
    public void RestoreCompletedTransactionsFailed(string error)
    {
    }

    // Event fired when the "restore purchases" operation completes
    public void RestoreCompletedTransactionsFinished(string empty)
    {
    }
}

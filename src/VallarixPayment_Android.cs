/*
 * Adapts GoogleIAB calls to the IVallarixPayment interface. Each request subscribes handlers to
 * GoogleIABManager events and starts the native call. When the answer arrives, the handler
 * detaches itself, converts the result into Vallarix types, caches it in a field and then
 * broadcasts a message by name through VallarixPayment.Instance. Callers read the data with the
 * Parse methods after that message arrives, because those methods return the cached fields and
 * ignore their arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class VallarixPayment_Android : IVallarixPayment
{
    /// <summary>
    /// Filled by the last successful inventory query that returned SKU details; it is null before
    /// any query, after a failure, or when the query returned no SKU list.
    /// </summary>
    private List<VallarixPaymentItem> _skuList;
    /// <summary>
    /// Purchases owned by the user from the last inventory query; it is null under the same
    /// conditions as _skuList.
    /// </summary>
    private List<VallarixPaymentPurchaseResult> _oldPurchases;
    /// <summary>
    /// Result of the most recent success callback; each success replaces it, and a failure leaves
    /// the old value in place.
    /// </summary>
    private VallarixPaymentPurchaseResult _purchaseData;


    public VallarixPayment_Android()
    {
    }

    public void Initialize()
    {
    }

    public void BindService()
    {
        // Handlers are attached before init so that they are already in place when init answers;
        // each handler removes both, so only the first answer is acted on.
        GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;

        // The public key is read from VallarixPayment.Instance, so it must be set before
        // BindService is called.
        GoogleIAB.init(VallarixPayment.Instance.AndroidPublicKey);
    }

    public void UnbindService()
    {
        GoogleIAB.unbindService();
    }

    public void GetItemList(string[] items)
    {
        // Results come back through InventorySucceededEvent or InventoryFailedEvent, and both of
        // them remove these two handlers.
        GoogleIABManager.queryInventoryFailedEvent += InventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent += InventorySucceededEvent;

        GoogleIAB.queryInventory(items);
    }

    public void PurchaseItem(string item, string developerPayload)
    {
        // PurchaseFailedEvent removes all three handlers, PurchaseSucceededEvent removes only the
        // success and failure handlers, and PurchaseAwaitingVerificationEvent removes only itself.
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;

        // A null or empty payload uses the overload without a payload, so an empty string is never
        // sent.
        if (string.IsNullOrEmpty(developerPayload))
        {
            GoogleIAB.purchaseProduct(item);
        }
        else
        {
            GoogleIAB.purchaseProduct(item, developerPayload);
        }
    }

    public void ConsumeItem(string token)
    {
        // Listens on the purchase success and failure events, so a success reported there is
        // handled like a purchase: _purchaseData is replaced and PurchaseCompleted is broadcast.
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;

        GoogleIAB.consumeProduct(token);
    }

    public void GetPurchasedItems()
    {
        // Passes null as the SKU list and attaches no handlers of its own; InventorySucceededEvent
        // takes in the results only if handlers from a GetItemList call are still attached.
        GoogleIAB.queryInventory(null);
    }

    public List<VallarixPaymentItem> ParseItemList(string itemsJson)
    {
        // Ignores itemsJson and returns the list cached by the last inventory callback, which may
        // be null.
        return _skuList;
    }

    public VallarixPaymentPurchaseResult ParsePurchaseData(string purchaseData)
    {
        // Ignores purchaseData and returns the result cached by the last success callback.
        return _purchaseData;
    }

    public List<VallarixPaymentPurchaseResult> ParsePurchaseDataList(string purchaseData)
    {
        // Ignores purchaseData and returns the purchase list cached by the last inventory
        // callback, which may be null.
        return _oldPurchases;
    }

    void OnBillingSupportedEvent()
    {
        // Both support handlers are removed before the broadcast, so a later support event does
        // not broadcast again.
        GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
        VallarixPayment.Instance.BroadcastMessage("ServiceConnected");
    }

    void OnBillingNotSupportedEvent(string obj)
    {
        GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
        // The reason string is dropped, so listeners receive only ServiceDisconnected.
        VallarixPayment.Instance.BroadcastMessage("ServiceDisconnected");
    }

    void InventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        GoogleIABManager.queryInventoryFailedEvent -= InventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= InventorySucceededEvent;

        // Each list is reset to null first, so a response without that data leaves no stale list
        // from an earlier query.
        _skuList = null;
        if (skus != null)
        {
            _skuList = new List<VallarixPaymentItem>();
            foreach (var item in skus)
            {
                _skuList.Add(new VallarixPaymentItem
                {
                    ProductId = item.productId,
                    Title = item.title,
                    Description = item.description,
                    Price = item.price,
                    CurrencyCode = item.priceCurrencyCode
                });
            }

            // Broadcast only when SKU data came back; listeners fetch the list itself with
            // ParseItemList.
            VallarixPayment.Instance.BroadcastMessage("ItemListRetrieved", string.Empty);
        }

        _oldPurchases = null;
        if (purchases != null)
        {
            _oldPurchases = new List<VallarixPaymentPurchaseResult>();
            foreach (var purchase in purchases)
            {
                _oldPurchases.Add(new VallarixPaymentPurchaseResult
                {
                    DeveloperPayload = purchase.developerPayload,
                    OrderId = purchase.orderId,
                    ProductId = purchase.productId,
                    PurchaseState = (VallarixPaymentPurchaseStates)purchase.purchaseState,
                    PurchaseToken = purchase.purchaseToken
                });
            }

            // Sent separately from ItemListRetrieved, so one query can produce both messages,
            // either one of them, or neither when both lists are null.
            VallarixPayment.Instance.BroadcastMessage("GetPurchasedItemsCompleted", string.Empty);
        }
    }

    void InventoryFailedEvent(string obj)
    {
        GoogleIABManager.queryInventoryFailedEvent -= InventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= InventorySucceededEvent;

        // Failure clears both caches but broadcasts the same ItemListRetrieved message as success,
        // so listeners can tell the two cases apart only by ParseItemList returning null.
        _skuList = null;
        _oldPurchases = null;
        VallarixPayment.Instance.BroadcastMessage("ItemListRetrieved", string.Empty);
    }

    void PurchaseFailedEvent(string message, int response)
    {
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;

        VallarixPayment.Instance.BroadcastMessage("PurchaseFailed");
        Debug.Log("PurchaseFailedEvent");
    }

    void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;

        // Overwrites the previous result; read it with ParsePurchaseData after PurchaseCompleted
        // arrives.
        _purchaseData = new VallarixPaymentPurchaseResult
        {
            DeveloperPayload = purchase.developerPayload,
            OrderId = purchase.orderId,
            ProductId = purchase.productId,
            PurchaseState = (VallarixPaymentPurchaseStates)purchase.purchaseState,
            PurchaseToken = purchase.purchaseToken
        };

        VallarixPayment.Instance.BroadcastMessage("PurchaseCompleted", string.Empty);
        Debug.Log("PurchaseSucceededEvent");
    }

    void PurchaseAwaitingVerificationEvent(string sku, string developerPayload)
    {
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseAwaitingVerificationEvent;

        // The sku argument is parsed as JSON, and its productId field is what goes to
        // consumeProduct; developerPayload is not used, and the outcome arrives through the
        // success and failure handlers that PurchaseItem attached.
        var itemValue = VallarixJsonObject.Parse(sku);
        GoogleIAB.consumeProduct(itemValue.GetString("productId"));
    }
}

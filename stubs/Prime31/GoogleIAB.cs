// Stand-in for Prime31's GoogleIAB billing: no store here; billing binds, an inventory query and every purchase fail through their events on a later frame, unless a test has set TestPurchasesSucceed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Only a test sets this: purchases then succeed; nothing in the game or the host touches it.
	public static bool TestPurchasesSucceed;
	static int _orders;

	public static void init(string publicKey)
	{
		// Billing is always reported as supported here, whatever the key; the plug-in reports it
		// only once the device's billing service binds.
		Engine.NextFrame(GoogleIABManager.BillingSupported);
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		Engine.NextFrame(() => GoogleIABManager.QueryInventoryFailed("Inventory query failed: no store here"));
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!TestPurchasesSucceed)
		{
			Engine.NextFrame(() => GoogleIABManager.PurchaseFailed("Purchase of " + sku + " failed: no store here", 3));
			return;
		}
		_orders++;
		GooglePurchase purchase = new GooglePurchase
		{
			productId = sku,
			developerPayload = developerPayload,
			orderId = "test-order-" + _orders,
			purchaseToken = "test-token-" + _orders
		};
		Engine.NextFrame(() => GoogleIABManager.PurchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		// Only logs in this stub; Prime31's plug-in also raises a consume success or failure
		// event.
		Debug.Log("GoogleIAB: nothing owned to consume (" + sku + ")");
	}

	public static void consumeProducts(string[] skus)
	{
		Debug.Log("GoogleIAB: nothing owned to consume (" + string.Join(", ", skus) + ")");
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void BillingSupported()
	{
		billingSupportedEvent?.Invoke();
	}

	internal static void QueryInventoryFailed(string error)
	{
		Debug.Log("GoogleIAB: " + error);
		queryInventoryFailedEvent?.Invoke(error);
	}

	internal static void PurchaseFailed(string error, int response)
	{
		Debug.Log("GoogleIAB: " + error);
		purchaseFailedEvent?.Invoke(error, response);
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		Debug.Log("GoogleIAB: test purchase of " + purchase.productId + " succeeded");
		purchaseSucceededEvent?.Invoke(purchase);
	}
}

public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string purchaseToken;
	public string developerPayload;
	public GooglePurchaseState purchaseState;
}

public enum GooglePurchaseState
{
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public string priceCurrencyCode;
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's front to in-app billing. The static calls go to the platform's IVallarixPayment
/// adapter (Google billing on Android, the iOS adapter on iPhone); the adapter answers by sending
/// this object the messages below, which turn into the static events the shop listens to. A
/// purchase counts only when the billing service reports it purchased.
/// </summary>
public class VallarixPayment : MonoBehaviour
{
	public string AndroidPublicKey;

	public static event Action OnPaymentSystemEstablished;
	public static event Action OnPaymentSystemFailed;
	public static event Action<List<VallarixPaymentItem>> OnItemListRetrieved;
	public static event Action<List<VallarixPaymentPurchaseResult>> OnGetPurchasedItemsCompleted;
	public static event Action<VallarixPaymentPurchaseResult> OnPurchaseCompleted;
	public static event Action OnPurchaseCanceled;
	public static event Action OnPurchaseFailed;

	private static VallarixPayment _instance;

	private IVallarixPayment _payment;

	/// <summary>
	/// The payment object of the level, or a new one kept across levels when the level has none.
	/// </summary>
	public static VallarixPayment Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(VallarixPayment)) as VallarixPayment;

				if (_instance == null)
				{
					_instance = new GameObject("VallarixPayment").AddComponent<VallarixPayment>();
				}
			}

			return _instance;
		}
	}

	private IVallarixPayment Payment
	{
		get
		{
			if (_payment == null)
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					_payment = new VallarixPayment_iOS();
				}
				else
				{
					_payment = new VallarixPayment_Android();
				}

				_payment.Initialize();
			}

			return _payment;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}

		DontDestroyOnLoad(gameObject);
	}

	#region Calls
	public static void BindService()
	{
		Instance.Payment.BindService();
	}

	public static void GetItemList(string[] items)
	{
		Instance.Payment.GetItemList(items);
	}

	public static void PurchaseItem(string item)
	{
		Instance.Payment.PurchaseItem(item, string.Empty);
	}
	#endregion

	#region Messages from the adapter
	private void ServiceConnected()
	{
		Debug.Log("VallarixPayment: service connected");

		if (OnPaymentSystemEstablished != null)
		{
			OnPaymentSystemEstablished();
		}
	}

	private void ServiceDisconnected()
	{
		Debug.Log("VallarixPayment: service not available");

		if (OnPaymentSystemFailed != null)
		{
			OnPaymentSystemFailed();
		}
	}

	/// <summary>
	/// A failed query hands on null, so the shop keeps the prices of its own data.
	/// </summary>
	private void ItemListRetrieved(string itemsJson)
	{
		List<VallarixPaymentItem> items = Payment.ParseItemList(itemsJson);

		if (OnItemListRetrieved != null)
		{
			OnItemListRetrieved(items);
		}
	}

	private void GetPurchasedItemsCompleted(string purchaseData)
	{
		List<VallarixPaymentPurchaseResult> purchases = Payment.ParsePurchaseDataList(purchaseData);

		if (OnGetPurchasedItemsCompleted != null)
		{
			OnGetPurchasedItemsCompleted(purchases);
		}
	}

	/// <summary>
	/// Only a purchase the service reports as purchased completes; a canceled one cancels and a
	/// refunded or unreadable one fails.
	/// </summary>
	private void PurchaseCompleted(string purchaseData)
	{
		VallarixPaymentPurchaseResult result = Payment.ParsePurchaseData(purchaseData);

		if (result == null || result.PurchaseState == VallarixPaymentPurchaseStates.Refunded)
		{
			RaisePurchaseFailed();
		}
		else if (result.PurchaseState == VallarixPaymentPurchaseStates.Canceled)
		{
			Debug.Log("VallarixPayment: purchase of " + result.ProductId + " canceled");

			if (OnPurchaseCanceled != null)
			{
				OnPurchaseCanceled();
			}
		}
		else
		{
			Debug.Log("VallarixPayment: purchase of " + result.ProductId + " completed");

			if (OnPurchaseCompleted != null)
			{
				OnPurchaseCompleted(result);
			}
		}
	}

	private void PurchaseFailed()
	{
		RaisePurchaseFailed();
	}

	private void RaisePurchaseFailed()
	{
		Debug.Log("VallarixPayment: purchase failed");

		if (OnPurchaseFailed != null)
		{
			OnPurchaseFailed();
		}
	}
	#endregion
}

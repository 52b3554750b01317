using System.Collections.Generic;

// The payment served within app billing.
public interface IVallarixPayment
{
	// Initializes this payment.
	void Initialize();

	// Binds service
	void BindService();

	// Unbinds service
	void UnbindService();

	// Gets the items list
	void GetItemList(string[] items);

	// Purchase an item
	void PurchaseItem(string item, string developerPayload);

	// Consumes an item
	void ConsumeItem(string token);

	// Gets the purchased items list
	void GetPurchasedItems();

	// Parse item list
	List<VallarixPaymentItem> ParseItemList(string itemsJson);

	// Parse purchase data
	VallarixPaymentPurchaseResult ParsePurchaseData(string purchaseData);

	// Parse purchase data list
	List<VallarixPaymentPurchaseResult> ParsePurchaseDataList(string purchaseData);
}

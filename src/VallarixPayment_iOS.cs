/*
 * Implements IVallarixPayment with no behavior: the request methods do nothing and never trigger a
 * broadcast, and each Parse method returns null whatever its input, so callers must handle null
 * lists and null results.
 */
using System.Collections.Generic;

public class VallarixPayment_iOS : IVallarixPayment
{
    public VallarixPayment_iOS()
    {
    }

    public void Initialize()
    {
    }

    public void BindService()
    {
    }

    public void UnbindService()
    {
    }

    public void GetItemList(string[] items)
    {
    }

    public void PurchaseItem(string item, string developerPayload)
    {
    }

    public void ConsumeItem(string token)
    {
    }

    public void GetPurchasedItems()
    {
    }

    public List<VallarixPaymentItem> ParseItemList(string itemsJson)
    {
        return null;
    }

    public VallarixPaymentPurchaseResult ParsePurchaseData(string purchaseData)
    {
        return null;
    }

    public List<VallarixPaymentPurchaseResult> ParsePurchaseDataList(string purchaseData)
    {
        return null;
    }
}

/// <summary>
/// Plain holder for one purchase record; the Android implementation fills every property from a
/// GooglePurchase and casts its purchase state straight into VallarixPaymentPurchaseStates, so the
/// two must agree value for value.
/// </summary>
public class VallarixPaymentPurchaseResult
{
    public VallarixPaymentPurchaseResult()
    {
    }
    //
    // Summary:
    //     Transaction identifier
    public string OrderId
    {
        get;
        set;
    }

    //
    // Summary:
    //     Product identifier
    public string ProductId
    {
        get;
        set;
    }
    //
    // Summary:
    //     The token used to verify the purchase
    public string PurchaseToken
    {
        get;
        set;
    }
    //
    // Summary:
    //     Developer payload sent with the purchase
    public string DeveloperPayload
    {
        get;
        set;
    }
    //
    // Summary:
    //     State of the purchase
    public VallarixPaymentPurchaseStates PurchaseState
    {
        get;
        set;
    }
}

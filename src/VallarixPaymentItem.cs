/// <summary>
/// Plain holder for one product's store listing, copied field for field from inventory SKU details;
/// Price is kept as a string, with its currency code held separately in CurrencyCode.
/// </summary>
public class VallarixPaymentItem
{
    public VallarixPaymentItem()
    {
    }

    public string ProductId
    {
        get;
        set;
    }

    //
    // Summary:
    //     The title
    public string Title
    {
        get;
        set;
    }
    //
    // Summary:
    //     The description
    public string Description
    {
        get;
        set;
    }
    //
    // Summary:
    //     The price the user must pay
    public string Price
    {
        get;
        set;
    }
    //
    // Summary:
    //     The currency code of the price
    public string CurrencyCode
    {
        get;
        set;
    }
}

/// <summary>
/// Defines JSON value kinds from String at 0 to Null at 5, and purchase states Purchased, Canceled
/// and Refunded at 0 to 2.
/// </summary>
public enum VallarixJsonValueType
{
	String,
	Number,
	Object,
	Array,
	Boolean,
	Null
}

public enum VallarixPaymentPurchaseStates
{
	Purchased,
	Canceled,
	Refunded
}

/*
 * Serializable store-item record whose constructor fills every field from strings. DefaultPrice is
 * derived from the price text by integer conversion.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct ItemInfo
{
	public string Title;
	public string DisplayName;
	public string CurPrice;
	public string Description;
	public string CategoryName;
	public string CategoryType;
	public float DefaultPrice;
	
	public ItemInfo( string title = "", string display = "", string price = "", string description = "", string categoryName = "" , string categoryType = "")
	{
		Title = title;
		DisplayName = display;
		// Convert.ToInt32 throws FormatException on the default empty price and on decimal text
		// such as "1.5"; a null string gives 0.
		DefaultPrice = Convert.ToInt32(price);
		CurPrice = price;
		Description = description;
		CategoryName = categoryName;
		CategoryType = categoryType;
	}
}

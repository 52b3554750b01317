// Stand-in for GameAnalytics: nothing is sent; each design or business event is written to the log.
using UnityEngine;

public static class GA
{
	public static readonly GAApi API = new GAApi();

	public sealed class GAApi
	{
		public readonly DesignEvents Design = new DesignEvents();
		public readonly BusinessEvents Business = new BusinessEvents();
	}

	public sealed class DesignEvents
	{
		public void NewEvent(string eventName)
		{
			Debug.Log("GA design event: " + eventName);
		}

		public void NewEvent(string eventName, float eventValue)
		{
			Debug.Log("GA design event: " + eventName + " = " + eventValue);
		}
	}

	public sealed class BusinessEvents
	{
		public void NewEvent(string eventName, string currency, int amount)
		{
			Debug.Log("GA business event: " + eventName + " " + amount + " " + currency);
		}
	}
}

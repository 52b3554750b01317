// Stand-in for the AppLovin SDK: no ad ever loads; a load reports its failure event to the listener object on a later frame and a show only logs.
using UnityEngine;

public static class AppLovin
{
	static string _listener;

	public static void SetSdkKey(string sdkKey)
	{
	}

	public static void InitializeSdk()
	{
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		_listener = gameObjectName;
	}

	public static void LoadRewardedInterstitial()
	{
		Report("LOADREWARDEDFAILED");
	}

	public static void PreloadInterstitial()
	{
		Report("LOADINTERFAILED");
	}

	public static void ShowRewardedInterstitial()
	{
		Debug.Log("AppLovin: no rewarded ad loaded, nothing shown");
	}

	public static void ShowInterstitial()
	{
		Debug.Log("AppLovin: no interstitial loaded, nothing shown");
	}

	static void Report(string appLovinEvent)
	{
		string listener = _listener;
		Engine.NextFrame(() =>
		{
			GameObject target = listener == null ? null : GameObject.Find(listener);
			if (target != null)
			{
				target.SendMessage("onAppLovinEventReceived", appLovinEvent, SendMessageOptions.DontRequireReceiver);
			}
		});
	}
}

// Stand-in for Prime31's AdMob Android plug-in: no ad ever loads; a request fails through interstitialFailedToReceiveAdEvent on a later frame and a display only logs.
using System;
using UnityEngine;

public static class AdMobAndroid
{
	public static void setTestDevices(string[] testDevices)
	{
	}

	public static void requestInterstital(string interstitialUnitId)
	{
		Engine.NextFrame(AdMobAndroidManager.InterstitialFailed);
	}

	public static bool isInterstitalReady()
	{
		return false;
	}

	public static void displayInterstital()
	{
		Debug.Log("AdMob: no interstitial loaded, nothing displayed");
	}
}

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
	public static event Action interstitialDismissingScreenEvent;

	internal static void InterstitialFailed()
	{
		interstitialFailedToReceiveAdEvent?.Invoke("No fill: no ad service here");
	}
}

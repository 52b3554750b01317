// Stand-in for Unity Ads: initializes on a later frame but no ad is ever ready; a show reports ShowResult.Failed to its resultCallback on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool _initialized;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized
		{
			get { return _initialized; }
		}

		public static void Initialize(string appId, bool testMode)
		{
			Engine.NextFrame(() => _initialized = true);
		}

		public static bool isReady(string zoneId)
		{
			return false;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads: no ad ready in zone " + zoneId);
			Action<ShowResult> callback = options?.resultCallback;
			if (callback != null)
			{
				Engine.NextFrame(() => callback(ShowResult.Failed));
			}
		}
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}

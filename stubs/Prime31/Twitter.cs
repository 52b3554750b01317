// Stand-in for Prime31's Android Twitter plug-in: never logged in; a login fails through loginFailedEvent and a post through requestDidFailEvent, on a later frame.
using System;
using UnityEngine;

namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
		}

		public static bool isLoggedIn()
		{
			return false;
		}

		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
			Engine.NextFrame(() => TwitterManager.LoginFailed("Twitter login failed: no Twitter service here"));
		}

		public static void postStatusUpdate(string status)
		{
			Engine.NextFrame(() => TwitterManager.RequestFailed("Twitter post failed: not logged in"));
		}

		public static void postStatusUpdate(string status, byte[] image)
		{
			// The image is ignored here; the plug-in posts it with the status.
			postStatusUpdate(status);
		}
	}

	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;
		public static event Action<bool> tweetSheetCompletedEvent;

		internal static void LoginFailed(string error)
		{
			Debug.Log(error);
			loginFailedEvent?.Invoke(error);
		}

		internal static void RequestFailed(string error)
		{
			Debug.Log(error);
			requestDidFailEvent?.Invoke(error);
		}
	}
}

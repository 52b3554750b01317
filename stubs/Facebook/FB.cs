// Stand-in for the Facebook SDK: a signed-out service; Init completes, while every login, Graph call, feed post and app request reports an error to its callback on a later frame.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
	/// <summary>
	/// Always false in this stub, unlike the Facebook SDK, where it becomes true after a successful
	/// login.
	/// </summary>
	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static string AppId
	{
		// Always empty here, whereas the SDK returns the configured app id.
		get { return string.Empty; }
	}

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		Engine.NextFrame(() => onInitComplete?.Invoke());
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Fail(callback, "Facebook login failed: no Facebook service here");
	}

	public static void Logout()
	{
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
	{
		Fail(callback, "Facebook " + method + " " + query + " failed: not logged in");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		Fail(callback, "Facebook " + method + " " + query + " failed: not logged in");
	}

	public static void AppRequest(string message, string[] to, string[] filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Fail(callback, "Facebook app request failed: not logged in");
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Fail(callback, "Facebook feed post failed: not logged in");
	}

	static void Fail(FacebookDelegate callback, string error)
	{
		Engine.NextFrame(() =>
		{
			Debug.Log(error);
			callback?.Invoke(new FBResult(null, error));
		});
	}
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
		POST
	}

	public class FBResult
	{
		internal FBResult(string text, string error)
		{
			Text = text;
			Error = error;
		}

		public string Text { get; private set; }
		public string Error { get; private set; }

		public Texture2D Texture
		{
			get { return null; }
		}
	}
}

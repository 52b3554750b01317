// Stand-in for Prime31's Etcetera Android plug-in: no phone here; a scheduled local notification is recorded (its delay and its text, the title) and logged, and never shown.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		// Every notification scheduled: seconds from the call, and its text.
		public static readonly List<(long secondsFromNow, string text)> Scheduled = new List<(long secondsFromNow, string text)>();

		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
		{
			Scheduled.Add((secondsFromNow, title));
			Debug.Log("EtceteraAndroid: notification scheduled in " + secondsFromNow + " s: " + title);
			return Scheduled.Count;
		}
	}
}

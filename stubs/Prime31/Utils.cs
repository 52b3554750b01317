// Stand-in for Prime31's small shared helpers: P31Error, the Json switch and Utils.logObject, which prints an object to the log.
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
	}

	public static class Json
	{
		public static bool useSimpleJson;
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj);
		}
	}
}

namespace P31
{
	// The game names this namespace in a using directive; a namespace exists only with a type in it.
	internal static class Placeholder
	{
	}
}

// Stand-in for UnityEngine.Debug: prints the game's log and keeps it for the tests.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild = true;

		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Engine.Logs.Add(line);
			if (!Engine.Quiet)
			{
				Console.WriteLine(line);
			}
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		/// <summary>
		/// The context is ignored here; Unity uses it to highlight that object in the editor.
		/// </summary>
		public static void LogError(object message, Object context)
		{
			Write("Error: ", message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void Break()
		{
		}
	}
}

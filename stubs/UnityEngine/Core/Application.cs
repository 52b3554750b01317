// Stand-in for UnityEngine.Application and AsyncOperation: loading levels through the engine stand-in,
// the data paths and the platform.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate = -1;
		/// <summary>
		/// A settable field here that defaults to Android; Unity's platform is read-only and
		/// reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static string loadedLevelName
		{
			get { return loadedLevel < Engine.LevelNames.Length ? Engine.LevelNames[loadedLevel] : ""; }
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLevel(index, null);
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(Array.IndexOf(Engine.LevelNames, name), null);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLevel(index, operation);
			return operation;
		}

		/// <summary>
		/// Only logs here; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}
}

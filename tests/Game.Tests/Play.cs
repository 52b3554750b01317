using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new start of the player for each test: no objects, fresh time, input and saved data, the host's levels.
/// </summary>
public static class Play
{
	public static void NewStart(int width = 1024, int height = 768, bool keepSavedData = false)
	{
		Engine.Reset();
		Engine.Quiet = true;
		if (!keepSavedData)
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		}
		Screen.width = width;
		Screen.height = height;
		Levels.Install();
	}

	public static void Load(int level)
	{
		Application.LoadLevel(level);
		Engine.Step();
		Assert.Equal(level, Application.loadedLevel);
	}

	public static void Tap(Vector2 position)
	{
		Input.SetMouse(position, true);
		Engine.Step();
		Input.SetMouse(position, false);
		Engine.Step();
	}
}

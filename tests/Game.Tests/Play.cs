using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		// The same random rolls on every run of a test.
		UnityEngine.Random.InitState(7);
		Utilities.R = new System.Random(7);
		Levels.Install();
	}

	public static void Load(int level)
	{
		Application.LoadLevel(level);
		Engine.Step();
		Assert.Equal(level, Application.loadedLevel);
	}

	// A new start that goes through the loading level into the game level's main menu, waiting for "insert coin".
	public static void ToMainMenu(Action saved = null)
	{
		NewStart();
		saved?.Invoke();
		Load(2);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == 4, 100));
		Engine.Step(90);
		Assert.Equal(SceneEnum.MainMenuScene, Accessor.SceneManagerScript.currentSceneType);
	}

	// A tap on a UI element where the UI camera shows it.
	public static void Tap(UIElementEnum element)
	{
		Tap(Accessor.SceneManagerScript.SecondCamera.WorldToScreenPoint(Accessor.UIElementManagerScript.GetUIElement(element).transform.position));
		Engine.Step(30);
	}

	// A tap on an object where the camera shows it.
	public static void Tap(Camera camera, GameObject target)
	{
		Tap(camera.WorldToScreenPoint(target.transform.position));
		Engine.Step(30);
	}

	// From the main menu's start, past "insert coin", into a screen through its menu button.
	public static void OpenFromMenu(UIElementEnum button, SceneEnum scene)
	{
		Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		Tap(button);
		Assert.True(Engine.RunUntil(() => Accessor.SceneManagerScript.currentSceneType == scene, 200));
		Engine.Step(60);
	}

	// A run started with Play on the main menu, the tutorials passed (and the saved data given, and the level's objects
	// tuned before Play), until monsters are on screen.
	public static void StartRun(Action saved = null, Action beforePlay = null)
	{
		ToMainMenu(() =>
		{
			foreach (string lesson in new[] { "DrawingTutorialPassed", "CollectTutorialPassed", "BonusTutorialPassed", "TutorialCompleted", "FeverTutorialPassed" })
			{
				PlayerPrefs.SetInt(lesson, 1);
			}
			saved?.Invoke();
		});
		beforePlay?.Invoke();
		OpenFromMenu(UIElementEnum.ButtonPlayMainMenu, SceneEnum.GameScene);
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesOnScreen.Count > 0, 600));
	}

	// A finger drawing a sign's template on the screen.
	public static void Draw(GestureTypeEnum sign)
	{
		List<Vector2> points = Accessor.LoadGesturesScript.allGestureList.First(t => t.type == sign).unistrokes[0].points;
		float minX = points.Min(p => p.x), maxX = points.Max(p => p.x), minY = points.Min(p => p.y), maxY = points.Max(p => p.y);
		float scale = 300f / Mathf.Max(maxX - minX, maxY - minY);
		List<Vector2> stroke = points.Select(p => new Vector2(Screen.width / 2f + (p.x - (minX + maxX) / 2f) * scale, Screen.height / 2f + (p.y - (minY + maxY) / 2f) * scale)).ToList();
		for (int i = 0; i < stroke.Count; i++)
		{
			Touch(stroke[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved);
			Engine.Step();
		}
		Touch(stroke[stroke.Count - 1], TouchPhase.Ended);
		Engine.Step(10);
	}

	public static void Tap(Vector2 position)
	{
		Assert.True(OnScreen(position), "Off the screen: " + position);
		Input.SetMouse(position, true);
		Engine.Step();
		Input.SetMouse(position, false);
		Engine.Step();
	}

	// A finger on the screen for the next frame.
	public static void Touch(Vector2 position, TouchPhase phase)
	{
		Assert.True(OnScreen(position), "Off the screen: " + position);
		Input.SetTouch(position, phase);
	}

	// A finger touches only the screen.
	public static bool OnScreen(Vector2 position)
	{
		return position.x >= 0f && position.x < Screen.width && position.y >= 0f && position.y < Screen.height;
	}
}

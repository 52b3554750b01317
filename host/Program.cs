using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Loads level 0, steps frames, taps the screen now and then as a player
/// would (which skips the intro), and prints each level loaded and what the game logs. At the game level it
/// taps past "insert coin" and prints the main menu's buttons. Arguments: [width height] of the screen and the
/// most frames to run.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length >= 2)
		{
			Screen.width = int.Parse(args[0]);
			Screen.height = int.Parse(args[1]);
		}
		int maxFrames = args.Length >= 3 ? int.Parse(args[2]) : 3000;
		Levels.Install();
		Engine.LoadFirstLevel();
		for (int frame = 0; frame < maxFrames && Application.loadedLevel != 3 && Application.loadedLevel != 4; frame++)
		{
			// A tap every 6 s skips the intro once it can be skipped.
			Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), frame % 180 == 179);
			Engine.Step();
		}
		if (Application.loadedLevel != 3 && Application.loadedLevel != 4)
		{
			Console.WriteLine("Stopped after " + maxFrames + " frames in level " + Application.loadedLevel + ".");
			return 1;
		}
		Console.WriteLine("Reached the game level " + Application.loadedLevel + " at " + Time.realtimeSinceStartup.ToString("0.0") + " s.");
		Engine.Step(90);
		Console.WriteLine("Main menu: " + Accessor.SceneManagerScript.currentSceneType + "; tapping \"insert coin\".");
		Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), true);
		Engine.Step();
		Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), false);
		Engine.Step(90);
		foreach (UIElementEnum button in new[] { UIElementEnum.ButtonPlayMainMenu, UIElementEnum.ButtonShoppeMainMenu, UIElementEnum.ButtonSpecies })
		{
			UIElement element = Accessor.UIElementManagerScript.GetUIElement(button);
			Console.WriteLine(button + ": " + (element.isAvailable ? "available" : "not available") + ", alpha " + element.Sprites.Select(s => s.color.a).DefaultIfEmpty(0f).Max());
		}
		Console.WriteLine(Engine.Errors.Count + " errors.");
		return Engine.Errors.Count == 0 ? 0 : 1;
	}
}

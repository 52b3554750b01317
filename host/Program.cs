using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Loads level 0, steps frames, feeds a tap now and then as a player
/// would, and prints each level loaded and what the game logs. Arguments: [width height] of the screen and the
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
		for (int frame = 0; frame < maxFrames; frame++)
		{
			if (Application.loadedLevel == 3 || Application.loadedLevel == 4)
			{
				Console.WriteLine("Reached the game level " + Application.loadedLevel + " at " + Time.realtimeSinceStartup.ToString("0.0") + " s.");
				return Engine.Errors.Count == 0 ? 0 : 1;
			}
			// A tap every 6 s skips the intro once it can be skipped.
			Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), frame % 180 == 179);
			Engine.Step();
		}
		Console.WriteLine("Stopped after " + maxFrames + " frames in level " + Application.loadedLevel + ".");
		return 1;
	}
}

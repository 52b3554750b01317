using System;
using UnityEngine;

public static partial class GameLevel
{
	// The map: its layers, particles, sounds, the named points and bounds of the ground.
	static void BuildWorld()
	{
	}
}

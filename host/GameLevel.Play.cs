using System;
using UnityEngine;

public static partial class GameLevel
{
	// The hero, the monsters, sparks, bonuses, companions, obstacles, bosses and tutorial objects.
	static void BuildPlay()
	{
	}
}

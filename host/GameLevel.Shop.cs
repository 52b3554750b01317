using System;
using UnityEngine;

public static partial class GameLevel
{
	// The shop and the species encyclopedia, with their screens' UI.
	static void BuildShopAndSpecies()
	{
	}
}

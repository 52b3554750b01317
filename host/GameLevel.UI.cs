using System;
using UnityEngine;

public static partial class GameLevel
{
	static void BuildUI()
	{
		Obj("MainMenuUI", typeof(MainMenuUIScript));
		Obj("MainMenuUI/CreditsUI", typeof(CreditsScript));
		Obj("MainMenuUI/LeaderboardMM", typeof(MainMenuLeaderboardUIScript));
	}
}

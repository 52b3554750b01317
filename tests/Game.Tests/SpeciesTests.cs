/*
 * Exercises the species gallery from three sides: which shelf objects saved data leaves locked,
 * how a drag snaps the view between shelf families, and how kills during a run unlock a species.
 * NearestShelf reports the family the view has settled on as the index of the shelf closest to the
 * camera along x. Each test then checks that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpeciesTests
{
	static int NearestShelf()
	{
		float cameraX = Accessor.SceneManagerScript.MainCamera.transform.position.x;
		var shelves = Accessor.SpeciesContainerScript.ShelfScriptList;
		// Shelves are ordered by their absolute x distance from the camera. The closest one is
		// mapped back to its index, and a tie keeps the earlier shelf.
		return shelves.IndexOf(shelves.OrderBy(s => Mathf.Abs(s.transform.position.x - cameraX)).First());
	}

	[Fact]
	public void TheShelvesShowTheSpeciesMetUnlockedAfterARestartAndAnotherLocked()
	{
		// Saved: a flyer met and a boss beaten; the first species are owned from the start.
		Play.ToMainMenu(() =>
		{
			// Both keys are written before the menu loads, so the species scene reads them when it
			// opens.
			PlayerPrefs.SetString("UnlockedObstacles", "mon_c13");
			PlayerPrefs.SetInt("_mon_cboss", 1);
		});
		Play.OpenFromMenu(UIElementEnum.ButtonSpecies, SceneEnum.SpeciesScene);
		var shelfObjects = Accessor.SpeciesContainerScript.shelfObjectScriptList;
		// mon_c1 is owned from the start. mon_c13 is unlocked through the saved obstacle string,
		// and _mon_cboss through its own key.
		Assert.All(new[] { "mon_c1", "mon_c13", "_mon_cboss" }, met => Assert.False(shelfObjects.First(s => s.monName == met).isLocked));
		Assert.True(shelfObjects.First(s => s.monName == "mon_c4").isLocked);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADragPastTheMiddleSnapsToTheNextFamily()
	{
		Play.ToMainMenu();
		Play.OpenFromMenu(UIElementEnum.ButtonSpecies, SceneEnum.SpeciesScene);
		Assert.Equal(0, NearestShelf());
		// The mouse is held down for 11 frames, moving from 0.2 to 0.8 of the screen width. At i =
		// 10 it is at 0.2 + 0.06 * 10 = 0.8, so the drag passes the middle.
		for (int i = 0; i <= 10; i++)
		{
			Input.SetMouse(new Vector3(Screen.width * (0.2f + 0.06f * i), Screen.height / 2f, 0f), true);
			Engine.Step();
		}
		// The button is released at the last position. The 90 frames let the view snap to the next
		// family.
		Input.SetMouse(new Vector3(Screen.width * 0.8f, Screen.height / 2f, 0f), false);
		Engine.Step(90);
		Assert.Equal(1, NearestShelf());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void KillingTheUnlockCountOfASpeciesInARunUnlocksItOnTheShelf()
	{
		Play.StartRun();
		ShelfObjectScript shelfObject = Accessor.SpeciesContainerScript.shelfObjectScriptList.First(s => s.monName == "mon_c4");
		Assert.True(shelfObject.isLocked);
		// The first entry of totalKilledEnemyList is set one below mon_c4's unlock count from the
		// XML, so exactly one more kill reaches it.
		Accessor.PlayerScript.totalKilledEnemyList[0] = EnemyXMLParser.ReadUnlockKillCountFromXML("mon_c4", EnemyTypeEnum.WalkingEnemy) - 1;
		Enemy first = Accessor.EnemyCollector.enemiesOnScreen.Last();
		Play.Draw(first.enemySign);
		// The test waits up to 600 frames for an enemy whose sign differs from the first one, so
		// the second drawing cannot match an enemy that is already gone.
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesOnScreen.Any(e => e.enemySign != first.enemySign), 600));
		Play.Draw(Accessor.EnemyCollector.enemiesOnScreen.Last(e => e.enemySign != first.enemySign).enemySign);
		// The second kill reaches the count, so the species joins the owned list during the run.
		Assert.Contains(EnemyNameEnum.mon_c4, Accessor.UserScript.ownedMonomonsList);
		// The message, with the species' picture beside it.
		InfoTextController info = Accessor.UIManagerScript.gameUIScript.InfoTextController;
		Assert.True(Engine.RunUntil(() => info.infoText.text == "New Species Unlocked", 300));
		Assert.Equal("c4", info.infoSprite.GetCurrentSpriteDef().name);
		Assert.True(info.infoSprite.renderer.enabled);
		// Cutting the remaining life to 0.1 ends the run quickly, and the shelf object is expected
		// to unlock after that.
		Accessor.PlayerScript.remainingLifeTime = 0.1f;
		Assert.True(Engine.RunUntil(() => !shelfObject.isLocked, 600));
		Assert.Empty(Engine.Errors);
	}
}

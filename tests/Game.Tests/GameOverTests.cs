/*
 * These tests follow what happens after a run ends: the revive offer, its purchase or refusal, and
 * the results screen with its replay, home and shop buttons. EndRunByTime sets the life time
 * nearly to zero and waits until the game can revive, which is always the starting point. A tap at
 * (20, 20) declines the offer, and WaitForResults holds until the replay button has finished
 * moving into place. Checks cover both in-memory values on Accessor and what PlayerPrefs saved.
 */
using UnityEngine;
using Xunit;

public class GameOverTests
{
	// The run's life time runs out; the revive offer comes in.
	static void EndRunByTime()
	{
		// Half a second of life left, so the run ends by time within the 300-frame wait.
		Accessor.PlayerScript.remainingLifeTime = 0.5f;
		Assert.True(Engine.RunUntil(() => Accessor.StageManagerScript.canRevive, 300));
		Assert.Equal(UIElementManager.UISceneEnum.Revive, Accessor.UIElementManagerScript.CurUIScene);
	}

	// The results walk their steps until the replay button stands in its place.
	static void WaitForResults()
	{
		// The element is fetched once, and its transform is compared with originalPos on every
		// frame.
		UIElement replay = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonReplay);
		// The scene being GameOver is not enough; the button also has to have settled at its
		// original local position.
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.GameOver
			&& replay.transform.localPosition == replay.originalPos, 600));
	}

	[Fact]
	public void ARunEndedByTimeGoesToTheResultsAndANewHighScoreIsSaved()
	{
		Play.StartRun();
		Accessor.PlayerScript.SetScore(40);
		EndRunByTime();
		// A time-out game over is logged as an analytics design event with the reason Time.
		Assert.Contains(Engine.Logs, l => l.StartsWith("GA design event: GameOver : Time"));

		// A tap outside the offer declines it at once.
		Play.Tap(new Vector2(20f, 20f));
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.GameOver, 60));
		WaitForResults();
		UIElement badge = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.AllTimeBest);
		// The all-time-best badge standing in place shows that 40 counted as a new best.
		Assert.Equal(badge.originalPos, badge.transform.localPosition);

		// Restarts but keeps PlayerPrefs, so the value read next is the one saved, not a value
		// held in memory.
		Play.NewStart(keepSavedData: true);
		Assert.Equal(40, PlayerPrefs.GetInt("HighScore"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ACompletedMissionsRewardIsCollectedOnTheResultsAndSaved()
	{
		Play.StartRun();
		// Marking the objective complete makes its reward pop-up appear after the offer is
		// declined.
		Accessor.ObjectiveManagerScript.isObjectiveCompleted = true;
		EndRunByTime();
		Play.Tap(new Vector2(20f, 20f));
		Assert.True(Engine.RunUntil(() => Accessor.UIManagerScript.popUpManager.isPopUpActive, 150));
		// Fifteen frames for the pop-up to settle before its collect button is tapped.
		Engine.Step(15);
		Play.Tap(UIElementEnum.t2popUpCollectButton);
		// The reward of 100 is credited as soon as the button is tapped, before the results
		// finish.
		Assert.Equal(100, Accessor.UserScript.totalSparkCount);
		WaitForResults();
		// By the end of the results the same 100 is also saved under Sparks.
		Assert.Equal(100, PlayerPrefs.GetInt("Sparks"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReviveWithEnoughSparksTakesTheCostAndPlayResumes()
	{
		Play.StartRun();
		Accessor.UserScript.SetTotalSparkCount(500);
		EndRunByTime();
		// The revive cost comes from the player script, and the offer's text mesh has to show
		// exactly that number.
		int cost = Accessor.PlayerScript.GetReviveCost();
		Assert.Equal(cost.ToString(), Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ReviveContainter).GetComponentInChildren<tk2dTextMesh>().text);

		Play.Tap(UIElementEnum.ReviveContainter);
		// The cost is deducted in memory and saved in the same tap: 500 − cost in both places.
		Assert.Equal(500 - cost, Accessor.UserScript.totalSparkCount);
		Assert.Equal(500 - cost, PlayerPrefs.GetInt("Sparks"));
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 150));
		Assert.True(Accessor.PlayerScript.remainingLifeTime > 0f);
		Assert.Equal(UIElementManager.UISceneEnum.InGame, Accessor.UIElementManagerScript.CurUIScene);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADeathSoonAfterARevivalGetsAWholeOfferOfItsOwn()
	{
		Play.StartRun();
		Accessor.UserScript.SetTotalSparkCount(500);
		EndRunByTime();
		Play.Tap(UIElementEnum.ReviveContainter);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 150));

		// A second death is forced directly, with Enemy as its reason, right after the revival.
		Accessor.StageManagerScript.GameOver(GameOverReason.Enemy);
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.Revive, 150));
		// Sixty frames later the offer is still open, which shows the first revival did not
		// shorten it.
		Engine.Step(60);
		Assert.True(Accessor.StageManagerScript.canRevive);
		Assert.Equal(UIElementManager.UISceneEnum.Revive, Accessor.UIElementManagerScript.CurUIScene);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReviveWithoutEnoughSparksOpensTheBuyMoreStarsPopUpAndTheOfferEndsInTheResults()
	{
		Play.StartRun();
		// No sparks are set, so the balance is 0 and cannot cover any cost.
		EndRunByTime();
		Play.Tap(UIElementEnum.ReviveContainter);
		PopUpManager popUps = Accessor.UIManagerScript.popUpManager;
		Assert.True(popUps.isPopUpActive);
		Assert.StartsWith("Not Enough Stars", popUps.t1descriptionText.text);

		Play.Tap(UIElementEnum.t1popUpSkipButton);
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.GameOver, 200));
		// Skipping the pop-up charges nothing; the balance stays at 0.
		Assert.Equal(0, Accessor.UserScript.totalSparkCount);
		Assert.Equal(GameStateEnum.GameOver, Accessor.GameStateScript.CurGameState);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReplayStartsANewRun()
	{
		Play.StartRun();
		Accessor.PlayerScript.SetScore(40);
		EndRunByTime();
		Play.Tap(new Vector2(20f, 20f));
		WaitForResults();

		Play.Tap(UIElementEnum.ButtonReplay);
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.InGame, 150));
		Assert.Equal(GameStateEnum.GameDuring, Accessor.GameStateScript.CurGameState);
		Assert.Equal(SceneEnum.GameScene, Accessor.SceneManagerScript.currentSceneType);
		// The new run starts from score 0 even though the last one reached 40.
		Assert.Equal(0, Accessor.PlayerScript.GetScore());
		// The new run gets a fresh life time of more than 30 seconds.
		Assert.True(Accessor.PlayerScript.remainingLifeTime > 30f);
		// Monsters spawn again within 300 frames.
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesOnScreen.Count > 0, 300));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HomeReturnsToTheMainMenu()
	{
		Play.StartRun();
		EndRunByTime();
		Play.Tap(new Vector2(20f, 20f));
		WaitForResults();

		Play.Tap(UIElementEnum.ButtonHome);
		Assert.True(Engine.RunUntil(() => Accessor.SceneManagerScript.currentSceneType == SceneEnum.MainMenuScene, 150));
		Assert.Equal(UIElementManager.UISceneEnum.MainMenu, Accessor.UIElementManagerScript.CurUIScene);
		Assert.True(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonPlayMainMenu).gameObject.activeInHierarchy);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheResultsShopButtonOpensTheShop()
	{
		Play.StartRun();
		EndRunByTime();
		Play.Tap(new Vector2(20f, 20f));
		WaitForResults();

		Play.Tap(UIElementEnum.ButtonShoppe);
		Assert.True(Engine.RunUntil(() => Accessor.SceneManagerScript.currentSceneType == SceneEnum.ShopScene, 200));
		Assert.Empty(Engine.Errors);
	}
}

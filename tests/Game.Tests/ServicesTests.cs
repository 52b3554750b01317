/*
 * These tests cover the game's outside services as they run here: leaderboards and sign-in,
 * screenshot sharing, the ad sequence at game over, local reminders and analytics events. The log
 * lines in Engine.Logs show which path a service took; EndRun and WaitForResults bring a run to
 * its finished results screen. AdStep reaches the ad manager's private static progress through
 * reflection, so tests can set it and read it back. Language and saved data are restored or set in
 * Play callbacks before each start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	static UIElement Element(UIElementEnum element)
	{
		return Accessor.UIElementManagerScript.GetUIElement(element);
	}

	static string SpriteOf(UIElementEnum element)
	{
		return Element(element).Sprites[0].GetCurrentSpriteDef().name;
	}

	static bool Logged(string start)
	{
		return Engine.Logs.Any(l => l.StartsWith(start));
	}

	// The run's life time runs out and a tap beside the revive offer declines it.
	static void EndRun()
	{
		// With 0.1 s left, the revive offer comes quickly, and the 30 frames after it let the
		// offer settle before the decline tap.
		Accessor.PlayerScript.remainingLifeTime = 0.1f;
		Assert.True(Engine.RunUntil(() => Accessor.UIElementManagerScript.CurUIScene == UIElementManager.UISceneEnum.Revive, 300));
		Engine.Step(30);
		Play.Tap(new Vector2(20f, 20f));
	}

	// The results' last step: the shop button in its place.
	static void WaitForResults()
	{
		UIElement shop = Element(UIElementEnum.ButtonShoppe);
		// The shop button is the last results element to arrive, so its being in place means the
		// results are done.
		Assert.True(Engine.RunUntil(() => shop.gameObject.activeInHierarchy && shop.transform.localPosition == shop.originalPos, 600));
	}

	/// <summary>
	/// A static field, so it is read and written with a null target.
	/// </summary>
	static readonly FieldInfo AdStep = typeof(AdvertisementManager).GetField("_interstitialProgress", BindingFlags.NonPublic | BindingFlags.Static);

	[Fact]
	public void TheEndGameLeaderboardButtonCyclesItsThreeBoardsWithTheSignedOutSprites()
	{
		Play.StartRun();
		EndRun();
		WaitForResults();
		UILeaderboardItem[] rows = new[] { UIElementEnum.GCSpidey, UIElementEnum.GCBat, UIElementEnum.GCCrow, UIElementEnum.GCVader, UIElementEnum.GCViking }
			.Select(e => (UILeaderboardItem)Element(e)).ToArray();
		Assert.Equal("GC_WorldDC", SpriteOf(UIElementEnum.GCButton));
		// Each row shows "N/A" and "0" while there are no scores.
		Assert.All(rows, row => Assert.Equal(new[] { "N/A", "0" }, row.TextMeshes.Select(t => t.text)));

		// Signed out, the button asks to sign in, which fails: the board stays.
		Play.Tap(UIElementEnum.GCButton);
		Assert.True(Logged("GameKitManager: sign-in failed"));
		Assert.False(Accessor.GameKitManager.PlayerAuthenticated);
		Assert.Equal("GC_WorldDC", SpriteOf(UIElementEnum.GCButton));

		// The cycle a signed-in press runs, out of reach here: friends; the next round's results (what each game over
		// runs) start on the world board again; then friends, Facebook friends (its connect button shown), world.
		EndGameLeaderboardUIScript boards = Accessor.UIManagerScript.gameUIScript.LeaderboardUI;
		// The coroutine is started on the leaderboard script itself; 45 frames give its change
		// time to finish.
		boards.StartCoroutine(boards.ChangeLeaderboards());
		Engine.Step(45);
		Assert.Equal("GC_FriendsDC", SpriteOf(UIElementEnum.GCButton));
		// InitLeaderboards is what each results screen runs, and it brings the button back to the
		// world board.
		boards.InitLeaderboards();
		Assert.Equal("GC_WorldDC", SpriteOf(UIElementEnum.GCButton));
		foreach (var (sprite, connectAlpha) in new[] { ("GC_FriendsDC", 0f), ("FB_FriendsDC", 1f), ("GC_WorldDC", 0f) })
		{
			boards.StartCoroutine(boards.ChangeLeaderboards());
			Engine.Step(45);
			Assert.Equal(sprite, SpriteOf(UIElementEnum.GCButton));
			// The connect button's alpha is compared to two decimals: fully shown only on the
			// Facebook friends board.
			Assert.Equal(connectAlpha, Element(UIElementEnum.GCFBConnectButton).Sprites[0].color.a, 2);
			if (connectAlpha == 1f)
			{
				// Facebook's queue (login, permissions, scores) ends on the failed login.
				Play.Tap(UIElementEnum.GCFBConnectButton);
				Assert.True(Logged("Facebook login failed"));
				// The queue reports itself complete even though the login failed.
				Assert.True(FBConnector.Instance.ProcessCompleted);
				Assert.Equal(sprite, SpriteOf(UIElementEnum.GCButton));
			}
		}
		Assert.All(rows, row => Assert.Equal(new[] { "N/A", "0" }, row.TextMeshes.Select(t => t.text)));
		// No button action may be left running after the failed sign-ins.
		Assert.False(Accessor.UIButtonManagerScript.IsActionPerforming);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMainMenusLeaderboardAndAchievementsButtonsAskToSignInAndStaySignedOut()
	{
		Play.ToMainMenu();
		Play.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		Play.Tap(UIElementEnum.MMButton);
		Play.Tap(UIElementEnum.ButtonMenu);
		Play.Tap(UIElementEnum.GameCenter);
		// One sign-in failure for each of the two service buttons.
		Assert.Equal(2, Engine.Logs.Count(l => l == "GameKitManager: sign-in failed"));
		Assert.False(Accessor.GameKitManager.PlayerAuthenticated);
		Assert.False(Logged("PlayGameServices: not signed in, leaderboard"));
		Assert.False(Logged("PlayGameServices: not signed in, achievements"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AScreenShotIsSavedToItsFileAndAFailedShareGivesNoReward()
	{
		Play.StartRun();
		EndRun();
		WaitForResults();
		string file = Path.Combine(Application.persistentDataPath, "ScreenShotDarklings");
		int sparks = Accessor.UserScript.totalSparkCount;
		Transform plane = Element(UIElementEnum.SSPlane).transform;

		Play.Tap(UIElementEnum.SSPlane);
		// Tapping the screenshot plane moves it to a local z of −30, and it has to stay there
		// after both failed shares.
		Assert.Equal(new Vector3(0f, 0f, -30f), plane.localPosition);
		Play.Tap(UIElementEnum.ShareSSOnFB);
		// Sharing writes the screenshot file before the login is tried.
		Assert.True(File.Exists(file));
		Assert.True(Logged("Facebook login failed"));
		Play.Tap(UIElementEnum.ShareSSOnTwitter);
		Assert.True(Logged("Twitter login failed"));
		Assert.Equal(new Vector3(0f, 0f, -30f), plane.localPosition);
		Assert.Equal(sparks, Accessor.UserScript.totalSparkCount);
		// No date is saved, because no share succeeded.
		Assert.False(PlayerPrefs.HasKey("LastSSDate"));
		Assert.False(Accessor.UIButtonManagerScript.IsActionPerforming);

		// The file is deleted first so its reappearance proves that saving to the roll wrote it.
		File.Delete(file);
		Play.Tap(UIElementEnum.SaveToRoll);
		Assert.True(File.Exists(file));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASucceededShareGives150SparksOnceADay()
	{
		Play.ToMainMenu(() => PlayerPrefs.SetInt("Sparks", 100));
		// No share succeeds through the stand-ins: the share managers' success call, as they would make it.
		ScreenShotScript shot = Accessor.UIManagerScript.gameUIScript.screenShotScript;
		shot.SucceedEvent(150);
		// Only the first success on a day pays: 100 + 150 = 250, and the second call adds nothing.
		shot.SucceedEvent(150);
		Assert.Equal(250, Accessor.UserScript.totalSparkCount);
		Assert.Equal(250, PlayerPrefs.GetInt("Sparks"));
		// The day of the month is what gets saved.
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("LastSSDate"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachGameOverTakesOneStepOfTheKeptAdSequenceAndTheLastWraps()
	{
		// A later start reads the schedule kept from the first one.
		Play.StartRun(() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "Advertisement.json"),
			"{\"ValidUntil\":\"12-31-2099 0:00:00\",\"GameOverSequence\":[\"AppLovinInterstitial\",\"AdmobInterstitial\"],\"RewardedAds\":[\"AppLovinRewarded\"]}"));
		// The sequence's last step, as the game over before left it.
		AdStep.SetValue(null, 1);
		EndRun();
		WaitForResults();
		Assert.True(Logged("GA design event: GameOver : Time"));
		// The second entry's interstitial shows and the first's does not, and afterwards the step
		// wraps back to 0.
		Assert.True(Logged("AdvertisementManager: Show Admob Interstitial!"));
		Assert.False(Logged("AdvertisementManager: Show AppLovin Interstitial!"));
		Assert.Equal(0, AdStep.GetValue(null));
		// The game-over counter is saved and reaches 1.
		Assert.Equal(1, PlayerPrefs.GetInt("TotalGameOvers"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EveryThirdGameOverOffersTheCompanionsInsteadOfAnAdAndNoRewardedAdIsReady()
	{
		// Two game overs are already saved, so this run's end is the third.
		Play.StartRun(() => PlayerPrefs.SetInt("TotalGameOvers", 2));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Advertisement.json")));
		// The ad step is captured so the test can show that the companion offer leaves it
		// unchanged.
		object step = AdStep.GetValue(null);
		EndRun();
		Assert.True(Engine.RunUntil(() => Accessor.UIManagerScript.popUpManager.isPopUpActive, 300));
		Engine.Step(15);
		// The check button on the companions pop-up is tapped to dismiss it.
		Play.Tap(UIElementEnum.t3popUpCheckButton);
		WaitForResults();
		Assert.True(Logged("AdvertisementManager: There are no ready rewarded ads!"));
		Assert.False(Logged("AdvertisementManager: Show"));
		Assert.Equal(step, AdStep.GetValue(null));
		// The third game over resets the counter to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("TotalGameOvers"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheNotificationTextsLoadForTheCurrentLanguageWithoutTheNetwork()
	{
		Play.ToMainMenu();
		string bundled = Resources.Load<TextAsset>("NotificationMessages").text;
		Assert.Equal(bundled, NotificationXMLLoader.currentNotificationAsset);
		// The text comes from the bundled resource, and no downloaded copy was written.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "NotificationMessages.xml")));
		NotificationManager notifications = UnityEngine.Object.FindObjectOfType<NotificationManager>();
		// The messages are private, so they are read by reflection.
		var messages = (NotificationManager.NotificationMessage[])typeof(NotificationManager).GetField("_messages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(notifications);
		Assert.Equal(3, messages.Length);
		Assert.All(messages, m => Assert.False(string.IsNullOrWhiteSpace(m.NotificationInLanguage[Language.CurrentLanguage()])));
		Assert.Equal("The Darklings are back! Come and save the world from darkness.", messages[0].NotificationInLanguage[LanguageCode.EN]);
		Assert.Empty(Engine.Errors);
	}

	// A language the notifications lack (RU) falls back to English.
	[Theory]
	[InlineData(LanguageCode.EN, "The Darklings are back! Come and save the world from darkness.")]
	[InlineData(LanguageCode.TR, "Darklings geri döndü! Gel ve dünyayı karanlıktan kurtar.")]
	[InlineData(LanguageCode.RU, "The Darklings are back! Come and save the world from darkness.")]
	public void AStartSchedulesTheFirstReminderADayLaterInTheCurrentLanguage(LanguageCode language, string text)
	{
		// The scheduled list is cleared first so Single sees only what this start scheduled.
		Prime31.EtceteraAndroid.Scheduled.Clear();
		try
		{
			Play.ToMainMenu(() => Language.SwitchLanguage(language));
		}
		finally
		{
			// English is restored even if the start throws, so later tests run in English.
			Language.SwitchLanguage(LanguageCode.EN);
		}
		// 86400 seconds is one day; exactly one reminder is scheduled, with the expected text.
		Assert.Equal((86400L, text), Assert.Single(Prime31.EtceteraAndroid.Scheduled));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstBuysAndAPaidStarPackReachAnalytics()
	{
		// 2000 saved sparks are enough for both buys of blast.
		Play.ToMainMenu(() => PlayerPrefs.SetInt("Sparks", 2000));
		Play.OpenFromMenu(UIElementEnum.ButtonShoppeMainMenu, SceneEnum.ShopScene);
		Play.Tap(UIElementEnum.UpgradesButton);
		StoreItem blast = Accessor.StoreScript.storeItemList.First(item => item.ItemInfo.Title == "blast");
		Play.Tap(Accessor.SceneManagerScript.MainCamera, blast.payButtonScript.gameObject);
		// The second tap makes the second purchase, which logs its own event.
		Play.Tap(Accessor.SceneManagerScript.MainCamera, blast.payButtonScript.gameObject);
		Play.Tap(UIElementEnum.GetMoreButton);
		// ShopTests' helper taps a paid star pack; true is passed as its argument.
		ShopTests.TapMoneyPack(true);
		Assert.True(Logged("GA design event: First Buy Item: blast"));
		Assert.True(Logged("GA design event: Second Buy Item:blast"));
		Assert.True(Logged("GA business event: 1000 Stars"));
		Assert.True(Logged("GA design event: FirstIAP: 1000"));
		Assert.Empty(Engine.Errors);
	}
}

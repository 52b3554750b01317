/*
 * Walks the start-up levels in the order the game loads them: the logo level 0, the intro level 1,
 * the loading level 2, and then a game level chosen from the saved quality. Each test begins from
 * Play.NewStart and checks the timing, the taps and the saved settings at each step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LogoLevelLoadsTheIntroOnlyAfterItsFadesWithTheLogoOpaque()
	{
		Play.NewStart();
		Engine.LoadFirstLevel();
		PreLoadGame preLoad = Object.FindObjectOfType<PreLoadGame>();
		Assert.Equal(0f, preLoad.Logo.color.a);
		float logoAlpha = 0f, glowAlpha = 0f;
		// The loop keeps the alphas of the last frame before level 1 loads. It stops after 10
		// seconds of game time in case the load never happens.
		while (Application.loadedLevel == 0 && Time.time < 10f)
		{
			logoAlpha = preLoad.Logo.color.a;
			glowAlpha = preLoad.Glow.renderer.material.color.a;
			Engine.Step();
		}
		Assert.Equal(1, Application.loadedLevel);
		// The load must wait for the fades, so it cannot come before 2.9 seconds.
		Assert.True(Time.time >= 2.9f, "loaded at " + Time.time);
		Assert.Equal(1f, logoAlpha, 3);
		Assert.InRange(glowAlpha, 0.28f, 0.45f);
		// A fresh start leaves both WideScreen and Quality saved as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("WideScreen"));
		Assert.Equal(0, PlayerPrefs.GetInt("Quality"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(1024, 768, 2)]
	[InlineData(1920, 1080, 5)]
	public void IntroIgnoresAnEarlyTapAndALaterTapLoadsTheLoadingLevel(int width, int height, int loadingLevel)
	{
		Play.NewStart(width, height);
		Engine.LoadFirstLevel();
		Play.Load(1);
		// Taps at time 0 and just after 4 seconds must not stop the sequence. Only the tap after 5
		// seconds stops it.
		Play.Tap(Vector2.zero);
		Engine.RunUntil(() => Time.time > 4f, 200);
		Play.Tap(Vector2.zero);
		Assert.True(Object.FindObjectOfType<USSequencer>().IsPlaying);
		Engine.RunUntil(() => Time.time > 5f, 200);
		Play.Tap(Vector2.zero);
		Assert.False(Object.FindObjectOfType<USSequencer>().IsPlaying);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel != 1, 100));
		Assert.Equal(loadingLevel, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(1, 3)]
	[InlineData(0, 4)]
	public void LoadingLevelShowsATipAndLoadsTheGameLevelOfTheQuality(int quality, int gameLevel)
	{
		Play.NewStart();
		PlayerPrefs.SetInt("Quality", quality);
		Play.Load(2);
		SplashScreenScript splash = Object.FindObjectOfType<SplashScreenScript>();
		// The test waits up to 30 frames for a tip to appear.
		Engine.RunUntil(() => splash.LoadingText.text != "", 30);
		string tip = splash.LoadingText.text;
		// The tip must match a title-cased entry of firstQuarter, and no raw "FIRST_" text may
		// show.
		Assert.Contains(tip, splash.firstQuarter.Select(t => Utilities.ToTitleCase(t, Utilities.TitleCase.All)));
		Assert.DoesNotContain("FIRST_", tip);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == gameLevel, 100));
		Assert.Empty(Engine.Errors);
	}
}

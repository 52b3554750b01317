/*
 * These tests cover the title screen after the first tap: which buttons appear, the sound toggle,
 * starting a game, and an empty corner tap. Shown treats a button as visible only when it is
 * available, active in the hierarchy and fully opaque. The main menu tests tap the screen's middle
 * and wait 60 frames for the menu to fade in before tapping buttons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static bool Shown(UIElementEnum button)
	{
		UIElement element = Accessor.UIElementManagerScript.GetUIElement(button);
		// An alpha above 0.99 on every sprite means the fade-in has finished.
		return element.isAvailable && element.gameObject.activeInHierarchy && element.Sprites.All(s => s.color.a > 0.99f);
	}

	[Fact]
	public void TheFirstTapBringsPlayShopAndSpecies()
	{
		Play.ToMainMenu();
		UIElementEnum[] buttons = { UIElementEnum.ButtonPlayMainMenu, UIElementEnum.ButtonShoppeMainMenu, UIElementEnum.ButtonSpecies };
		// Before the first tap, none of the three buttons is shown.
		Assert.DoesNotContain(buttons, Shown);
		Play.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		Assert.All(buttons, b => Assert.True(Shown(b), b + " not shown"));
		// The insert-coin text is turned off once the buttons come in.
		Assert.False(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Text_InsertCoin).gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VolumeMutesAndASecondPressUnmutes()
	{
		Play.ToMainMenu();
		Play.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		// The side menu opens first; the volume button sits inside it.
		Play.Tap(UIElementEnum.ButtonMenu);
		Play.Tap(UIElementEnum.Volume);
		Assert.True(AudioListener.pause);
		// The toggled state shows in the button's first sprite name as well as in
		// AudioListener.pause.
		Assert.Equal("SideMenu_SoundOff", Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].GetCurrentSpriteDef().name);
		Play.Tap(UIElementEnum.Volume);
		Assert.False(AudioListener.pause);
		Assert.Equal("SideMenu_Sound", Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].GetCurrentSpriteDef().name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayStartsTheGameScene()
	{
		Play.ToMainMenu();
		Play.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		Play.Tap(UIElementEnum.ButtonPlayMainMenu);
		Assert.True(Engine.RunUntil(() => Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene, 200));
		Engine.Step(60);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapOnTheEmptySpotOnTheRightStartsNoLogin()
	{
		Play.ToMainMenu();
		Play.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Engine.Step(60);
		// This fixed pixel point is the empty spot on the right that the test name refers to.
		Play.Tap(new Vector2(850f, 223f));
		Engine.Step(30);
		// No login attempt may be logged.
		Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Facebook login failed"));
		Assert.Empty(Engine.Errors);
	}
}

/*
 * Drives the shop scene through its taps and checks how sparks saved in PlayerPrefs are spent.
 * Each test starts with ToShop, which seeds the spark balance as setup for the trip to the main
 * menu, opens the shop and taps one section tab. Row finds a store row by its title, and Buy taps
 * that row's pay button through the main camera. The assertions read both the row's own fields and
 * PlayerPrefs, so the shown state and the saved value must agree. Every test ends by requiring
 * that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static StoreItem Row(string title)
	{
		// First throws when no row has the title, so a renamed item fails the test right here.
		return Accessor.StoreScript.storeItemList.First(item => item.ItemInfo.Title == title);
	}

	static void Buy(StoreItem row)
	{
		Play.Tap(Accessor.SceneManagerScript.MainCamera, row.payButtonScript.gameObject);
	}

	static void ToShop(int sparks, UIElementEnum section)
	{
		// The balance is passed as setup to the menu trip rather than set afterwards, so it is
		// already in place when the shop opens.
		Play.ToMainMenu(() => PlayerPrefs.SetInt("Sparks", sparks));
		Play.OpenFromMenu(UIElementEnum.ButtonShoppeMainMenu, SceneEnum.ShopScene);
		Play.Tap(section);
	}

	[Fact]
	public void AnUpgradeBoughtWithEnoughSparksRaisesItsLevelAndTheNextCostsDouble()
	{
		ToShop(2000, UIElementEnum.UpgradesButton);
		StoreItem blast = Row("blast");
		// The price is read before any purchase. With a price of 100, the first buy leaves 1900
		// sparks and the next price at 200.
		int price = (int)blast.payButtonScript.Price;
		Buy(blast);
		Assert.Equal(1, blast.itemLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("blast"));
		Assert.Equal(2000 - price, PlayerPrefs.GetInt("Sparks"));
		Assert.Equal(2 * price, (int)blast.payButtonScript.Price);
		Buy(blast);
		Assert.Equal(2, blast.itemLevel);
		// Both purchases are paid: with a first price of 100 the balance is 2000 - 100 - 200 =
		// 1700, which is 2000 - 3 * 100.
		Assert.Equal(2000 - 3 * price, PlayerPrefs.GetInt("Sparks"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TooFewSparksOpenThePopUpAndTakeNothing()
	{
		// A balance of 10 is expected to be below blast's first price, so the purchase is refused.
		ToShop(10, UIElementEnum.UpgradesButton);
		Buy(Row("blast"));
		Assert.True(Accessor.UIManagerScript.popUpManager.isPopUpActive);
		Assert.Equal(0, Row("blast").itemLevel);
		Assert.Equal(10, PlayerPrefs.GetInt("Sparks"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOwnedCostumeIsSelectedNotBoughtAgain()
	{
		ToShop(5000, UIElementEnum.CustomizationButton);
		StoreItem ninja = Row("ninja");
		Buy(ninja);
		int afterFirst = PlayerPrefs.GetInt("Sparks");
		Assert.True(afterFirst < 5000);
		Assert.Equal("ninja", PlayerPrefs.GetString("LumType"));
		// The lum row is never paid for in this test, yet the later check against afterFirst shows
		// that selecting it cost nothing.
		Buy(Row("lum"));
		Assert.Equal("lum", PlayerPrefs.GetString("LumType"));
		Buy(ninja);
		Assert.Equal("ninja", PlayerPrefs.GetString("LumType"));
		// The balance still matches the one after the only paid purchase, so re-selecting the
		// owned ninja costume charged nothing.
		Assert.Equal(afterFirst, PlayerPrefs.GetInt("Sparks"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AMoneyPackGivesStarsOnlyWhenTheBillingSucceeds(bool paid)
	{
		ToShop(100, UIElementEnum.GetMoreButton);
		TapMoneyPack(paid);
		// Starting from 100, a successful pack adds 1000 sparks, and a failed billing leaves the
		// balance unchanged.
		Assert.Equal(paid ? 1100 : 100, PlayerPrefs.GetInt("Sparks"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFailedTwitterLoginLeavesThePopUpToCloseAndBackToTheMenu()
	{
		ToShop(100, UIElementEnum.GetMoreButton);
		// The tap on the pop-up's "Separator7" child is expected to start the Twitter login. The
		// 150 frames give the failure time to be logged.
		Play.Tap(Accessor.SceneManagerScript.MainCamera, Accessor.StorePopUpScript.transform.Find("Separator7").gameObject);
		Engine.Step(150);
		Assert.Contains(Engine.Logs, l => l.StartsWith("Twitter login failed"));
		// A tap near the left edge at mid height is the one that closes the pop-up.
		Play.Tap(new Vector2(20f, Screen.height / 2f));
		Engine.Step(30);
		Assert.False(Accessor.ShopStageManagerScript.isPopUpMenuActive);
		Play.Tap(UIElementEnum.ButtonBack);
		// RunUntil reports whether the condition held within 200 frames, so a scene change that
		// never happens fails the assert.
		Assert.True(Engine.RunUntil(() => Accessor.SceneManagerScript.currentSceneType == SceneEnum.MainMenuScene, 200));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WatchAVideoWithNoAdReadyLeavesTheStarCounter()
	{
		ToShop(10, UIElementEnum.UpgradesButton);
		Buy(Row("blast"));
		Play.Tap(UIElementEnum.t1watchmoviebutton);
		// 45 * 30 frames pass. With no ad ready, every star counter sprite must stay fully opaque.
		Engine.Step(45 * 30);
		Assert.All(Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.StarCounter).Sprites, s => Assert.Equal(1f, s.color.a));
		Assert.Empty(Engine.Errors);
	}

	// A tap on the first money pack of the "get more stars" pop-up, billing set to succeed or not for that tap only.
	public static void TapMoneyPack(bool paid)
	{
		// The flag is static. The finally block resets it, so a tap that fails or throws cannot
		// carry a successful billing into later tests.
		GoogleIAB.TestPurchasesSucceed = paid;
		try
		{
			// Passing true includes inactive children. The first sprite tagged PriceSeparator is
			// taken as the pack.
			GameObject pack = Accessor.StorePopUpScript.GetComponentsInChildren<tk2dSprite>(true).First(s => s.CompareTag("PriceSeparator")).gameObject;
			Play.Tap(Accessor.SceneManagerScript.MainCamera, pack);
			Engine.Step(60);
		}
		finally
		{
			GoogleIAB.TestPurchasesSucceed = false;
		}
	}
}

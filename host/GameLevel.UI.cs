/*
 * Builds every UI screen's object tree in code for the UI camera. A table of elements drives one
 * loop, which gives each element its script, a sprite and collider when it has an art size, and
 * its positions. The steps after it fetch those same objects again by path through Obj to add
 * parts and to wire them into GameUIScript, CreditsScript, ScreenShotScript, PopUpManager and
 * UIManager. Components are fetched only after the loop has added them. The game's elements and
 * the pop-up templates are switched off only once everything under them exists.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class GameLevel
{
	// The UI of the main menu, the game (HUD, pause, revive, boss HUD), the game over screen, the pop-ups and the
	// shared elements, seen by the UI camera (x ±6.7, y 95..105 at 1024x768): each screen's root and the shared
	// elements' parent at y 100, each element named after its UIElementEnum value.
	static void BuildUI()
	{
		// Element positions below are local to these roots. For example, a y of 4.3 lands at world
		// y 104.3, inside the UI camera's 95 to 105.
		foreach (string root in new[] { "MainMenuUI", "GameUI", "SharedUI" })
		{
			Obj(root).transform.localPosition = new Vector3(0f, 100f, 0f);
		}
		Obj("MainMenuUI", typeof(MainMenuUIScript), typeof(FeedBackScript));
		GameUIScript gameUI = Obj("GameUI", typeof(GameUIScript), typeof(ScreenBottomMessageScript)).GetComponent<GameUIScript>();
		// The field gets the ScreenBottomMessageScript that was added to the same object just
		// above.
		gameUI.screenBottomMessageScript = gameUI.GetComponent<ScreenBottomMessageScript>();
		gameUI.screenBottomMessageScript.fadeDuration = 0.4f;

		// Elements: path, kind, local position, art size (its sprite; a button's collider), offset off screen.
		string[] rows = { "Spidey", "Bat", "Crow", "Vader", "Viking" };
		// The generated leaderboard rows write 5.0 and 0.0, so every slot infers as double and
		// matches the table's tuple type for Concat. Main-menu rows sit 0.9 apart from y 2.4 (2.4,
		// 1.5, 0.6, -0.3, -1.2) and slide 5 to the right. Game-over rows sit 0.65 apart, from 0.8
		// down to -1.8.
		foreach (var (path, type, x, y, w, h, dx, dy) in new (string, Type, double, double, double, double, double, double)[]
		{
			("MainMenuUI/DARKLINGS", typeof(UIElement), 0, 2.2, 7, 2.5, 0, 0),
			("MainMenuUI/Text_InsertCoin", typeof(UIElementTextMesh), 0, -2.6, 0, 0, 0, 0),
			("MainMenuUI/ButtonPlayMainMenu", typeof(UIButton), 0, -1.2, 3, 1.4, 0, 0),
			("MainMenuUI/ButtonShoppeMainMenu", typeof(UIButton), -3.2, -3.2, 2.4, 1.2, 0, 0),
			("MainMenuUI/ButtonSpecies", typeof(UIButton), 3.2, -3.2, 2.4, 1.2, 0, 0),
			("MainMenuUI/ButtonMenu", typeof(UIButton), -5.9, -4.2, 1.1, 1.1, 0, -2),
			("MainMenuUI/GameCenter", typeof(UIButton), -5.9, -2.9, 1, 1, 0, 0),
			("MainMenuUI/Volume", typeof(UIButton), -5.9, -1.7, 1, 1, 0, 0),
			("MainMenuUI/Info", typeof(UIButton), -5.9, -0.5, 1, 1, 0, 0),
			("MainMenuUI/JellyPromote", typeof(UIButton), 5.9, 4.2, 1.2, 1.2, 0, 2),
			("MainMenuUI/MMButton", typeof(UIButton), 5.9, -4.2, 1.1, 1.1, 0, -2),
			("MainMenuUI/CreditsUI", typeof(UIElement), 0, 0, 0, 0, 0, 0),
			("MainMenuUI/LeaderboardMM", typeof(UIElement), 0, 0, 0, 0, 0, 0),
			("MainMenuUI/LeaderboardMM/MMFBConnectButton", typeof(UIButton), 4.4, -2.1, 2.6, 0.8, 0, 0),
			("SharedUI/LevelAndBest", typeof(UIElement), 0, 4.3, 0, 0, 0, 2),
			("SharedUI/LevelAndBest/Best", typeof(UIElementTextMesh), 1.6, 0, 0, 0, 0, 0),
			("SharedUI/LevelAndBest/Level", typeof(UIElementTextMesh), -1.6, 0, 0, 0, 0, 0),
			("SharedUI/ButtonBack", typeof(UIButton), -5.9, 4.2, 1.1, 1.1, -2.5, 0),
			("SharedUI/ButtonHome", typeof(UIButton), -2.6, -3.6, 1.5, 1.5, 0, -3),
			("SharedUI/StarCounter", typeof(UIElementTextMesh), -4.4, 4.3, 0, 0, 0, 0),
			("SharedUI/TutorialText", typeof(UIElementTextMesh), 0, -3.9, 0, 0, 0, 0),
			("SharedUI/ObjectiveNotification", typeof(UIElementTextMesh), 0, 4.3, 0, 0, 0, 2),
			("SharedUI/SSPlane", typeof(UIButton), -4.4, -1, 0, 0, -5, 0),
			("SharedUI/PopUpTemplate1", typeof(UIElement), 0, 0, 8, 6, 0, 0),
			("SharedUI/PopUpTemplate1/t1popUpBuyButton", typeof(UIButton), 1.8, -1.8, 2.4, 1, 0, 0),
			("SharedUI/PopUpTemplate1/t1popUpSkipButton", typeof(UIButton), -1.8, -1.8, 2.4, 1, 0, 0),
			("SharedUI/PopUpTemplate1/t1watchmoviebutton", typeof(UIButton), 0, -2.9, 3, 0.8, 0, 0),
			("SharedUI/PopUpTemplate2", typeof(UIElement), 0, 0, 7, 5, 0, 0),
			("SharedUI/PopUpTemplate2/t2popUpCollectButton", typeof(UIButton), 0, -1.6, 2.6, 1, 0, 0),
			("SharedUI/PopUpTemplate3", typeof(UIElement), 0, 0, 7, 5, 0, 0),
			("SharedUI/PopUpTemplate3/t3popUpCheckButton", typeof(UIButton), 1.5, -1.5, 2.4, 1, 0, 0),
			("SharedUI/PopUpTemplate3/t3popUpSkipButton", typeof(UIButton), -1.5, -1.5, 2.4, 1, 0, 0),
			("GameUI/InGameUI/Score", typeof(UIElementTextMesh), 4, 4.3, 0, 0, 0, 2),
			("GameUI/InGameUI/TimerCarrier", typeof(UIElement), 0, 4.1, 1.2, 1.2, 0, 2.2),
			("GameUI/InGameUI/ButtonPause", typeof(UIButton), 6, 4.3, 1, 1, 0, 2),
			("GameUI/InGameUI/bonusUI", typeof(UIElementTextMesh), 0, 1.5, 0, 0, 0, 0),
			("GameUI/ReviveContainter", typeof(UIButton), 0, 0, 3.6, 2.2, 0, -7),
			("GameUI/GameOverUI/scoreObjectEndgame", typeof(UIElementTextMesh), 0, 2.5, 0, 0, 0, 4),
			("GameUI/GameOverUI/Star_Endgame", typeof(UIElementTextMesh), -0.3, 1.3, 0, 0, 0, 0),
			("GameUI/GameOverUI/MissionBadge", typeof(UIElement), -4.4, 2.2, 1.6, 1.6, -4, 0),
			("GameUI/GameOverUI/AllTimeBest", typeof(UIElement), 2.6, 2.8, 1.6, 0.8, 6, 0),
			("GameUI/GameOverUI/ButtonReplay", typeof(UIButton), 0, -3.6, 1.8, 1.8, 0, -3),
			("GameUI/GameOverUI/ButtonShoppe", typeof(UIButton), 2.6, -3.6, 1.5, 1.5, 0, -3),
			("GameUI/GameOverUI/JellyPromoteGameOver", typeof(UIButton), 5.9, -4.2, 1.2, 1.2, 0, -2),
			("GameUI/GameOverUI/ShareSSOnFB", typeof(UIButton), -2.2, -4.2, 1.8, 0.9, 0, -2.5),
			("GameUI/GameOverUI/ShareSSOnTwitter", typeof(UIButton), 0, -4.2, 1.8, 0.9, 0, -2.5),
			("GameUI/GameOverUI/SaveToRoll", typeof(UIButton), 2.2, -4.2, 1.8, 0.9, 0, -2.5),
			("GameUI/GameOverUI/LeaderboardGC", typeof(UIElement), 0, 0, 0, 0, 0, 0),
			("GameUI/GameOverUI/LeaderboardGC/GCButton", typeof(UIButton), 4.4, 1.6, 2.6, 0.8, 0, 0),
			("GameUI/GameOverUI/LeaderboardGC/GCFBConnectButton", typeof(UIButton), 4.4, -2.4, 2.6, 0.8, 0, 0),
		}.Concat(rows.Select((n, i) => ("MainMenuUI/LeaderboardMM/MM" + n, typeof(UILeaderboardItem), 4.4, 2.4 - 0.9 * i, 3.4, 0.8, 5.0, 0.0)))
		.Concat(rows.Select((n, i) => ("GameUI/GameOverUI/LeaderboardGC/GC" + n, typeof(UILeaderboardItem), 4.4, 0.8 - 0.65 * i, 3.4, 0.6, 0.0, 0.0))))
		{
			// The components follow from kind and art size. ButtonPlayMainMenu (UIButton, w 3)
			// gets UIButton, tk2dSprite and BoxCollider. Text_InsertCoin (w 0) gets
			// UIElementTextMesh and tk2dTextMesh. SSPlane (UIButton, w 0) gets only UIButton.
			// Nulls are filtered out before Obj sees the list.
			GameObject go = Obj(path, new[] { type, type == typeof(UIElementTextMesh) ? typeof(tk2dTextMesh) : null, w > 0 ? typeof(tk2dSprite) : null,
				w > 0 && type == typeof(UIButton) ? typeof(BoxCollider) : null }.Where(t => t != null).ToArray());
			// The off-screen offset is set for every kind through a UIElement cast, so each kind
			// in the table must derive from UIElement.
			go.transform.localPosition = new Vector3((float)x, (float)y, 0f);
			((UIElement)go.GetComponent(type)).destinationOffset = new Vector3((float)dx, (float)dy, 0f);
			if (type == typeof(UIButton) && w > 0)
			{
				// Only buttons with an art size get a collider. It takes that size, so the play
				// button's collider is 3 by 1.4 and 0.2 deep.
				go.GetComponent<BoxCollider>().size = new Vector3((float)w, (float)h, 0.2f);
			}
			if (type == typeof(UILeaderboardItem))
			{
				// Each leaderboard row gets a name text left of centre and a score text to its
				// right, both just in front of the row.
				Part<tk2dTextMesh>(path + "/Name", -0.8f, 0f);
				Part<tk2dTextMesh>(path + "/Score", 1.2f, 0f);
			}
		}

		// The side menu folds under its button; the score and timer step down for a top message.
		foreach (var (path, dy) in new[] { ("MainMenuUI/GameCenter", -1.3f), ("MainMenuUI/Volume", -2.5f), ("MainMenuUI/Info", -3.7f),
			("GameUI/InGameUI/Score", -1f), ("GameUI/InGameUI/TimerCarrier", -1.2f) })
		{
			// Each offset brings its item from its own y down to -4.2, which is ButtonMenu's y:
			// -2.9 - 1.3, -1.7 - 2.5 and -0.5 - 3.7.
			Obj(path).GetComponent<UIElement>().destination2Offset = new Vector3(0f, dy, 0f);
		}
		// Both had w > 0 in the table, and that is what gave them the tk2dSprite fetched here.
		Obj("MainMenuUI/Volume").GetComponent<tk2dSprite>().SetSprite("SideMenu_Sound");
		Obj("MainMenuUI/MMButton").GetComponent<tk2dSprite>().SetSprite("MM_Leader");
		Obj("MainMenuUI/Text_InsertCoin").GetComponent<tk2dTextMesh>().text = "INSERT COIN";
		Obj("MainMenuUI/LeaderboardMM", typeof(MainMenuLeaderboardUIScript));
		gameUI.LeaderboardUI = Obj("GameUI/GameOverUI/LeaderboardGC", typeof(EndGameLeaderboardUIScript)).GetComponent<EndGameLeaderboardUIScript>();
		Obj("SharedUI/LevelAndBest", typeof(LevelAndBestScript));

		// The credits: two logos and the credit lines fading in one after another.
		CreditsScript credits = Levels.Fill(Obj("MainMenuUI/CreditsUI", typeof(CreditsScript)).GetComponent<CreditsScript>());
		credits.fadeDuration = 0.5f;
		credits.fadeOutDuration = 0.4f;
		credits.delayBetweenCredits = 0.3f;
		credits.IxraRix.transform.localPosition = new Vector3(0f, 3f, 0f);
		credits.UnityLogo.transform.localPosition = new Vector3(0f, -3.2f, 0f);
		// The credit lines stack 1.1 apart between the logos at 3 and -3.2: DESIGN at 1.6, CODE at
		// 0.5, ART at -0.6 and MUSIC at -1.7. Each shows its own name, and the list keeps that
		// order.
		credits.CreditObjects = new[] { "DESIGN", "CODE", "ART", "MUSIC" }
			.Select((t, i) => { tk2dTextMesh text = Part<tk2dTextMesh>("MainMenuUI/CreditsUI/Credit" + t, 0f, 1.6f - 1.1f * i); text.text = t; return text.gameObject; }).ToList();

		// The HUD's parts: star and timer texts, the combo texts and an unlocked species' picture, the objective counter,
		// the revive price.
		Part<tk2dSprite>("SharedUI/StarCounter/StarIcon", 0.8f, 0f);
		// Both star icons sit 0.8 to the right of their counter text.
		Part<tk2dSprite>("GameUI/GameOverUI/Star_Endgame/StarIcon", 0.8f, 0f);
		gameUI.timerScript = Obj("GameUI/InGameUI/TimerCarrier", typeof(TimerScript)).GetComponent<TimerScript>();
		gameUI.timerScript.timerText = Part<tk2dTextMesh>("GameUI/InGameUI/TimerCarrier/TimerText", 0f, 0f);
		// bonusUI is a UIElementTextMesh in the table, so it already carries the tk2dTextMesh
		// taken as its info text.
		InfoTextController info = gameUI.InfoTextController = Obj("GameUI/InGameUI/bonusUI", typeof(InfoTextController)).GetComponent<InfoTextController>();
		info.infoText = info.GetComponent<tk2dTextMesh>();
		info.infoSprite = Part<tk2dSprite>("GameUI/InGameUI/bonusUI/SpeciesPicture", -3f, 0f);
		info.infoSprite.renderer.enabled = false;
		// It is not in the table, so it carries no UIElement, and the start-state loop at the end
		// leaves it on.
		gameUI.objectiveCounterText = Part<tk2dTextMesh>("GameUI/InGameUI/ObjectiveCounter", -5.6f, 3.5f);
		Part<tk2dTextMesh>("GameUI/ReviveContainter/ReviveCost", 0.2f, -0.5f);
		Part<tk2dSprite>("GameUI/ReviveContainter/ReviveStar", 1f, -0.5f);
		gameUI.shopNotification = Part<tk2dSprite>("GameUI/GameOverUI/ButtonShoppe/ShopNotification", 0.6f, 0.6f).gameObject;
		gameUI.shopNotificationText = Part<tk2dTextMesh>("GameUI/GameOverUI/ButtonShoppe/ShopNotification/Count", 0f, 0f);
		gameUI.InGameUI = Obj("GameUI/InGameUI");
		gameUI.GameOverUI = Obj("GameUI/GameOverUI", typeof(GameOverProgressScript));

		// The top message: profile sprite first, the star in its container, the back plate.
		gameUI.showMessageScript = Obj("SharedUI/ObjectiveNotification", typeof(ShowMessageScript)).GetComponent<ShowMessageScript>();
		Part<tk2dSprite>("SharedUI/ObjectiveNotification/DarklingProfile", -3f, 0f);
		Part<tk2dSprite>("SharedUI/ObjectiveNotification/StarContainer", 2.5f, 0f);
		Part<tk2dSprite>("SharedUI/ObjectiveNotification/StarContainer/Star", 0f, 0f);
		// Part puts it at -0.1. Moving it to +0.1 puts the plate behind the profile and star,
		// because the UI camera looks along +z.
		Part<tk2dSlicedSprite>("SharedUI/ObjectiveNotification/ObjectiveBack", 0f, 0f).transform.localPosition = new Vector3(0f, 0f, 0.1f);

		// The screenshot: a 10-unit plane turned to the camera, its frame, the camera rendering it.
		GameObject plane = Obj("SharedUI/SSPlane", typeof(MeshRenderer), typeof(BoxCollider), typeof(ScreenShotScript));
		Part<tk2dSprite>("SharedUI/SSPlane/SSFrame", 0f, 0f);
		// The plane mesh lies flat in x-z. Turning it 90 degrees about x stands it up to face the
		// UI camera.
		plane.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		// The scale makes the 10-unit mesh 3 by 2.25 units, the same 4:3 shape as 1024x768.
		plane.transform.localScale = new Vector3(0.3f, 1f, 0.225f);
		// The collider is thin along local y, which the rotation points at the camera, and once
		// scaled it covers the same 3 by 2.25 face. The table gave SSPlane no collider because its
		// w is 0.
		plane.GetComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 10f);
		ScreenShotScript shot = gameUI.screenShotScript = plane.GetComponent<ScreenShotScript>();
		shot.ScreenShotCamera = Obj("ScreenShotCamera", typeof(Camera)).GetComponent<Camera>();
		shot.ScreenShotCamera.orthographic = true;
		// While disabled, a Unity camera draws nothing on its own each frame.
		shot.ScreenShotCamera.enabled = false;
		shot.duration = 0.4f;
		shot.ShareSSOnFB = Obj("GameUI/GameOverUI/ShareSSOnFB");
		shot.ShareSSOnTwitter = Obj("GameUI/GameOverUI/ShareSSOnTwitter");

		// The pop-ups: each template's texts and sprites named after PopUpManager's fields, its buttons, hidden until shown.
		PopUpManager popUps = Obj("PopUpManager", typeof(PopUpManager)).GetComponent<PopUpManager>();
		popUps.popUpTime = 0.3f;
		popUps.closeTime = 0.2f;
		popUps.initScale = 0.1f;
		popUps.popUpPossibility = 30f;
		// Every public Component field named 't' plus a digit gets an object under the template
		// with that digit, named after the field and carrying the field's type. A Component field
		// t3descriptionText, for example, becomes SharedUI/PopUpTemplate3/t3descriptionText.
		// GameObject and List fields such as t1buttonPay and t1lvlSpriteList fail the Component
		// test, so they are set by hand below.
		foreach (FieldInfo field in typeof(PopUpManager).GetFields().Where(f => f.Name[0] == 't' && char.IsDigit(f.Name[1]) && typeof(Component).IsAssignableFrom(f.FieldType)))
		{
			field.SetValue(popUps, Obj("SharedUI/PopUpTemplate" + field.Name[1] + "/" + field.Name, field.FieldType).GetComponent(field.FieldType));
		}
		foreach (var (name, x, y) in new[] { ("1/t1descriptionText", 0f, 1.7f), ("1/t1bubbleSprite", -2f, 0.2f), ("1/t1shopItemIconSprite", -2f, 0.2f),
			("1/t1productIconSprite", -2f, 0.2f), ("1/t1starSprite", 1.2f, -0.4f), ("1/t1shopItemPriceText", 2.2f, -0.4f), ("1/t1productPriceText", 2.2f, -0.4f),
			("2/t2descriptionText", 0f, 1.2f), ("2/t2starCountText", 0f, 0f), ("3/t3descriptionText", 0f, 1f) })
		{
			// The reflection loop above made the objects under these paths. A z of -0.1 keeps each
			// one in front of its template.
			Obj("SharedUI/PopUpTemplate" + name).transform.localPosition = new Vector3(x, y, -0.1f);
		}
		popUps.t1lvlSpriteList = Enumerable.Range(1, 3).Select(i => Part<tk2dSprite>("SharedUI/PopUpTemplate1/LevelMarks/t1lvlSprite" + i, -0.5f + 0.5f * i, 0.5f)).ToList();
		popUps.popUpTemplate1 = Obj("SharedUI/PopUpTemplate1");
		popUps.popUpTemplate2 = Obj("SharedUI/PopUpTemplate2");
		popUps.popUpTemplate3 = Obj("SharedUI/PopUpTemplate3");
		popUps.t1buttonPay = Obj("SharedUI/PopUpTemplate1/t1popUpBuyButton");
		popUps.t1buttonCancel = Obj("SharedUI/PopUpTemplate1/t1popUpSkipButton");
		popUps.t2buttonCollect = Obj("SharedUI/PopUpTemplate2/t2popUpCollectButton");
		popUps.t3buttonCheck = Obj("SharedUI/PopUpTemplate3/t3popUpCheckButton");
		popUps.t3buttonSkip = Obj("SharedUI/PopUpTemplate3/t3popUpSkipButton");
		foreach (GameObject template in new[] { popUps.popUpTemplate1, popUps.popUpTemplate2, popUps.popUpTemplate3 })
		{
			// A z of -1 brings an open pop-up in front of the other shared elements at z 0. The
			// templates are switched off only now, once all their parts exist.
			template.transform.localPosition = new Vector3(0f, 0f, -1f);
			template.SetActive(false);
		}
		// The game-over reward text is the same component as the second template's star count, not
		// a copy.
		Obj("GameUI/GameOverUI").GetComponent<GameOverProgressScript>().rewardText = popUps.t2starCountText;

		// The UI scripts through which UIManager loads each screen's UI.
		UIManager ui = Obj("UIManager").GetComponent<UIManager>();
		ui.mainMenuUIScript = Obj("MainMenuUI").GetComponent<MainMenuUIScript>();
		ui.gameUIScript = gameUI;
		ui.shopUIScript = Obj("ShopUI").GetComponent<ShopUIScript>();
		ui.speciesUIScript = Obj("SpeciesUI").GetComponent<SpeciesUIScript>();
		ui.levelAndBestScript = Obj("SharedUI/LevelAndBest").GetComponent<LevelAndBestScript>();
		ui.gameOverProgressScript = Obj("GameUI/GameOverUI").GetComponent<GameOverProgressScript>();
		ui.popUpManager = popUps;

		// The menu's elements show at the start; the game's wait off, in place (SSPlane and ObjectiveNotification stay on for their Awake).
		foreach (UIElement element in Obj("GameUI").GetComponentsInChildren<UIElement>(true)
			.Concat(new[] { "ButtonHome", "StarCounter", "TutorialText" }.Select(n => Obj("SharedUI/" + n).GetComponent<UIElement>())))
		{
			// The list is gathered before any element is switched off. The true argument also
			// takes in elements that are already inactive.
			element.gameObject.SetActive(false);
		}

		// The screen-change cover, in front of everything the UI camera shows.
		GameObject cover = Obj("UIManager/transitionLayer", typeof(MeshRenderer));
		// A z of -9 is 1 unit in front of the UI camera at z -10, nearer than any element: the
		// roots sit at 0 and the pop-ups at -1.
		cover.transform.position = new Vector3(0f, 100f, -9f);
		// 14 by 10.5 overfills the 13.4 by 10 view at 4:3.
		cover.transform.localScale = new Vector3(14f, 10.5f, 1f);
		// A new black material with a transparent shader, so the cover's alpha decides how much of
		// the screen it hides.
		cover.renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { color = Color.black };
	}

	// A part of an element (a text, a sprite) at a local position, just in front of its parent.
	static T Part<T>(string path, float x, float y) where T : Component
	{
		GameObject go = Obj(path, typeof(T));
		// A z of -0.1 puts the part in front of its parent for the UI camera, which looks along
		// +z. Callers may move it afterwards, as the objective back plate does.
		go.transform.localPosition = new Vector3(x, y, -0.1f);
		return go.GetComponent<T>();
	}
}

/*
 * Static coroutine handlers for UI buttons: each takes the pressed UIButton and runs game, menu,
 * store, sharing, leaderboard, pop-up and ad actions through the shared Accessor singletons. Most
 * handlers set UIButtonManager.IsActionPerforming to true first and set it back to false once the
 * awaited work finishes, so the flag shows when a button action is still running. Child coroutines
 * are started on the button itself with self.StartCoroutine, so their lifetime is tied to that
 * button's object. OnRewardedAdSucceeded is the callback shared by the rewarded-ad handlers: it
 * adds the reward and clears the flag that those handlers left set.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public static class UIButtonActions
{
    /// <summary>
    /// Returns to the main menu. The state becomes GameOver and UIManager's own coroutines are
    /// stopped before the scene load, so none of them keeps running across the switch. Audio is
    /// only un-paused when the player has not muted the volume. The flag is cleared after a fixed 3
    /// second wait rather than when the load finishes.
    /// </summary>
    public static IEnumerator GoHome(UIButton self)
    {
        GA.API.Design.NewEvent("GoHomePressed");
        
        Accessor.UIButtonManagerScript.IsActionPerforming = true;

        Accessor.GameStateScript.CurGameState = GameStateEnum.GameOver;
        Accessor.UIManagerScript.StopAllCoroutines();

        Accessor.UIManagerScript.gameOverProgressScript.StopProgress();

        Accessor.SceneManagerScript.Load(SceneEnum.MainMenuScene, false, true);

        if (Accessor.SoundManagerScript.isVolumesMuted == false)
        {
            self.StartCoroutine(UnmuteSounds(self));
        }

        yield return new WaitForSeconds(3f);

        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Restarts a run behind a fade. Fade.In is awaited, so GC.Collect and the re-initialisation
    /// happen while the screen is covered.
    /// </summary>
    public static IEnumerator ReplayGame(UIButton self)
    {
        GA.API.Design.NewEvent("ReplayedGame");
        
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        Accessor.SurvivalStageManagerScript.PreInitNewGame();
        yield return self.StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
        System.GC.Collect();
        // Coming from the pause menu, the game is first un-paused and awaited, then every stage is
        // finished and the character ends the run without the normal game-over flow
        // (GameOver(false)), so the new run starts from a clean state.
        if (Accessor.GameStateScript.CurGameState == GameStateEnum.Pause)
        {
            yield return self.StartCoroutine(UnPauseGame(self));

            Accessor.BonusStageManagerScript.FinishBonusStage();
            Accessor.ShakerScript.isShakeActive = false;
            Accessor.SurvivalStageManagerScript.FinishSurvivalStage();
            Accessor.BossStageMainManagerScript.FinishBossStage();
            Accessor.CharacterScript.GameOver(false);
            if (Accessor.SoundManagerScript.isVolumesMuted == false)
            {
                self.StartCoroutine(UnmuteSounds(self));
            }
        }
        // InitNewGame is awaited before the game UI is reset and the game scene starts. The scene
        // start and Fade.Out run on StageManager and UIManager, so they continue on those objects,
        // and the flag is cleared as soon as they have been started, without waiting for them.
        yield return self.StartCoroutine(Accessor.MapManagerScript.InitNewGame());
        Accessor.UIManagerScript.gameUIScript.DisableCommonInGameUI();
        Accessor.UIManagerScript.gameOverProgressScript.StopProgress();

        Accessor.StageManagerScript.StartCoroutine(Accessor.StageManagerScript.StartGameScene(SceneEnum.GameScene));
        
        Accessor.UIManagerScript.StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.Out));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Pause and un-pause only wrap StageManager's coroutines with the flag. ReplayGame also awaits
    /// UnPauseGame when leaving the pause menu.
    /// </summary>
    public static IEnumerator PauseGame(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.StageManagerScript.PauseGame());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public static IEnumerator UnPauseGame(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.StageManagerScript.UnPauseGame());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// AudioListener.pause stops every audio source at once. The first sprite of the Volume element
    /// changes to the "off" icon, so the button always matches the audio state.
    /// </summary>
    public static IEnumerator MuteSounds(UIButton self)
    {
        AudioListener.pause = true;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].spriteId = Accessor.UIManagerScript.mainMenuUIScript.volumeOffSpriteId;
        yield return null;
    }

    /// <summary>
    /// Does the reverse of MuteSounds. GoHome and ReplayGame call it only when isVolumesMuted is
    /// false.
    /// </summary>
    public static IEnumerator UnmuteSounds(UIButton self)
    {
        AudioListener.pause = false;
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].spriteId = Accessor.UIManagerScript.mainMenuUIScript.volumeOnSpriteId;
        yield return null;
    }

    /// <summary>
    /// Opens the side menu as a cascade. The menu button turns 90 degrees while GameCenter, Volume
    /// and Info scale from zero to full size and move to their original positions, each 0.1 s after
    /// the one before. Only the last move is awaited, so IsSideMenuOpen and the flag change after
    /// about 0.2 s plus that move.
    /// </summary>
    public static IEnumerator OpenSideMenu(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        self.StartCoroutine(Accessor.UIElementManagerScript.RotateUIElement(90.0f, true, UIElementEnum.ButtonMenu));
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(Vector3.zero, new Vector3(1.0f, 1.0f, 1.0f), UIElementEnum.GameCenter, null, false));
        self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.GameCenter, ButtonMovePos.OriginalPos, null, false));
        yield return new WaitForSeconds(0.1f);
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(Vector3.zero, new Vector3(1.0f, 1.0f, 1.0f), UIElementEnum.Volume, null, false));
        self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Volume, ButtonMovePos.OriginalPos, null, false));
        yield return new WaitForSeconds(0.1f);
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(Vector3.zero, new Vector3(1.0f, 1.0f, 1.0f), UIElementEnum.Info, null, false));
        yield return self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Info, ButtonMovePos.OriginalPos, null, true));
        Accessor.UIManagerScript.mainMenuUIScript.IsSideMenuOpen = true;
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Does the opening animation in reverse order (Info, Volume, GameCenter). The elements shrink
    /// to zero and move to Destination2Pos, and the menu button turns back. As when opening, the
    /// state changes only after the final GameCenter move is awaited.
    /// </summary>
    public static IEnumerator CloseSideMenu(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        self.StartCoroutine(Accessor.UIElementManagerScript.RotateUIElement(90.0f, false, UIElementEnum.ButtonMenu));
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(new Vector3(1.0f, 1.0f, 1.0f), Vector3.zero, UIElementEnum.Info, null, false));
        self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Info, ButtonMovePos.Destination2Pos, null, false));
        yield return new WaitForSeconds(0.1f);
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(new Vector3(1.0f, 1.0f, 1.0f), Vector3.zero, UIElementEnum.Volume, null, false));
        self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.Volume, ButtonMovePos.Destination2Pos, null, false));
        yield return new WaitForSeconds(0.1f);
        self.StartCoroutine(Accessor.UIElementManagerScript.ScaleUIElement(new Vector3(1.0f, 1.0f, 1.0f), Vector3.zero, UIElementEnum.GameCenter, null, false));
        yield return self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.GameCenter, ButtonMovePos.Destination2Pos, null, true));
        Accessor.UIManagerScript.mainMenuUIScript.IsSideMenuOpen = false;
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// When the player is already signed in, achievements open at once. Otherwise the same method
    /// is passed as the callback for ConnectToPlayGameServices, so one code path serves both cases.
    /// </summary>
    public static IEnumerator OnGameCenterButtonPress(UIButton self)
    {
        Debug.Log("OnGameCenterButtonPress");
        if (PlayGameServices.isSignedIn())
        {
            ReloadAndOpenAchievements();
        }
        else
        {
            Accessor.GameKitManager.ConnectToPlayGameServices(ReloadAndOpenAchievements);
        }
        yield return null;
    }

    /// <summary>
    /// Reloads achievement and leaderboard data before showing achievements, so the list shown
    /// reflects the current data.
    /// </summary>
    static void ReloadAndOpenAchievements()
    {
        PlayGameServices.reloadAchievementAndLeaderboardData();
        PlayGameServices.showAchievements();
    }

    public static IEnumerator OnAchievementButtonPress(UIButton self)
    {
        yield return null;
    }

    /// <summary>
    /// Both credits handlers hold the flag only for as long as the load or unload coroutine runs.
    /// </summary>
    public static IEnumerator OnInfoButtonPress(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.mainMenuUIScript.LoadCreditsUI());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public static IEnumerator OnInfoClosePressed(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.mainMenuUIScript.UnloadCreditsUI());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// The store's input list is cleared before the pop-up opens. The GetMore button's move is
    /// started without waiting and runs in parallel, while only PopUpScreen is awaited.
    /// </summary>
    public static IEnumerator OnGetMoreButtonPressed(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        Accessor.StoreMovementScript.ClearInputList();
        self.StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.GetMoreButton, ButtonMovePos.DestionationPos));
        yield return self.StartCoroutine(Accessor.StorePopUpScript.PopUpScreen());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// The section change is started but not awaited. Instead the flag is held for a fixed 0.2 s.
    /// </summary>
    public static IEnumerator OnGoToStoreSectionButtonPressed(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        self.StartCoroutine(Accessor.StoreMovementScript.GoToSelectedSection());
        yield return new WaitForSeconds(0.2f);
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Revive is possible only while canRevive holds. If the cost is higher than the player's
    /// sparks (for example cost 500, total 300), the revive container is disabled and a buy-more
    /// pop-up asking for that cost is awaited. After one more frame the cost is checked again, so
    /// the revive goes ahead only if the player has bought enough in the meantime (for example the
    /// total is now 800). If it still falls short, nothing else happens.
    /// </summary>
    public static IEnumerator Revive(UIButton self)
    {
        GA.API.Design.NewEvent("RevivePressed");
        if (Accessor.StageManagerScript.canRevive)
        {
            if (Accessor.PlayerScript.GetReviveCost() > Accessor.UserScript.totalSparkCount)
            {
                Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.ReviveContainter, false);
                yield return self.StartCoroutine(Accessor.UIManagerScript.popUpManager.ActivatePopUp(PopUpReasonEnum.buyMoreStar, Accessor.PlayerScript.GetReviveCost()));
                Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.ReviveContainter, true);
            }
            yield return null;
            if (Accessor.PlayerScript.GetReviveCost() <= Accessor.UserScript.totalSparkCount)
            {
                // The flag is set here and not cleared in this method. The revive coroutine runs
                // on StageManager, not on the button, so it is not bound to the button's lifetime.
                Accessor.UIButtonManagerScript.IsActionPerforming = true;
                Accessor.StageManagerScript.isRevivePressed = true;
                Accessor.StageManagerScript.StartCoroutine(Accessor.StageManagerScript.Revive());
            }
        }
    }

    /// <summary>
    /// The screenshot handlers each hold the flag while the matching screenshot process runs.
    /// </summary>
    public static IEnumerator OpenScreenShot(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.MakeScreenShotFullScreen());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public static IEnumerator ShareGameSSOnFB(UIButton self)
    {
        // The share text includes the current score from PlayerScript, read at the moment the
        // button is pressed.
        string description = "I got " + Accessor.PlayerScript.GetScore() + " from #Darklings. Beat it if you dare! https://play.google.com/store/apps/details?id=com.ixrarix.darklingsgame";
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.ShareSSOnFBProcess(description));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
        yield return null;
    }

    public static IEnumerator ShareGameSSOnTwitter(UIButton self)
    {
        string description = "I got " + Accessor.PlayerScript.GetScore() + " from #Darklings. Beat it if you dare! https://play.google.com/store/apps/details?id=com.ixrarix.darklingsgame";
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.ShareSSOnTwitterProcess(description));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public static IEnumerator SaveSSToRoll(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.SaveSSToRollProcess());
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    public static IEnumerator ShareSpeciesOnFB(UIButton self)
    {
        // The species shares first build text from the species info label, then take a fresh
        // screenshot of the species scene, and only after that run the share process, so the image
        // is captured before it is posted.
        string description = "Here is my " + Accessor.SpeciesContainerScript.infoText.text + " collection in #Darklings. Check it out! https://play.google.com/store/apps/details?id=com.ixrarix.darklingsgame";
        Accessor.UIManagerScript.gameUIScript.screenShotScript.TakeScreenShot(SceneEnum.SpeciesScene);
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.ShareSSOnFBProcess(description));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
        yield return null;
    }

    public static IEnumerator ShareSpeciesOnTwitter(UIButton self)
    {
        string description = "Here is my " + Accessor.SpeciesContainerScript.infoText.text + " collection in #Darklings. Check it out! https://play.google.com/store/apps/details?id=com.ixrarix.darklingsgame";
        Accessor.UIManagerScript.gameUIScript.screenShotScript.TakeScreenShot(SceneEnum.SpeciesScene);
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenShotScript.ShareSSOnTwitterProcess(description));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Leaderboards are switched only when the player is signed in. Otherwise the handler connects
    /// with showAchievements as the callback.
    /// </summary>
    public static IEnumerator OnGCButtonPress(UIButton self)
    {
        if (PlayGameServices.isSignedIn())
        {
            yield return self.StartCoroutine(Accessor.UIManagerScript.gameUIScript.LeaderboardUI.ChangeLeaderboards());
        }
        else
        {
            Accessor.GameKitManager.ConnectToPlayGameServices(PlayGameServices.showAchievements);
        }
        yield return null;
    }

    /// <summary>
    /// The leaderboard id is the same in both branches. The anonymous delegate repeats the
    /// signed-in call so it can be passed as the connect callback.
    /// </summary>
    public static IEnumerator OnMMLeaderboardButtonPress(UIButton self)
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID");
        }
        else
        {
            Action delParam = delegate
            {
                PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID");
            };
            Accessor.GameKitManager.ConnectToPlayGameServices(delParam);
        }
        yield return null;
    }

    /// <summary>
    /// Both Facebook-connect handlers await the same score fetch and differ only in which
    /// leaderboard UI type they pass.
    /// </summary>
    public static IEnumerator OnGCFBConnectButtonPress(UIButton self)
    {
        yield return self.StartCoroutine(FBConnector.Instance.GetScores(LeaderboardUIType.endgame));
    }

    public static IEnumerator OnMMFBConnectButtonPress(UIButton self)
    {
        yield return self.StartCoroutine(FBConnector.Instance.GetScores(LeaderboardUIType.mainmenu));
    }

    /// <summary>
    /// Each pop-up button sets the flag before passing the choice to popUpManager. The buy and skip
    /// buttons also log an analytics event.
    /// </summary>
    public static IEnumerator OnT1PopUpBuyButton(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        Accessor.UIManagerScript.popUpManager.Purchase();
        GA.API.Design.NewEvent("PopUp_UpdatedItem");
        yield return null;
    }

    public static IEnumerator OnT1PSkipButton(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        Accessor.UIManagerScript.popUpManager.Skip();
        GA.API.Design.NewEvent("PopUpBuy_SkippedUpdate");
        yield return null;
    }

    public static IEnumerator OnT2CollectButton(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        Accessor.UIManagerScript.popUpManager.Collect();
        yield return null;
    }

    /// <summary>
    /// When a rewarded ad is ready, it is shown with OnRewardedAdSucceeded as its callback. In
    /// every case the pop-up is skipped and the star is hidden straight away, without waiting for
    /// the ad.
    /// </summary>
    public static IEnumerator OnT3CheckButton(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        if(AdvertisementManager.IsRewardedAdReady())
        {
            AdvertisementManager.ShowRewardedAd(OnRewardedAdSucceeded);
        }
        Accessor.UIManagerScript.popUpManager.Skip();
        Accessor.UIManagerScript.gameUIScript.MakeStarInvisible();
        yield return null;
    }

    public static IEnumerator OnT3SkipButton(UIButton self)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        // Interstitial progress is recorded before the pop-up closes.
        AdvertisementManager.ProcessInterstitialProgress();
        Accessor.UIManagerScript.popUpManager.Skip();
        Accessor.UIManagerScript.gameUIScript.MakeStarInvisible();
        yield return null;
    }

    /// <summary>
    /// Logs the analytics event and opens the store page, then yield break ends the coroutine at
    /// once.
    /// </summary>
    public static IEnumerator OnJellyPromoteButtonPressed(UIButton self)
    {
        GA.API.Design.NewEvent("Directed To JellyLab");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixrarix.jellylab");
        yield break;
    }
    /// <summary>
    /// Does nothing when no rewarded ad is ready, apart from yielding one frame. The flag is not
    /// touched here.
    /// </summary>
    public static IEnumerator OnT1WatchMovieButtonPressed(UIButton self)
    {
        if (AdvertisementManager.IsRewardedAdReady())
        {
            AdvertisementManager.ShowRewardedAd(OnRewardedAdSucceeded);
            // The 40-second wait gives the ad time to play before the star is hidden.
            yield return new WaitForSeconds(40.0f);
            Accessor.UIManagerScript.gameUIScript.MakeStarInvisible();
        }
        yield return null;
    }
    /// <summary>
    /// Adds a fixed reward of 250 sparks, for example 1000 becomes 1250. The new total is written
    /// to the "Sparks" player pref, the user and the store, so all three hold the same value.
    /// </summary>
    static void OnRewardedAdSucceeded()
    {
        int reward = 250;
        int newSparkCount = Accessor.UserScript.totalSparkCount + reward;
        Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", newSparkCount);
        Accessor.UserScript.SetTotalSparkCount(newSparkCount);
        Accessor.StoreScript.SetStarCount(newSparkCount);
        // The in-game star text is refreshed only in the game scene once the UI has left the
        // PreGame stage.
        if (Accessor.SceneManagerScript.currentSceneType == SceneEnum.GameScene && Accessor.UIElementManagerScript.CurUIScene != UIElementManager.UISceneEnum.PreGame)
        {
            Accessor.UIManagerScript.gameUIScript.UpdateStarText(newSparkCount);
        }
        // Clears the flag that OnT3CheckButton set before it showed the ad.
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }
}

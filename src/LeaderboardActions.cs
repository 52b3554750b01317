/*
 * Static helpers shared by the main-menu and end-game leaderboard panels. They fetch each panel's
 * toggle button, connect button and five score rows, then run the cycle between leaderboard
 * sources. Callers keep the current LeaderboardType themselves: ChangeLeaderboards reads it,
 * reports the next type through a callback, and then runs the slide, sprite and text-swap
 * coroutines in order. The movement coroutines hold UIButtonManager.IsActionPerforming true while
 * they run. The only shared state is the static sprite task, so a sprite change from one panel
 * stops one still running from the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LeaderboardActions
{
    /// <summary>
    /// Holds the latest sprite change started by ChangeSprites so the next call can stop it while
    /// it is still running.
    /// </summary>
    private static Task changeSpritesTask;

    /// <summary>
    /// Writes the toggle and connect buttons back through the ref parameters and returns the rows.
    /// The connect button always starts transparent and unavailable. Only the end-game toggle has
    /// its sprite set here, to GC_World plus the CheckAuth suffix.
    /// </summary>
    public static UILeaderboardItem[] InitElements(LeaderboardUIType uiType, ref UIButton button, ref UIButton connectButton)
    {
        switch (uiType)
        {
            case LeaderboardUIType.endgame:
                button = (UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCButton);
                button.SetSprites("GC_World" + CheckAuth(LeaderboardType.GCWorld));

                connectButton = (UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCFBConnectButton);
                connectButton.SetAlpha(0f);
                connectButton.isAvailable = false;

                // Row order is the order SetNewScores and SwitchItems fill them in, so index 0
                // gets the first score pair.
                return new UILeaderboardItem[]
            {
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCSpidey),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCBat),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCCrow),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCVader),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCViking)
            };
            case LeaderboardUIType.mainmenu:
                button = (UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMButton);

                connectButton = (UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMFBConnectButton);
                connectButton.SetAlpha(0f);
                connectButton.isAvailable = false;

                return new UILeaderboardItem[]
            {
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMSpidey),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMBat),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMCrow),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMVader),
            (UILeaderboardItem)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMViking)
            };
        }

        // Any other panel type returns null and leaves both ref arguments as they were passed.
        return null;
    }

    public static void DeactivateLeaderboards(UILeaderboardItem[] items, UIButton button)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].DeactivateUIElement();
        }

        button.DeactivateUIElement();
    }

    /// <summary>
    /// Every row except the last starts moving without being waited on, 0.08 s apart, and only the
    /// last row's move is yielded. With five rows the last move starts about 0.32 s in, and the
    /// flag clears when it finishes. The array needs at least one row, because the last index is
    /// read directly.
    /// </summary>
    public static IEnumerator MoveLeaderboardItemsToOriginalPos(UILeaderboardItem[] items)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        for (int i = 0; i < items.Length - 1; i++)
        {
            items[i].StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(items[i], ButtonMovePos.OriginalPos));
            yield return new WaitForSeconds(0.08f);
        }

        yield return items[items.Length - 1].StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(items[items.Length - 1], ButtonMovePos.OriginalPos, null, true));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Same cascade, but toward the destination position with 0.2 s between rows, so the fifth row
    /// starts about 0.8 s in.
    /// </summary>
    public static IEnumerator MoveLeaderboardItemsToOutOfScreen(UILeaderboardItem[] items)
    {
        Accessor.UIButtonManagerScript.IsActionPerforming = true;
        for (int i = 0; i < items.Length - 1; i++)
        {
            items[i].StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(items[i], ButtonMovePos.DestionationPos));
            yield return new WaitForSeconds(0.2f);
        }

        yield return items[items.Length - 1].StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(items[items.Length - 1], ButtonMovePos.DestionationPos, null, true));
        Accessor.UIButtonManagerScript.IsActionPerforming = false;
    }

    /// <summary>
    /// Sets the row texts at once with no animation. newScores needs at least as many entries as
    /// there are rows: each Key becomes a name and each Value a score.
    /// </summary>
    public static void SetNewScores(KeyValuePair<string, string>[] newScores, UILeaderboardItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetNameAndScore(newScores[i].Key, newScores[i].Value);
        }
    }

    /// <summary>
    /// Cycles None to GCWorld to GCFriends to FBFriends, then back to GCWorld on the end-game panel
    /// or to None on the main menu. The callback gets the new type before any animation, so the
    /// caller's state changes immediately while the transition plays.
    /// </summary>
    public static IEnumerator ChangeLeaderboards(
        LeaderboardUIType uiType,
        UILeaderboardItem[] items,
        UIButton button,
        LeaderboardType curLeaderboard,
        UIElement self,
        System.Action<LeaderboardType> curLeaderboardCallBack)
    {
        // Every handled case replaces this array, so its five empty pairs are used only when
        // curLeaderboard matches no case.
        KeyValuePair<string, string>[] newScores = new KeyValuePair<string, string>[5];
        var spriteName = string.Empty;
        LeaderboardType newType;
        switch (curLeaderboard)
        {
            case LeaderboardType.None:
                newScores = Accessor.GameKitManager.GlobalNameAndScores;
                newType = LeaderboardType.GCWorld;
                spriteName = "GC_World" + CheckAuth(newType);
                curLeaderboardCallBack(newType);
                // The slide-in is not awaited, so the sprite swap below runs alongside it.
                self.StartCoroutine(MoveLeaderboardItemsToOriginalPos(items));
                break;
            case LeaderboardType.GCWorld:
                newScores = Accessor.GameKitManager.FriendNameAndScores;
                newType = LeaderboardType.GCFriends;
                spriteName = "GC_Friends" + CheckAuth(newType);
                curLeaderboardCallBack(newType);

                break;
            case LeaderboardType.GCFriends:
                newScores = FBConnector.Instance.FBNameAndScores;
                newType = LeaderboardType.FBFriends;
                spriteName = "FB_Friends" + CheckAuth(newType);
                curLeaderboardCallBack(newType);

                // The connect button is offered only when Facebook is not logged in, using the
                // connect element of the matching panel.
                if (!FB.IsLoggedIn)
                {
                    if (uiType == LeaderboardUIType.mainmenu)
                    {
                        Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.MMFBConnectButton, true);
                        button.StartCoroutine(((UIButton)
                            Accessor.UIElementManagerScript.GetUIElement(
                                UIElementEnum.MMFBConnectButton)).Fade(1f, 1f));
                    }
                    else
                    {
                        Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.GCFBConnectButton, true);
                        button.StartCoroutine(((UIButton)
                            Accessor.UIElementManagerScript.GetUIElement(
                                UIElementEnum.GCFBConnectButton)).Fade(1f, 1f));
                    }
                }

                break;
            case LeaderboardType.FBFriends:
                if (uiType == LeaderboardUIType.endgame)
                {
                    newScores = Accessor.GameKitManager.GlobalNameAndScores;
                    newType = LeaderboardType.GCWorld;
                    spriteName = "GC_World" + CheckAuth(newType);
                    curLeaderboardCallBack(newType);
                    Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.GCFBConnectButton, false);
                    button.StartCoroutine(((UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GCFBConnectButton)).Fade(0.6f, 0f));
                }
                else
                {
                    newScores = Accessor.GameKitManager.GlobalNameAndScores;
                    spriteName = "MM_Leader";
                    curLeaderboardCallBack(LeaderboardType.None);
                    // On the main menu the rows leave first. They still receive the global scores
                    // below, and they keep those scores while closed.
                    yield return self.StartCoroutine(MoveLeaderboardItemsToOutOfScreen(items));
                    Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.MMFBConnectButton, false);
                    yield return button.StartCoroutine(((UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMFBConnectButton)).Fade(0.6f, 0f));
                }

                break;
        }

        yield return self.StartCoroutine(ChangeSprites(button, self, spriteName));

        // Skipped only when the main menu opens from None. The rows then keep the text set by
        // InitLeaderboards or by a close path, both of which use the global scores.
        if ((uiType != LeaderboardUIType.mainmenu) || (curLeaderboard != LeaderboardType.None))
        {
            yield return self.StartCoroutine(SwitchItems(items, newScores));
        }
    }

    /// <summary>
    /// Sets the sprite and row texts for FBFriends or None directly, outside the cycle and without
    /// a CheckAuth suffix. For None the rows first slide off screen. The toggle button hosts every
    /// coroutine.
    /// </summary>
    public static IEnumerator SwitchNamesAndScores(LeaderboardType curLeaderboard, UILeaderboardItem[] items, UIButton button)
    {
        KeyValuePair<string, string>[] newScores = new KeyValuePair<string, string>[5];
        var spriteName = string.Empty;

        switch (curLeaderboard)
        {
            case LeaderboardType.FBFriends:
                newScores = FBConnector.Instance.FBNameAndScores;
                spriteName = "FB_Friends";
                break;
            case LeaderboardType.None:
                newScores = Accessor.GameKitManager.GlobalNameAndScores;
                spriteName = "MM_Leader";
                yield return button.StartCoroutine(MoveLeaderboardItemsToOutOfScreen(items));
                break;
        }

        yield return button.StartCoroutine(ChangeSprites(button, button, spriteName));
        yield return button.StartCoroutine(SwitchItems(items, newScores));
    }

    /// <summary>
    /// Stopping an unfinished earlier change first keeps two fades from running on the toggle at
    /// once. self only hosts the wait.
    /// </summary>
    private static IEnumerator ChangeSprites(UIButton button, UIElement self, string spriteName)
    {
        if ((changeSpritesTask != null) && changeSpritesTask.Running)
        {
            changeSpritesTask.Stop();
        }

        changeSpritesTask = new Task(ChangeLeaderboardSprites(button, spriteName), false);
        yield return self.StartCoroutine(changeSpritesTask.task.StartAndWait());
    }

    /// <summary>
    /// Switches the rows one at a time, 0.15 s apart, and returns after the last delay, so five
    /// rows take about 0.75 s.
    /// </summary>
    private static IEnumerator SwitchItems(UILeaderboardItem[] items, KeyValuePair<string, string>[] newScores)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Switch(newScores[i].Key, newScores[i].Value);
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Returns "DC" when GameKitManager reports the player is not authenticated (for both GC types)
    /// or when Facebook is not logged in, and an empty string otherwise. For example, an
    /// unauthenticated player moving to GCWorld gets "GC_WorldDC".
    /// </summary>
    private static string CheckAuth(LeaderboardType newType)
    {
        switch (newType)
        {
            case LeaderboardType.GCWorld:
            case LeaderboardType.GCFriends:
                if (Accessor.GameKitManager.PlayerAuthenticated)
                {
                    return string.Empty;
                }

                return "DC";
            case LeaderboardType.FBFriends:
                if (FB.IsLoggedIn)
                {
                    return string.Empty;
                }

                return "DC";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The first sprite is swapped only after the first awaited Fade completes, and a second Fade
    /// ending at 1f follows.
    /// </summary>
    public static IEnumerator ChangeLeaderboardSprites(UIButton button, string spriteName)
    {
        yield return button.StartCoroutine(button.Fade(0.3f, 0.35f));
        button.Sprites[0].SetSprite(spriteName);
        yield return button.StartCoroutine(button.Fade(0.3f, 1f));
    }
}

/*
 * Owns the main-menu leaderboard. It keeps CurLeaderboard and hands every transition to
 * LeaderboardActions, which updates the value through a callback. InitLeaderboards has to run
 * first, because it fills the element fields that every other method reads.
 */
using System.Collections;
using UnityEngine;

public class MainMenuLeaderboardUIScript : MonoBehaviour
{
    private UILeaderboardItem[] _leaderboardElements;
    private UIButton _MMButton;
    private UIButton _FBConnectButton;
    private UIElement selfElement;

    /// <summary>
    /// None means the rows are off screen. Only this class writes the value.
    /// </summary>
    public LeaderboardType CurLeaderboard { get; private set; }

    public void InitLeaderboards()
    {
        _leaderboardElements = LeaderboardActions.InitElements(LeaderboardUIType.mainmenu, ref _MMButton, ref _FBConnectButton);
        LeaderboardActions.SetNewScores(Accessor.GameKitManager.GlobalNameAndScores, _leaderboardElements);
        selfElement = GetComponent<UIElement>();

        CurLeaderboard = LeaderboardType.None;
    }

    public void DeactivateLeaderboards()
    {
        LeaderboardActions.DeactivateLeaderboards(_leaderboardElements, _MMButton);
    }

    public IEnumerator ChangeLeaderboards()
    {
        yield return StartCoroutine(
            LeaderboardActions.ChangeLeaderboards(
            LeaderboardUIType.mainmenu,
            _leaderboardElements,
            _MMButton,
            CurLeaderboard,
            selfElement,
            (LeaderboardType result) =>
            {
                // Runs synchronously at the start of the transition, before any animation
                // finishes.
                CurLeaderboard = result;
            }
            ));
    }

    public IEnumerator SwitchScoreAndNames()
    {
        yield return StartCoroutine(LeaderboardActions.SwitchNamesAndScores(CurLeaderboard, _leaderboardElements, _MMButton));        
    }

    public IEnumerator UnloadLeaderboards()
    {
        // Reset first so that SwitchScoreAndNames takes its None branch, which slides the rows out
        // and gives them the global scores and the MM_Leader sprite. That switch is not awaited;
        // this method waits on its own slide-out instead.
        CurLeaderboard = LeaderboardType.None;
        StartCoroutine(SwitchScoreAndNames());
        var FBButton = (UIButton)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.MMFBConnectButton);
        if (FBButton.gameObject.activeSelf)
        {
            // Stopping its coroutines halts any fade-in that is still running before the fade-out
            // starts.
            FBButton.StopAllCoroutines();
            FBButton.isAvailable = false;
            StartCoroutine(FBButton.Fade(0.4f, 0f));
        }
        yield return StartCoroutine(LeaderboardActions.MoveLeaderboardItemsToOutOfScreen(_leaderboardElements));
    }

    public IEnumerator FadeOutConnectButton()
    {
        yield return StartCoroutine(_FBConnectButton.Fade(0.7f, 0f));
    }
}

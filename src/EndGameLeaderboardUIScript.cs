/*
 * Holds the end-game leaderboard rows, the two buttons and the board currently shown, and passes
 * them to LeaderboardActions with the endgame UI type. InitLeaderboards fills the fields and loads
 * the global scores. ChangeLeaderboards reports the newly chosen board through a callback, and
 * later SwitchScoreAndNames calls read that stored board.
 */
using System.Collections;
using System.Xml.Serialization;

using UnityEngine;

public class EndGameLeaderboardUIScript : MonoBehaviour 
{
    private UILeaderboardItem[] _leaderboardElements;
    private UIButton _GCButton;
    private UIButton _FBConnectButton;
    private UIElement selfElement;

    /// <summary>
    /// The board shown; each round's results start on the world board.
    /// </summary>
    private static LeaderboardType _curLeaderboard
    {
        get;
        set;
    }

    public void InitLeaderboards()
    {
        // Fills the two buttons through ref parameters; call this before any other method, since
        // they all use these fields.
        _leaderboardElements = LeaderboardActions.InitElements(LeaderboardUIType.endgame, ref _GCButton, ref _FBConnectButton);

        LeaderboardActions.SetNewScores(Accessor.GameKitManager.GlobalNameAndScores, _leaderboardElements);
        _curLeaderboard = LeaderboardType.GCWorld;

        // Kept for ChangeLeaderboards, which hands it to LeaderboardActions.
        selfElement = GetComponent<UIElement>();
    }

    public void DeactivateLeaderboards()
    {
        LeaderboardActions.DeactivateLeaderboards(_leaderboardElements, _GCButton);
    }

    public IEnumerator ChangeLeaderboards()
    {
        yield return StartCoroutine(LeaderboardActions.ChangeLeaderboards(
            LeaderboardUIType.endgame, 
            _leaderboardElements, 
            _GCButton, 
            _curLeaderboard, 
            selfElement, 
            result => _curLeaderboard = result));
    }

    public IEnumerator SwitchScoreAndNames()
    {
        yield return StartCoroutine(LeaderboardActions.SwitchNamesAndScores(_curLeaderboard, _leaderboardElements, _GCButton));
    }

    public IEnumerator FadeOutConnectButton()
    {
        // Awaiting lets callers run their next step only after the connect button's fade
        // completes.
        yield return StartCoroutine(_FBConnectButton.Fade(0.7f, 0f));
    }
}

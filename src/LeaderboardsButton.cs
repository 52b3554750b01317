using UnityEngine;

/// <summary>
/// Opens the platform leaderboard UI once the player is authenticated.
/// </summary>
public class LeaderboardsButton : GameCenterButtons
{
    public LeaderboardsButton()
    {
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Called when this button is pressed
    /// </summary>
    public override void ButtonAction()
    {
    }

    /// <summary>
    /// Called ones player is authenticated or not with success being true or false.
    /// </summary>
    /// <param name="success"></param>
    public override void ProcessAuthentication(bool success)
    {
        // On failure nothing happens and no leaderboard is shown.
        if (success)
        {
            AuthenticatedCall();
        }
        else
        {
        }
    }

    /// <summary>
    /// Call made to load the scores of the leaderboard
    /// </summary>
    public override void AuthenticatedCall()
    {
        // Loads scores for leaderboard id "1"; the UI opens only after the load completes.
        Social.LoadScores("1", ProcessLoadedScores);
    }

    //This will be called ones all the scores from the first leaderboard were downloaded
    void ProcessLoadedScores(UnityEngine.SocialPlatforms.IScore[] scores)
    {
        // The loaded scores are not used; the load only gates when the UI is shown.
        Social.ShowLeaderboardUI();
    }
}

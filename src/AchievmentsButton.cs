using UnityEngine;

/// <summary>
/// Opens the platform achievements screen once the player is authenticated.
/// </summary>
public class AchievmentsButton : GameCenterButtons
{
    public AchievmentsButton()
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
        // A failed authentication does nothing, so the achievements screen never opens without a
        // signed-in player.
        if (success)
        {
            AuthenticatedCall();
        }
        else
        {
        }
    }

    /// <summary>
    /// Call made to access relevant achievement data, stored on the GameCenter servers
    /// </summary>
    public override void AuthenticatedCall()
    {
        // Loads achievements first and shows the UI only from the completion callback.
        Social.LoadAchievements(ProcessLoadedAchievements);
    }

    //This will be called ones all the achievements were downloaded
    void ProcessLoadedAchievements(UnityEngine.SocialPlatforms.IAchievement[] achievements)
    {
        // The loaded array is not inspected; loading only gates when the native UI is shown.
        Social.ShowAchievementsUI();
    }
}

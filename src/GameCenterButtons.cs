using UnityEngine;

/// <summary>
/// Buttons whose action needs a signed-in Social platform user.
/// </summary>
public abstract class GameCenterButtons : MenuButton
{
    /// <summary>
    /// Called to process authentication status
    /// </summary>
    /// <param name="success"> success is true when the authentication to GameCenter succeeded</param>
    public abstract void ProcessAuthentication(bool success);

    /// <summary>
    /// Actual call to authenticated user bound only functionality (eg. post to leaderbaord/achivement)
    /// </summary>
    public abstract void AuthenticatedCall();
}

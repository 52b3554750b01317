using UnityEngine;

/// <summary>
/// Returns to the main menu.
/// </summary>
public class HomeButton : MenuButton
{
    public HomeButton()
    {
    }

	// Update is called once per frame
	void Update () 
    {
	}

    public override void ButtonAction()
    {
        // Load flags are passed as true and false; their meaning lies in SceneManager.Load.
        Accessor.SceneManagerScript.Load(SceneEnum.MainMenuScene, true, false);
    }
}

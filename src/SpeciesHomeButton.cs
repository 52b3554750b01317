/*
 * Menu button that loads the main menu; StartScene positions it against the screen's right edge.
 */
using UnityEngine;

public class SpeciesHomeButton : MenuButton
{
    public float XScale;
    public float YScale;
    public float ScaleTime;

    private GameObject _activeButton;

    public float TopRightPadding;

    public bool IsButtonPressed = false;

    public void StartScene()
    {
        // The centre sits half the sprite width plus TopRightPadding right of the screen's right
        // edge.
        float xPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x + renderer.bounds.extents.x + TopRightPadding;
        transform.position = new Vector3(xPos, transform.position.y, transform.position.z);
    }

    void Update()
    {
    }

    public override void ButtonAction()
    {
        Accessor.SceneManagerScript.Load(SceneEnum.MainMenuScene, true, false);
    }
}

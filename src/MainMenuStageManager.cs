/*
 * Runs the main menu's scene entry and exit as coroutines. On entry it starts the menu music and
 * camera, and follow motion; the Forest map also gets rain and thunder. The screen then fades and
 * the menu UI loads. On exit it stops the thunder and unloads the menu UI. UpdateFrame forwards
 * the per-frame update to the menu UI.
 */
using UnityEngine;
using System.Collections;

public class MainMenuStageManager : MonoBehaviour
{
    void Awake()
    {
        
    }

    public IEnumerator StartMainMenuScene(bool firstInit)
    {
        Accessor.SoundManagerScript.Play_MainMenu();
        if (Accessor.MapManagerScript.curMap == MapEnum.Forest)
        {
            Accessor.ParticleManagerScript.Activate_Rain(true);
            Accessor.LayerManagerScript.StartThunder();
        }

        Accessor.SceneManagerScript.ChangeCamera(Accessor.GameSceneMainCamera.camera);
	    Accessor.LayerManagerScript.InitColors();

        Accessor.UIManagerScript.mainMenuUIScript.InitUI(firstInit);
        Accessor.UIManagerScript.EnableFadeUILayer();

        Accessor.Character.SetActive(false);
        Accessor.MenuFollowTargetScript.StartMovement();
        // Stopping and then restarting the follow resets it to follow again from the current
        // state.
        Accessor.SmoothFollowScript.StopFollow();
        Accessor.SmoothFollowScript.StartFollow();
        Accessor.MoveDrawingObjectScript.StartScene();
        

        // The fade-out completes before the menu UI starts loading, because each step is awaited
        // in turn.
        yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.Out));

        yield return StartCoroutine(Accessor.UIManagerScript.LoadMainMenuUI(firstInit));
    }

    public IEnumerator FinishMainMenuScene(SceneEnum nextSceneType)
    {
        Accessor.LayerManagerScript.StopThunder();

        yield return StartCoroutine(Accessor.UIManagerScript.UnloadMainMenuUI());
    }

    public void UpdateFrame()
    {
        Accessor.UIManagerScript.mainMenuUIScript.UpdateFrame();
    }
}

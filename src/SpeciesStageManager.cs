/*
 * Runs the species stage. It forwards each frame to the species container and enters or leaves
 * behind a fade, switching to the species camera on entry and loading the main menu on exit.
 */
using System.Collections;
using UnityEngine;

public class SpeciesStageManager : MonoBehaviour
{
	private void Start()
	{
	}

	public void UpdateFrame()
	{
		Accessor.SpeciesContainerScript.UpdateFrame();
	}

	public IEnumerator StartSpeciesScene()
	{
		Accessor.MoveDrawingObjectScript.StartScene();
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		Accessor.SceneManagerScript.ChangeCamera(Accessor.SpeciesSceneMainCamera.camera);
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.Out));
		// The UI load and unload coroutines start without yield, so they finish after this
		// coroutine ends.
		StartCoroutine(Accessor.UIManagerScript.LoadSpeciesUI());
	}

	public IEnumerator FinishSpeciesScene()
	{
		yield return StartCoroutine(Accessor.UIManagerScript.FadeTransition(Fade.In));
		StartCoroutine(Accessor.UIManagerScript.UnloadSpeciesUI());
		Accessor.SceneManagerScript.Load(SceneEnum.MainMenuScene, isFade: false, isAds: false);
	}
}

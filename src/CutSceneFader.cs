/*
 * Fades this object's material in, then clears the cut-scene atlases through loadManager, then
 * loads the gameplay scene chosen by the WideScreen preference.
 */
using UnityEngine;
using System.Collections;

public class CutSceneFader : MonoBehaviour {

    public CutSceneLoadManager loadManager;

    #region Init
    public void StartLoadLevelProcess()
    {
        StartCoroutine(LoadLevelProcess());
    }
    
    
    /// <summary>
    /// The renderer is enabled before the fade starts so the fade is visible.
    /// </summary>
    private void FadeLayerOut()
    {
        renderer.enabled = true;
        this.gameObject.FadeMaterialColor( 1.2f, 0.0f );
    }
    #endregion
    

    #region Load Level
    private IEnumerator LoadLevelProcess()
    {
        yield return StartCoroutine(this.gameObject.FadeMaterialColorAndWaitUntilComplete(1.2f, 1.0f));
        loadManager.UnloadAllFromMemory();
        LoadLevel();
    }
    private void LoadLevel()
    {
        // A stored 0, or a missing key (GetInt returns 0), picks scene index 2. Any other value
        // picks index 5.
        if (PlayerPrefs.GetInt("WideScreen") == 0)
        {
            Application.LoadLevel(2); // main
        }
        else
        {
            Application.LoadLevel(5); // mainwide
        }
    }
    #endregion
}

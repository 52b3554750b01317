/*
 * Drives the star field. Awake sets quality level 1, a 60 fps target and Utilities.
 * StartStarActions starts a staggered shake on every star, and 3.76 s later sends the after-mover
 * stars along their splines. StopMovingStars stops those coroutines and pushes each qualifying
 * star away from Lum with a physics impulse.
 */
using UnityEngine;
using System.Collections;

public class StarControllerScript : MonoBehaviour {
    public StarShakeScript[] starShakeScriptArray;
    public StarScript[] afterMoverStars;
    public Transform Lum;
    public GameObject[] AllStars;

    #region Awake
    private void Awake()
    {
        QualitySettings.SetQualityLevel(1);
        Application.targetFrameRate = 60;
        Utilities.Initialize();
    }
    #endregion


    #region Start Star Actions
    public void StartStarActions()
    {
        for (int i = 0; i < starShakeScriptArray.Length; i++)
        {
            // Delays repeat in groups of five: index 0 gets 0.12 to 0.24, index 4 gets 0.60 to
            // 0.72, and index 5 starts over at 0.12.
            float delayMin = 0.12f * (i % 5 + 1);
            float delayMax = 0.12f * (i % 5 + 2);
            starShakeScriptArray[i].TotalShakeTime = 1.2f + Utilities.NextFloat(delayMin, delayMax + 1.2f);
            StartCoroutine(starShakeScriptArray[i].ShakeStar(delayMin, delayMax));
        }
        StartCoroutine(StartMovingStars());
    }
    #endregion

    #region Starts Moving
    /// <summary>
    /// One-Time Moving Stars at the End
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartMovingStars()
    {
        yield return new WaitForSeconds(3.76f);
        foreach (StarScript starScript in afterMoverStars)
        {
            // Each star gets its own random duration and start delay.
            starScript.moveTime = Utilities.NextFloat(1.2f, 2.2f);
            StartCoroutine(starScript.StarMovement(Utilities.NextFloat(0.00f, 1.1f)));
        }
    }
    #endregion

    #region Stops Moving And Exploding Stars
    public void StopMovingStars()
    {
        
        foreach (StarShakeScript starshake in starShakeScriptArray)
        {
            // Each star's coroutines are stopped before the impulse, so a StarMovement loop cannot
            // hide or restart the star afterwards.
            starshake.starScript.StopAllCoroutines();
            ExplodeStars(starshake.starScript);
        }

        foreach(StarScript starScript in afterMoverStars)
        {
            starScript.StopAllCoroutines();
            ExplodeStars(starScript);
        }

        // Last, this controller's own coroutines stop, including a StartMovingStars still in its
        // 3.76 s wait, so no star starts moving afterwards.
        StopAllCoroutines();
    }
    private void ExplodeStars(StarScript starScript)
    {   
        Transform starTransform = starScript.transform;
        // Fires for any star that is visible or flagged isOut.
        if (starTransform.renderer.enabled || starScript.isOut || (starTransform.renderer.enabled && !starScript.isOut))
        {
            // Killing the Go tweens first stops the spline tween from overriding the
            // physics-driven position.
            Go.killAllTweensWithTarget(starTransform);
            starTransform.rigidbody.isKinematic = false;
            // The direction from Lum is normalised before z is zeroed, so a star offset in z gets
            // a push weaker than 14.
            Vector3 moveDir = Vector3.Normalize(starTransform.position - Lum.position);
            moveDir.z = 0.0f;
            starTransform.rigidbody.AddForce(moveDir * 14, ForceMode.Impulse);
        }
    }
    #endregion

    #region Changing Layers
    private void ChangeLayers()
    {

    }

    private void SetLayerRecursively()
    {
        // Only this object and the direct AllStars entries move to layer 21, not their children.
        gameObject.layer = 21;
        foreach (GameObject item in AllStars)
        {
            item.layer = 21;
        }
    }
    #endregion
}

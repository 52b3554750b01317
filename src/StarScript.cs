/*
 * Moves a star along its GoSpline with a Go tween, showing it white when the tween begins and
 * hiding it shortly before the tween ends. A star flagged isOut repeats the movement with no delay
 * until its coroutines are stopped.
 */
using UnityEngine;
using System.Collections;

public class StarScript : MonoBehaviour {
    public float moveTime;
    public bool isOut;
    public GoSpline Spline;
    tk2dSprite _starSprite;
    #region Init
    private void Awake()
    {
        Spline = new GoSpline(gameObject.name, false);
        _starSprite = transform.GetComponent<tk2dSprite>();
    }
    #endregion

    public IEnumerator StarMovement(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        Go.to(transform, moveTime, new GoTweenConfig()
        .positionPath(Spline)
        .setUpdateType(GoUpdateType.FixedUpdate)
        .setEaseType(GoEaseType.QuadInOut)
        .onBegin((tween) =>
        {
            gameObject.renderer.enabled = true;
            _starSprite.color = Color.white;
        }));
        // The two waits add up to moveTime − 0.2 s, so the renderer is hidden about 0.2 s before
        // the tween itself finishes.
        yield return new WaitForSeconds(moveTime - 0.6f);
        yield return new WaitForSeconds(0.4F);
        gameObject.renderer.enabled = false;
        if (isOut)
        {
            // The restart belongs to this component, so StopAllCoroutines on the star ends the
            // loop, which is how StarControllerScript stops it.
            StartCoroutine(StarMovement(0));
        }
    }
}

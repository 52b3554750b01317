/*
 * On Awake, records where the object was placed and jumps it to outOfScreenPos. After
 * enterDelayTime seconds, it starts Utilities.EaseFuncPos back toward the placed position over
 * moveTime with EaseOutExpo.
 */
using UnityEngine;
using System.Collections;

public class DarklingEnterScript : MonoBehaviour {
    public float enterDelayTime;
    public float moveTime;
    public Vector3 outOfScreenPos;
    private Vector3 _originalPos;
    #region Init
    private void Awake()
    {
        // World position, captured before the jump so the object has a place to return to.
        _originalPos = transform.position;
        transform.position = outOfScreenPos;
        StartCoroutine(EnterScreen());
    }
    #endregion

    #region Enter
    private IEnumerator EnterScreen()
    {
        yield return new WaitForSeconds(enterDelayTime);
        StartCoroutine(Utilities.EaseFuncPos(gameObject, _originalPos, 0.0f, 1.0f, 0.0f, moveTime, Utilities.EaseOutExpo));
    }
    #endregion
}

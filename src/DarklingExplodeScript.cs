/*
 * On Awake, starts a coroutine that only waits getOutOfScreenDelayTime seconds before ending.
 */
using UnityEngine;
using System.Collections;

public class DarklingExplodeScript : MonoBehaviour {
    public float getOutOfScreenDelayTime;
    public float moveTime;
    public float rotateAmount;

    private void Awake()
    {
        StartCoroutine(GetOutOfScreen());
    }

    private IEnumerator GetOutOfScreen()
    {
        yield return new WaitForSeconds(getOutOfScreenDelayTime);
    }
}

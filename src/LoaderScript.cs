/*
 * Declares a component whose private LoadLevel method has an empty body.
 */
using UnityEngine;

public class LoaderScript : MonoBehaviour {
    private void LoadLevel()
    {
    }
}

using UnityEngine;

public class IntroVideoScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Loads scene index 1 as soon as this scene starts.
        Application.LoadLevel(1);
    }
}

using UnityEngine;

public class ACircleAnimSequencer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Pauses the editor on start; it has no effect in a player build.
        UnityEngine.Debug.Break();
        this.animation.Play("alchemist_anim");
    }

    // Update is called once per frame
    void Update()
    {
        // After the intro clip finishes, the round loop restarts whenever nothing plays.
        if (!this.animation.isPlaying)
        {
            this.animation.Play("alchemist_roundround");
        }
    }
}

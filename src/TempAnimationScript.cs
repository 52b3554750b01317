using UnityEngine;

public class TempAnimationScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void PlayAnimation()
    {
        // Loop mode is set before playing so the walk repeats until stopped.
        animation.wrapMode = WrapMode.Loop;
        animation.Play("boss_walk");
    }
}

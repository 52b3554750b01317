/*
 * Fades a tk2d glow sprite's alpha in or out over a given time, and hides the object when a fade
 * out reaches zero. Start hides the object, so a caller must activate it before fading in.
 */
using System.Collections;
using UnityEngine;

public class FadeTouchGlowScript : MonoBehaviour
{

    public tk2dSprite TouchGlowSprite;

    public bool IsInStarted;
    public bool IsOutStarted;

    private float _startAlpha;

    void Awake()
    {
        TouchGlowSprite = GetComponent<tk2dSprite>();
        _startAlpha = TouchGlowSprite.color.a;
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator FadeTouchGlow(float timer, Fade fadeType)
    {

        // Starts fade In or Fade Out local booleans to avoid multiple coroutines...
        if(fadeType == Fade.In)
        {
            IsInStarted = true;
            IsOutStarted = false;
        }
        else
        {
            IsOutStarted = true;
            IsInStarted = false;
        }


        // A fade in always aims at the alpha captured in Awake; a fade out starts from the
        // sprite's current alpha.
        var startAlpha = (fadeType == Fade.In) ? _startAlpha : TouchGlowSprite.color.a;
        var start = (fadeType == Fade.In) ? 0 : startAlpha;
        var end = (fadeType == Fade.In) ? startAlpha : 0;


        // i step.
        var i = 0.0f;
        var step = 1/timer;
        while (i < 1.0f)
        {
            i += step*Time.fixedDeltaTime;
            // Mathf.Lerp clamps i to 1, so the last fade-out step gives exactly 0 and the hide
            // check fires; the alpha written is half the interpolated value.
            var alpha = Mathf.Lerp(start, end, i)*0.5;
            TouchGlowSprite.color = new Color(TouchGlowSprite.color.r, TouchGlowSprite.color.g, TouchGlowSprite.color.b, (float)alpha);
            // When fade finishes, deactivate the glowing picture
            if(fadeType == Fade.Out && alpha == 0f)
            {
                transform.gameObject.SetActive(false);
            }
            yield return null;
        }

    }
    
    public enum Fade
    {
        In,
        Out,
    }

}

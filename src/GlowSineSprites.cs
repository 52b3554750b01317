/*
 * Pulses the alpha of this object's tk2d sprite on a sine wave between MinAlpha and MaxAlpha, one
 * full cycle every SecondsToMax seconds. StopGlow fades the sprite out. Both UpdateGlow overloads
 * loop until stopped and share _degree, so a restarted glow continues from the same phase. One
 * overload forces a given RGB; the other keeps the sprite's own colour.
 */
using UnityEngine;
using System.Collections;

public class GlowSineSprites : MonoBehaviour {
    float _degree;
    public float SecondsToMax;
    public float MaxAlpha;
    public float MinAlpha = 0.0f;
    float _midAlpha;
    float _currAlpha;
    tk2dSprite _currSprite;

    #region Initialize
    private void Awake()
    {
        _currSprite = transform.GetComponent<tk2dSprite>();
        _currAlpha = _currSprite.color.a;
        // Mid-point of the wave, computed once at Awake. For example, MinAlpha 0.2 and MaxAlpha
        // 0.8 give mid 0.5 and amplitude 0.3, so alpha swings from 0.2 to 0.8.
        _midAlpha = (MaxAlpha - MinAlpha) / 2 + MinAlpha;
    }
    #endregion

    public void StartUpdateglow(Color updateColor)
    {
        // Started by name so that StopGlow's StopCoroutine("UpdateGlow") can stop it. Coroutines
        // started from an IEnumerator, as DarklingsController does, are not stopped by name.
        StartCoroutine("UpdateGlow", updateColor);
    }

    public IEnumerator UpdateGlow(Color updateColor)
    {
        renderer.enabled = true;
        while (true)
        {
            // The phase advances 360 degrees per SecondsToMax seconds. For example, 2 s at 60 fps
            // adds 3 degrees a frame.
            _degree += Time.deltaTime * 360 / SecondsToMax;
            _degree = _degree % 360;
            _currAlpha = _midAlpha + (MaxAlpha - MinAlpha) / 2 * Mathf.Sin(Mathf.Deg2Rad * _degree);
            _currSprite.color = new Color(updateColor.r, updateColor.g, updateColor.b, _currAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator UpdateGlow()
    {
        
        while (true)
        {
            _degree += Time.deltaTime * 360 / SecondsToMax;
            _degree = _degree % 360;
            _currAlpha = _midAlpha + (MaxAlpha - MinAlpha) / 2 * Mathf.Sin(Mathf.Deg2Rad * _degree);
            Color spriteColor = _currSprite.color;
            _currSprite.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, _currAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator StopGlow()
    {
        StopCoroutine("UpdateGlow");
        Color spriteColor = _currSprite.color;
        float time = 0.0f;
        float step = 0.5f / spriteColor.a;

        #region Get Old color
        while(time < 0.5f)
        {
            time += Time.deltaTime;
            spriteColor.a -= step;
            this._currSprite.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, spriteColor.a);
            yield return new WaitForEndOfFrame();
        }
        #endregion

        // Alpha is forced to exactly zero before the renderer is hidden.
        _currSprite.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 0.0f);

        renderer.enabled = false;
    }
}

/*
 * Shows a shield sprite with a 0.3-second fade-in, then pulses its alpha on a sine wave between
 * 0.7 and 1 until StopEffector clears the active flag and fades the sprite out.
 */
using UnityEngine;
using System.Collections;

public class ShieldEffector : MonoBehaviour {

	private bool _isActive;

    private float _degree;
    private float _midAlpha;
    private float _currAlpha;

    private float _midScale;
    private float _minScaleDif;
    private float _curScaleDif;

    private float _secondsToMax = 0.5f;

	private float _maxAlpha = 1.0f;
	private float _minAlpha = 0.7f;
    private float _maxScaleDif = 0.2f;

    public IEnumerator StartEffector(tk2dSprite shieldEffect)
    {
        // Midpoint of the alpha range, 0.85 with the defaults; the sine swings 0.15 to either side
        // of it.
        _midAlpha = (_maxAlpha - _minAlpha) / 2 + _minAlpha;
        _midScale = (_maxScaleDif - _minScaleDif) / 2 + _minScaleDif;

        renderer.enabled = true;
        // Set before the fade-in, so a stop during it keeps the pulse from starting.
        _isActive = true;

		yield return StartCoroutine(Utilities.FadeVertexColor(shieldEffect, 0.3f, 0f, 1f));

        while (_isActive)
        {
            // Advances by fixedDeltaTime once per frame, not by frame time: with a 0.02 step each
            // frame adds 14.4 degrees, so one cycle takes 25 frames. The phase carries over
            // between runs.
            _degree += Time.fixedDeltaTime * 360 / _secondsToMax;
            _degree %= 360;

            _currAlpha = _midAlpha + (_maxAlpha - _minAlpha) / 2 * Mathf.Sin(Mathf.Deg2Rad * _degree);
            _curScaleDif = _midScale + (_maxScaleDif - _minScaleDif) / 2 * Mathf.Sin(Mathf.Deg2Rad * _degree);

            Color shieldColor = shieldEffect.color;
            shieldEffect.color = new Color(shieldColor.r, shieldColor.g, shieldColor.b, _currAlpha);
            // Size changing effect is cancelled.

            yield return null;
        }
    }

    public void StopEffector(tk2dSprite shieldEffect)
    {
        _isActive = false;
        StartCoroutine(Utilities.FadeVertexColor(shieldEffect, 0.3f, 1, 0, true));
    }
}

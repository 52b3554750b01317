/*
 * Starts the endless GlowSineSprites pulse on the boss or on every darkling. The coroutines belong
 * to this component, so calling StopAllCoroutines on it stops them all.
 */
using UnityEngine;

public class DarklingsController : MonoBehaviour {
    public GlowSineSprites bossGss;
    public GlowSineSprites[] darklingSprites;

    #region Actions
    private void OnBossAction()
    {
        StartCoroutine(bossGss.UpdateGlow());
    }

    private void OnDarklingsAction()
    {
        foreach (GlowSineSprites glow in darklingSprites)
        {
            StartCoroutine(glow.UpdateGlow());
        }
    }
    #endregion
}

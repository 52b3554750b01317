/*
 * StartLumBirth plays two particle systems and then runs a timed sequence. After 0.6 s it explodes
 * the stars, shows the lum glow and starts its vertex-colour fade, and stops every glow coroutine
 * running on the darklings controller. 0.7 s later it shows this object's renderer and stops the
 * boss particles.
 */
using UnityEngine;
using System.Collections;

public class LumBirthScript : MonoBehaviour {
    public ParticleSystem LumBirthParticle;
    public ParticleSystem LumBonusExplode;
    public StarControllerScript StarController;
    public BossPlayParticles bossParticles;
    public tk2dSprite lumGlow;
    public DarklingsController dController;

    public void StartLumBirth()
    {
     
        LumBirthParticle.Play();
        LumBonusExplode.Play();
        StartCoroutine(WaitForParticles());
    }
    public IEnumerator WaitForParticles()
    {

        yield return new WaitForSeconds(0.6f);
        StarController.StopMovingStars();
        lumGlow.renderer.enabled = true;
        StartCoroutine(Utilities.FadeVertexColor(lumGlow, 2, 0, 0.245f, false));
        dController.StopAllCoroutines();
        
        yield return new WaitForSeconds(0.7f);
        renderer.enabled = true;
        bossParticles.StopParticles();
    }
}

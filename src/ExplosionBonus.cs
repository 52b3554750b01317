/*
 * Blast bonus that explodes every enemy within a level-scaled radius the moment it starts, then
 * plays a one-shot sprite effect, particle burst, screen shake and sound. It ends itself inside
 * UseBonus, so it runs no timer, and a restart fires the whole blast again.
 */
using UnityEngine;

/// <summary>
///     The concrete class that is derived from Bonus class
///     It is related to Explosion Bonus Type, it uses UI image effect on activation.
/// </summary>
public class ExplosionBonus : Bonus
{
    public float explosionRadius;
    public float baseExplosionRadius = 5;
    public float extraRadiusPerLevel;
    public tk2dSprite BlastEffect;

    void Awake()
    {
        bonusType = BonusTypeEnum.blast;

        // The effect sprite is a child named BlastEffect and stays hidden until a blast shows it.
        BlastEffect = transform.FindChild("BlastEffect").GetComponent<tk2dSprite>();
        BlastEffect.renderer.enabled = false;
    }

    public override void SetPropertiesAcctoLvl()
    {
        BonusLevel = PlayerPrefs.GetInt("blast");
        // Level comes from the blast PlayerPrefs key, which reads 0 when unset; with
        // extraRadiusPerLevel 1.5 and level 2 the radius is 5 + 3 = 8.
        explosionRadius = baseExplosionRadius + BonusLevel * extraRadiusPerLevel;
    }

    public override void UseBonus()
    {
        Accessor.ExplosionManagerScript.ExplodeEnemiesInArea(explosionRadius);
        FinishBonusMode();
    }

    public override void FinishBonusMode()
    {
        BlastEffect.renderer.enabled = false;
        Accessor.BonusManagerScript.FinishBonusMode(this);
    }

    public override void StartBonusMode()
    {
        // UseBonus already reports the bonus finished and hides the effect, so the effect must be
        // shown after this call or it would be hidden again at once.
        UseBonus();
        Vector3 effectPos;
        if (Accessor.CharacterScript.IsInEnemy)
        {
            effectPos = Accessor.CharacterScript._curParentEnemy.RelocateExplodeParticles();
        }
        else
        {
            effectPos = Accessor.CharacterGenericScript.RelocateExplodeParticles(null);    
        }
        BlastEffect.transform.position = effectPos;
        BlastEffect.renderer.enabled = true;
        StartCoroutine(BlastEffect.ScaleSpriteAndFade(0.7f, 0f, 2f, 1f, 0f, 0f, 0f, false));
        Accessor.ParticleManagerScript.Activate_Lum_Bonus_Explode(effectPos);

        SetShaker();
        Accessor.SoundManagerScript.PlayBlastSound();
    }

    public override void RestartBonusMode()
    {
        StartBonusMode();
    }

    public override void SetShaker()
    {
        Accessor.ShakerScript.isShakeActive = true;
        Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(1f, 1f, 0), 0.03f, 0f,
            0.07f, 1);
        Accessor.ShakerScript.StartControlAmount(0.7f, ShakerScript.Change.Decrease);
    }
}

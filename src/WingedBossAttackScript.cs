/*
 * Runs the winged boss's clone attack. Each cycle the real boss plays its main attack while a
 * translucent copy, held as a child object, appears at the boss, plays a first clip, jumps to the
 * character's x and plays a second clip before hitting the character. SetBossClone must supply the
 * clip names and boss transform before StartAttack, which repeats cycles until StopBossAttack
 * clears canAttack and fades the clone out. All clone sprites share cloneMaterial, so one alpha
 * change shows or fades them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WingedBossAttackScript : BossAttackScript 
{
    public ParticleSystem LeftWingP;
    public ParticleSystem LeftWingPInner;
    public ParticleSystem RightWingP;
    public ParticleSystem RightWingPInner;

    public ParticleSystem cloneLeftWingP;
    public ParticleSystem cloneLeftWingPInner;
    public ParticleSystem cloneRightWingP;
    public ParticleSystem cloneRightWingPInner;

    public ParticleSystem cloneBodyP;

    public Material cloneMaterial;

    private GameObject _cloneBoss;
    private string _idleAnimationString;
    private string _attackMainAnimationString;
    private string _attack1AnimationString;
    private string _attack2AnimationString;
    private Transform _bossOrig;
    private Transform _bossOrigBody;
    private List<tk2dSprite> _cloneSpriteList;
    private DirectionEnum _direction;
    private float _initAlphaValue;

	public override IEnumerator StartAttack(Vector3 targetPos, string animationString = "")
	{
		canAttack = true;
        gameObject.SetActive(true);
		while (canAttack)
		{
            // Attack is started by name so DeactivateClone can stop it by name.
            yield return StartCoroutine("Attack", targetPos);
		}
	}
	
    public override IEnumerator Attack(Vector3 targetPos)
    {
        SetCloneObjectPos();
        _cloneBoss.SetActive(true);
        SetCloneVisibility(false);

        // The real boss's attack runs alongside; this cycle waits only on the clone's sequence and
        // the delay after it.
        StartCoroutine("OrigAttack");

        yield return StartCoroutine("CloneAttack");

        yield return new WaitForSeconds(delayBetweenAttacks);
    }

    IEnumerator OrigAttack()
    {
        // The clone's main-attack clip length sets the wait, and the real boss returns to idle 0.2
        // s before that time ends.
        float origDuration = _cloneBoss.animation[_attackMainAnimationString].length;

        if (!_isAttackStarted)
        {
            Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.Loop, _attackMainAnimationString, 0.7f);

            _isAttackStarted = true;
        }
        else
        {
            Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.Loop, _attackMainAnimationString, 0.7f);
        }

        PlayOrigParticles();

        yield return new WaitForSeconds(origDuration - 0.2f);

        Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.Loop, _idleAnimationString, 0.2f);
    }

    IEnumerator CloneAttack()
    {
        if (canAttack)
        {
            PlayCloneParticles();

            float cloneDuration = _cloneBoss.animation[_attack1AnimationString].length;
            SetAnimation(WrapMode.Once, _attack1AnimationString, 0.7f);
            
            // The clone stays hidden for one physics step after its first clip starts.
            yield return new WaitForFixedUpdate();

            SetCloneVisibility(true);

            yield return new WaitForSeconds(cloneDuration);

            // canAttack is checked again after the waits, so a StopBossAttack during the sequence
            // skips the move and the hit.
            if (canAttack)
            {
                Vector3 tempPos = _cloneBoss.transform.position;
                tempPos.x = Accessor.CharacterGenericScript.transform.position.x;
                _cloneBoss.transform.position = tempPos;

                SetAnimation(WrapMode.ClampForever, _attack2AnimationString, 0.7f);

                yield return new WaitForSeconds(0.5f);

                Accessor.AlchemistCircleScript.ShakeCircle();

                yield return new WaitForSeconds(0.5f);

                if (canAttack)
                {
                    Accessor.BossStageMainManagerScript.curCharacterBossScript.HitByBoss();
                }

                StopCloneParticles();
            }
        }
    }

    void PlayCloneParticles()
    {
        cloneBodyP.Play();
        cloneLeftWingP.Play();
        cloneLeftWingPInner.Play();
        cloneRightWingP.Play();
        cloneRightWingPInner.Play();
    }

    void StopCloneParticles()
    {
        cloneBodyP.Stop();
        cloneLeftWingP.Stop();
        cloneLeftWingPInner.Stop();
        cloneRightWingP.Stop();
        cloneRightWingPInner.Stop();

        // Clear removes particles already emitted, so none linger after the stop.
        cloneBodyP.Clear();
        cloneLeftWingP.Clear();
        cloneLeftWingPInner.Clear();
        cloneRightWingP.Clear();
        cloneRightWingPInner.Clear();
    }

    void PlayOrigParticles()
    {
        LeftWingP.Play();
        LeftWingPInner.Play();
        RightWingP.Play();
        RightWingPInner.Play();
    }
    
    public override void SetBossClone(string idle, string attack1, string attack2, string attackMain, Transform bossOrig, Transform bossOrigBody, DirectionEnum direction)
    {
        _idleAnimationString = idle;
        _attack1AnimationString = attack1;
        _attack2AnimationString = attack2;
        _attackMainAnimationString = attackMain;
        _bossOrig = bossOrig;
        _bossOrigBody = bossOrigBody;
        _direction = direction;

        SetDirection();
    }

    void SetDirection()
    {
        // Inner wing rotations are the same for both directions; only the sprite x scale flips, to
        // -1 when facing left.
        cloneLeftWingPInner.transform.rotation = Quaternion.Euler(new Vector3(7.1f, 353f, 29.36f));
        cloneRightWingPInner.transform.rotation = Quaternion.Euler(new Vector3(0.8f, 0.7f, 309.36f));

        if (_direction == DirectionEnum.Left)
        {
            foreach(tk2dSprite tk in _cloneSpriteList)
            {
                tk.scale = new Vector3(-1, 1, 1);
            }
        }
        else
        {
            foreach(tk2dSprite tk in _cloneSpriteList)
            {
                tk.scale = new Vector3(1, 1, 1);
            }
        }
    }
    
    void SetCloneObjectPos()
    {
        _cloneBoss.transform.position = _bossOrig.position;
    }

    public override void StopBossAttack()
    {
        canAttack = false;
        StartCoroutine(DeactivateClone());
    }

    void Awake()
    {
        // The clone must be the first child; it stays hidden until the first attack.
        _cloneBoss = transform.GetChild(0).gameObject;
        InitSpriteList();
        _cloneBoss.SetActive(false);
    }

    protected void InitSpriteList()
    {
        _cloneSpriteList = new List<tk2dSprite>();

        Transform[] trList = _cloneBoss.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trList.Length; i++)
        {
            tk2dSprite s = trList[i].GetComponent<tk2dSprite>();
            if (s != null)
            {
                _cloneSpriteList.Add(trList[i].GetComponent<tk2dSprite>());
                // Sharing one material lets SetCloneVisibility and the fade in DeactivateClone
                // change every clone sprite at once.
                _cloneSpriteList[_cloneSpriteList.Count - 1].renderer.sharedMaterial = cloneMaterial;
            }
        }

        // Reads the first sprite's alpha, so the clone needs at least one tk2dSprite.
        _initAlphaValue = _cloneSpriteList[0].color.a;
    }

    public void SetAnimation(WrapMode wrapMode, string animationName, float crossfadeTime = 0.7f)
    {
        _cloneBoss.animation.wrapMode = wrapMode;
        _cloneBoss.animation.CrossFade(animationName, crossfadeTime);
    }

    void SetCloneVisibility(bool isVisible)
    {
        // Restores the starting alpha first, undoing an earlier fade-out, so a clone shown again
        // does not stay transparent.
        Color col = cloneMaterial.color;
        col.a = _initAlphaValue;
        cloneMaterial.color = col;

        foreach (tk2dSprite sptr in _cloneSpriteList)
        {
            sptr.renderer.enabled = isVisible;
        }
    }

    IEnumerator DeactivateClone()
    {
        // Fades the shared material to zero over 0.7 s, then clears the particles and hides the
        // clone.
        StopCoroutine("Attack");
        StopCoroutine("OrigAttack");
        StopCoroutine("CloneAttack");

        StartCoroutine(Utilities.FadeMaterialColor(cloneMaterial, 0.7f, _initAlphaValue, 0f));
        yield return new WaitForSeconds(0.7f);

        StopCloneParticles();
        _cloneBoss.SetActive(false);
    }
}

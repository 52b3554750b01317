/*
 * Base class for boss attacks. Subclasses implement StartAttack, Attack and StopBossAttack, while
 * the base enables the attack object, cuts a running attack and shuts the object down at scene
 * end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BossAttackScript : MonoBehaviour
{
    protected float _attackAnimationDuration;

    protected bool _isAttackStarted;

    protected string _animationString;

    public bool canAttack;

    public float delayBetweenAttacks;

    public void ActivateAttackObject()
    {
        gameObject.SetActive(true);
    }

    public abstract IEnumerator StartAttack(Vector3 targetPos, string animationString = "");

    public abstract IEnumerator Attack(Vector3 targetPos);

    public void CutBossAttack()
    {
        // Stopping by name only affects an "Attack" coroutine that was started with the string
        // form of StartCoroutine.
        StopCoroutine("Attack");
        Accessor.ParticleManagerScript.Deactivate_Boss_Hit();
    }

    public abstract void StopBossAttack();

    public void FinishGameScene()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public virtual void SetBossClone(string idle, string attack1, string attack2, string attackMain, Transform bossOrig, Transform bossOrigBody, DirectionEnum direction)
    {

    }
}

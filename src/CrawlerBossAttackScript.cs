/*
 * Runs the crawler boss's repeated attack. StartAttack keeps running the Attack coroutine for as
 * long as canAttack stays true. Each Attack cycle plays the boss attack animation and, shortly
 * before that clip ends, launches every child attack object from the boss's hit place toward the
 * target. It then waits on the last object before hitting the character and pausing for
 * delayBetweenAttacks. StopBossAttack deactivates every attack object and clears canAttack, so the
 * loop ends once the current cycle finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrawlerBossAttackScript : BossAttackScript
{
    //in Awake() this fills from children
    private List<AttackObjectScript> _attackObjectList;

    private TrailRenderer _mainTrailRenderer;

    private void Awake()
    {
        _attackObjectList = new List<AttackObjectScript>();

        InitAttackObjects();
    }

    void InitAttackObjects()
    {        
        // The child layout is fixed: every child except the last one is an attack object, and the
        // last child holds the trail renderer. For example, with 5 children, indexes 0 to 3 become
        // attack objects and index 4 supplies the trail.
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            _attackObjectList.Add(transform.GetChild(i).GetComponent<AttackObjectScript>());
        }
        _mainTrailRenderer = transform.GetChild(transform.childCount-1).GetComponent<TrailRenderer>();
    }

    public override IEnumerator StartAttack(Vector3 targetPos, string animationString)
    {
        _animationString = animationString;
        gameObject.SetActive(true);
        canAttack = true;
        // The duration always comes from the "boss_attack" clip, even when animationString is the
        // mirrored name.
        _attackAnimationDuration = Accessor.BossStageMainManagerScript.curBoss.bossPrefab.animation["boss_attack"].length;
        while (canAttack)
        {       
            yield return StartCoroutine("Attack", targetPos);
        }
    }

    /// <summary>
    /// Attack() method is designed for Crawler Boss
    /// </summary>
    public override IEnumerator Attack(Vector3 targetPos)
    {
        if (!_isAttackStarted)
        {
            Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.ClampForever, _animationString);
            _isAttackStarted = true;
        }
        else
        {
            Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.ClampForever, _animationString);
        }

        Accessor.ParticleManagerScript.Activate_Boss_Hit(Accessor.BossStageMainManagerScript.curBoss.mon_hit_place.position);
        // The launch happens one second before the attack clip ends. For a 3-second clip, it comes
        // after 2 seconds.
        yield return new WaitForSeconds(_attackAnimationDuration - 1);


        // canAttack is checked again here because StopBossAttack or a hit can clear it during the
        // wait above.
        if (canAttack)
        {
            Accessor.SoundManagerScript.Play_BossAttackSound(Accessor.BossStageMainManagerScript.curBoss.bossType);
            Accessor.BossStageMainManagerScript.curBoss.SetAnimation(WrapMode.Loop, Accessor.BossStageMainManagerScript.curBoss.idleAnimationString);
            var spawnPos = Accessor.BossStageMainManagerScript.curBoss.mon_hit_place.position;
            //for crawler target z is bound to the attack objects local z
            targetPos.z = spawnPos.z;
            //spawn all the crawler attacks
            for (int i = 0; i < _attackObjectList.Count - 1; i++)
            {
                // Every object except the last is started without waiting. The last one is started
                // below with yield, so this cycle's length depends only on that object's attack.
                StartCoroutine(_attackObjectList[i].Attack(spawnPos, targetPos));
            }


            Accessor.BossStageMainManagerScript.curBoss.SetMouthSprite(false);

            //wait until last attack obje finish its attack duration
            yield return StartCoroutine(_attackObjectList[_attackObjectList.Count - 1].Attack(spawnPos, targetPos));

        }

        if (canAttack)
        {
            // The character takes the hit only if the attack was not cancelled while the last
            // attack object was still running.
            Accessor.BossStageMainManagerScript.curCharacterBossScript.HitByBoss();
        }

        Accessor.BossStageMainManagerScript.curBoss.SetMouthSprite(true);
        _isAttackStarted = false;
        // This pause ends the cycle. StartAttack then checks canAttack before beginning the next
        // cycle.
        yield return new WaitForSeconds(delayBetweenAttacks);
    }

    /// <summary>
    /// This is called from boss when boss is killed while attacking
    /// </summary>
    public override void StopBossAttack()
    {
        foreach (AttackObjectScript attackObj in _attackObjectList)
        {
            attackObj.DeactivateAttack();
        }
        canAttack = false;
    }
}

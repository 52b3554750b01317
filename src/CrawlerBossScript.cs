/*
 * Drives the forest crawler boss. Awake finds the mouth, hit place, body and head parts under the
 * boss prefab by fixed child indexes, and collects the four void sprite ids. PhaseOne throws three
 * sets of void enterables from the mouth, waits until none is still enterable, and then reports
 * the end of phase one to the stage manager. PhaseTwo hands control to the attack script.
 * SetBossStageDifficulty scales counts and delays by stage number. A hit from the character
 * cancels the running attack, plays the hit animations, and then either kills the boss or restarts
 * the attack.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrawlerBossScript : BossScript
{
    /// <summary>
    /// Keys for the two sprite animators that animate the mouth and cheeks while the boss spits
    /// voids in phase one.
    /// </summary>
    private enum BossPhase1Animator
    {
        Mouth=0,
        Cheeks
    }

    public float minEggDelay;
    public float maxEggDelay;

    protected BossAttackScript _bossAttackScript;

    private float _eggDelay;
    private int _tempEggCount;

    private string throwBubbleString;

    public int maxVoidCountInTurn;

    public int minVoidCountInTurn;

    /// <summary>
    /// This is filled by SetBossStageDifficulty and is the upper bound passed to the random void
    /// count for each set.
    /// </summary>
    private int _maxVoidInCurTurn;

    private Dictionary<BossPhase1Animator, tk2dSpriteAnimator> crawlerPhase1Animators;
    private tk2dSprite _mouthSprite;

    private int _normalMouthSpriteId;
    private int _attackMouthSpriteId;

    private CrawlerBossStageManager _crawlerBossStageManager;

    private List<int> _voidSpriteIdList;

    public override void Awake()
    {
        base.Awake();

        bossType = MapEnum.Forest;
        enemyName = EnemyNameEnum._mon_cboss;

        // The attack script is expected on this object's second child.
        _bossAttackScript = transform.GetChild(1).GetComponent<BossAttackScript>();

        // The mouth is reached through fixed indexes under the eyes carrier. Its first child
        // becomes the spawn parent for enterables, and its second child becomes the hit place that
        // the attack script launches from.
        var cboss_mouth = bossPrefab.transform.FindChild("mon_cboss_eyes_carrier").GetChild(0).GetChild(1).GetChild(0);

        _mouthSprite = cboss_mouth.GetComponent<tk2dSprite>();

        _normalMouthSpriteId = _mouthSprite.GetSpriteIdByName("cboss_mouth");
        _attackMouthSpriteId = _mouthSprite.GetSpriteIdByName("cboss_mouth 1");

        _enterableParentTransform = cboss_mouth.GetChild(0);
        mon_hit_place = cboss_mouth.GetChild(1);
        _bodyMeshRenderer =
            bossPrefab.transform.FindChild("mon_cboss_body_carrier").GetChild(0).GetComponent<MeshRenderer>();
        _dieParticlePosParent =
            bossPrefab.transform.FindChild("mon_cboss_head_carrier").GetChild(0).gameObject;

        crawlerPhase1Animators = new Dictionary<BossPhase1Animator, tk2dSpriteAnimator>();
        // List.Find returns null when no animator has the given name, and the dictionary would
        // then store null for that key.
        crawlerPhase1Animators.Add(BossPhase1Animator.Mouth, _spriteAnimatorList.Find(i => i.name == "mon_cboss_mouth"));
        crawlerPhase1Animators.Add(BossPhase1Animator.Cheeks, _spriteAnimatorList.Find(i => i.name == "mon_cboss_cheeks"));

        InitEnterableSpriteIDList();
    }

    void Start()
    {
        // The cast throws if the forest stage manager is not a CrawlerBossStageManager.
        _crawlerBossStageManager = (CrawlerBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Forest);
    }

    protected override void InitEnterableSpriteIDList()
    {
        _voidSpriteIdList = new List<int>();

        // The loop runs for i = 1 to 4, looking up "void1" through "void4", so the list always
        // holds four ids.
        for (int i = 1; i < 5; i++)
        {
            _voidSpriteIdList.Add(Accessor.EnterableManagerScript.spriteCollection.GetSpriteIdByName("void"+i));
        }
    }

    protected override void SetDirection()
    {
        base.SetDirection();

        DirectionEnum curDirection = Accessor.CharacterGenericScript.CurDirection;
        // The mirrored animation strings are used while the character faces left.
        if (curDirection == DirectionEnum.Left)
        {
            attackAnimationString = "boss_attack_mirror";
            throwBubbleString = "boss_throwbubble_mirror";
        }
        else
        {
            attackAnimationString = "boss_attack";
            throwBubbleString = "boss_throwbubble";
        }
    }

    public override void Activate()
    {
        base.Activate();
        _bossAttackScript.ActivateAttackObject();
    }

    protected override IEnumerator PhaseOne()
    {
        int eggCountLast = _eggCount;
        _tempEggCount = 0;

        int throwEggTurnCount = 3;

        int curThrowEggCount = 0;
        bool isLeftHand = true;

        // Exactly three sets are thrown, with _eggDelay between them, including after the last
        // set.
        while (curThrowEggCount < throwEggTurnCount)
        {
            yield return StartCoroutine(ThrowSetOfEggs());
            yield return new WaitForSeconds(_eggDelay);

            curThrowEggCount++;
        }
        
        // The manager's available list is polled every frame. Phase one only ends after every
        // thrown void has left that list.
        while (Accessor.EnterableManagerScript.availableEnterablesToEnter.Count > 0)
        {
            yield return null;
        }
        _crawlerBossStageManager.FinishPhaseOne();     
    }

    protected IEnumerator ThrowSetOfEggs()
    {
        SetAnimation(WrapMode.Once, throwBubbleString);

        // Spitting starts once the throw clip is 65% through.
        while (bossPrefab.animation[throwBubbleString].normalizedTime < 0.65f)
        {
            yield return new WaitForEndOfFrame();
        }

        // This runs alongside the spit loop and switches the boss back to idle when the throw clip
        // reaches 80%.
        StartCoroutine(CheckSpitAnimation());

        Debug.Log("min: " + minVoidCountInTurn + " max: " + _maxVoidInCurTurn);
        // The number of spits in this set is drawn between minVoidCountInTurn and the stage-scaled
        // _maxVoidInCurTurn.
        int voidNumber = Utilities.NextInt(minVoidCountInTurn, _maxVoidInCurTurn);
        for (int i = 0; i < voidNumber; i++)
        {
            crawlerPhase1Animators[BossPhase1Animator.Mouth].Play("CMouthPhase1");
            crawlerPhase1Animators[BossPhase1Animator.Cheeks].Play();
            Accessor.ParticleManagerScript.Activate_CrawlerSpit(_enterableParentTransform.position);
            // Each spit starts a separate ThrowEgg coroutine without waiting, so a slow pooled
            // spawn does not delay the next spit.
            StartCoroutine(ThrowEgg());
            _tempEggCount++;

            // _tempEggCount is reset only in PhaseOne, so it counts across all three sets. With
            // _eggCount 6, _isLastEgg is set on the fifth spit in total.
            if (_tempEggCount == _eggCount - 1)
            {
                _isLastEgg = true;
            }

            // Each spit shows 0.3 seconds of mouth and cheek animation, after which both sprites
            // are reset to their resting frames.
            yield return new WaitForSeconds(0.3f);
            crawlerPhase1Animators[BossPhase1Animator.Mouth].Stop();
            crawlerPhase1Animators[BossPhase1Animator.Cheeks].Stop();
            crawlerPhase1Animators[BossPhase1Animator.Mouth].Sprite.SetSprite("cboss_mouth");
            crawlerPhase1Animators[BossPhase1Animator.Cheeks].Sprite.SetSprite("chandempty");
            
        }
    }
    protected IEnumerator CheckSpitAnimation()
    {
        while (bossPrefab.animation[throwBubbleString].normalizedTime < 0.8f)
        {
            yield return new WaitForEndOfFrame();
        }

        SetAnimation(WrapMode.Loop, idleAnimationString, 0.2f);
    }

    protected IEnumerator ThrowEgg()
    {
        _enterableThrowForce = GetEnterableForce();

        int spriteId = GetEnterableSpriteID();

        // SpawnEnterable also puts the spawned object on the manager's available list, which is
        // the list that PhaseOne waits to empty.
        yield return StartCoroutine(Accessor.EnterableManagerScript.SpawnEnterable(_enterableParentTransform, _enterableThrowForce, _enterableInitRotation, 0f, spriteId));
        
    }

    protected override int GetEnterableSpriteID()
    {
        return _voidSpriteIdList[Utilities.NextInt(0, _voidSpriteIdList.Count)];
    }

    protected override Vector3 GetEnterableForce()
    {
        Vector3 forceDirection;
        // A boss facing left throws toward +x, and otherwise toward -x. In both cases the throw
        // goes upward.
        if (direction == DirectionEnum.Left)
        {
            forceDirection = new Vector3(1,1,0);
        }
        else
        {
            forceDirection = new Vector3(-1,1,0);
        }

        Vector3 force = Vector3.zero;
        force.x = Utilities.NextFloat(minEnterableForce.x, maxEnterableForce.x);
        force.y = Utilities.NextFloat(minEnterableForce.y, maxEnterableForce.y);

        // Each axis is scaled by its own random magnitude. For example, a force.x of 3 from a boss
        // facing right gives x = -3.
        forceDirection.x *= force.x;
        forceDirection.y *= force.y;

        return forceDirection;
    }

    public override IEnumerator Walk()
    {
        //also get direction magnitute for boss
        Vector3 moveDirection = direction == DirectionEnum.Left ? new Vector3(1.0f, 0.0f, 0f) : new Vector3(-1.0f, 0.0f, 0f);

        //two coroutines run simultaneously until the characters reach to its target position
        StartCoroutine(WaitForReachTarget());

        while (_canWalk && true)
        {
            SetAnimation(WrapMode.Once, _walkAnimationString);

            // In each step, the boss stands still for the first 40% of the walk clip and then
            // moves by speed times fixedDeltaTime per physics step until 70%. After that it shakes
            // the camera, plays the jump sound, and waits for the clip to finish.
            while (bossPrefab.animation[_walkAnimationString].normalizedTime < 0.4f)
            {
                yield return new WaitForFixedUpdate();
            }

            while (bossPrefab.animation[_walkAnimationString].normalizedTime < 0.7f)
            {
                var pos = transform.position;
                pos += moveDirection * speed * Time.fixedDeltaTime;
                transform.position = pos;
                yield return new WaitForFixedUpdate();
            }

            SetShaker();
            Accessor.SoundManagerScript.Play_BossJumpSound(bossType);

            // The check for a normalizedTime of 0 also ends the wait if the clip has already
            // rewound or stopped.
            while
                (bossPrefab.animation[_walkAnimationString].normalizedTime < 1.0f && bossPrefab.animation[_walkAnimationString].normalizedTime != 0)
            {
                yield return new WaitForFixedUpdate();
            }

            if (_canWalk)
            {
                // Rewinding the clip lets the next SetAnimation start the following step from the
                // beginning.
                bossPrefab.animation[_walkAnimationString].normalizedTime = 0.0f;
            }
            
        }

        SetAnimation(WrapMode.Loop, idleAnimationString);

        yield return new WaitForSeconds(0.3f);
    }

    public IEnumerator PhaseTwo()
    {
        yield return StartCoroutine(AttackCharacter());
    }

    protected IEnumerator AttackCharacter()
    {
        yield return StartCoroutine(_bossAttackScript.StartAttack(Accessor.CharacterGenericScript.shieldBound.position, attackAnimationString));
    }

    protected override void SetShaker(bool isContinuous = false)
    {
        Accessor.ShakerScript.isShakeActive = true;
        Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(0.7f, 0.7f, 0f), 0.03f, 0.00f, 0.07f, 1);
        Accessor.ShakerScript.StartControlAmount(0.7f, ShakerScript.Change.Decrease);
    }

    public override void SetBossStageDifficulty()
    {
        // The stage count is made zero-based, so the first boss stage uses exactly the min counts
        // and the max delays.
        int bossStageCount = Accessor.BossStageMainManagerScript.bossStageCount - 1;
        int maxDiffChangingStageCount = Accessor.BossStageMainManagerScript.bossStageToMaxDifficulty;

        //eggcount
        float changePerStage = (float) (maxEnterableCount - minEnterableCount)/maxDiffChangingStageCount;
        // Example: with minEnterableCount 4, maxEnterableCount 10 and bossStageToMaxDifficulty 6,
        // changePerStage is 1, so the third stage (index 2) gives 6 eggs. Delays instead fall from
        // their max toward their min.
        _eggCount = (int) (minEnterableCount + changePerStage*bossStageCount);

        //eggdelay
        changePerStage = (maxEggDelay - minEggDelay)/maxDiffChangingStageCount;
        _eggDelay = maxEggDelay - changePerStage * bossStageCount;

        //attackdelay
        changePerStage = (maxDelayBetweenAttacks - minDelayBetweenAttacks) / maxDiffChangingStageCount;
        _delayBetweenAttacks = maxDelayBetweenAttacks - changePerStage * bossStageCount;

        //delayafterhit
        changePerStage = (maxDelayAfterHit - minDelayAfterHit) / maxDiffChangingStageCount;
        _delayAfterHit = maxDelayAfterHit - changePerStage * bossStageCount;

        // The highest void count per set grows linearly in the same way, and the int cast
        // truncates it.
        changePerStage = (float)(maxVoidCountInTurn - minVoidCountInTurn) / maxDiffChangingStageCount;
        _maxVoidInCurTurn = (int) (minVoidCountInTurn + changePerStage * bossStageCount);

        //in case of difficulty except max difficulty, it checks for min difficulty
        if (_eggCount > maxEnterableCount) { _eggCount = maxEnterableCount; }
        if (_eggDelay < minEggDelay) { _eggDelay = minEggDelay; }
        if (_delayBetweenAttacks < minDelayBetweenAttacks) { _delayBetweenAttacks = minDelayBetweenAttacks; }
        if (_delayAfterHit < minDelayAfterHit) { _delayAfterHit = minDelayAfterHit; }
        if (_maxVoidInCurTurn > maxVoidCountInTurn) {_maxVoidInCurTurn = maxVoidCountInTurn;}

        // The attack script reads this value as the pause after each attack cycle.
        _bossAttackScript.delayBetweenAttacks = _delayBetweenAttacks;
    }

    public override IEnumerator HitByCharacterProgress()
    {
        _tempHealth--;

        // The running attack is cancelled in three steps: canAttack is cleared, CutBossAttack is
        // called, and StopBossAttack deactivates the attack objects.
        _bossAttackScript.canAttack = false;
        _bossAttackScript.CutBossAttack();
        _bossAttackScript.StopBossAttack();

        StartCoroutine(ExplodeHitParticle());
        if (_tempHealth == 0)
        {
            Accessor.SoundManagerScript.Play_BossDieSound(bossType);
        }
        else
        {
            Accessor.SoundManagerScript.Play_BossTakeDamageSound(bossType);
        }
            
        SetAnimation(WrapMode.ClampForever, idleAnimationString);

        // During the hit, the cheeks animator is left alone, the mouth plays the "CMouth" clip,
        // and every other animator plays its default clip.
        foreach (var spriteAnimator in _spriteAnimatorList)
        {
            if (spriteAnimator.name == "mon_cboss_cheeks")
            {
                continue;
            }else if (spriteAnimator.name == "mon_cboss_mouth")
            {
                spriteAnimator.Play("CMouth");
            }
            else
            {
                spriteAnimator.Play();    
            }
        }
        
        yield return new WaitForSeconds(hitDuration);

        StopSpriteAnimation();
        
        // At zero health the boss dies and this coroutine ends. Otherwise it plays the post-attack
        // clip, returns to idle, waits _delayAfterHit, and restarts the attack.
        if (_tempHealth == 0)
        {
            StartCoroutine(Die());
            yield break;
        }

        SetAnimation(WrapMode.ClampForever, postAttackAnimationString, 0.2f);
        yield return new WaitForSeconds(bossPrefab.animation[postAttackAnimationString].length);
        SetAnimation(WrapMode.Loop, idleAnimationString, 0.7f);
        yield return new WaitForSeconds(_delayAfterHit);

        yield return StartCoroutine(AttackCharacter());
    }

    protected override IEnumerator Die()
    {
        // base.Die is started without being awaited, so the attack script is stopped at once
        // rather than after the death sequence.
        StartCoroutine(base.Die());
        _bossAttackScript.StopBossAttack();
        yield return null;
    }

    public override void SetMouthSprite(bool normal)
    {
        // The attack script switches the mouth to the attack sprite when it launches its objects,
        // and back to normal at the end of each cycle.
        if (normal)
        {
            _mouthSprite.SetSprite(_normalMouthSpriteId);
        }
        else
        {
            _mouthSprite.SetSprite(_attackMouthSpriteId);
        }
    }

    public override void GameOver()
    {
        base.GameOver();
        _bossAttackScript.StopBossAttack();
    }

    public override void FinishGameScene()
    {
        base.FinishGameScene();
        _bossAttackScript.StopBossAttack();
    }
}

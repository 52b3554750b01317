/*
 * Drives the cave boss fight. A phase opens with a ground slam that raises a row of jumping rocks
 * between the boss and the character. The boss then runs out past a camera edge while the stage
 * manager drops a falling rock. A falling-rock hit knocks the boss to the ground, and character
 * hits while it is down keep it there. StandUp gets it back up, explodes every rock and may hit
 * the character. These overlapping coroutines start and stop each other, some by name, and share
 * the flags _isStanding, _isTryingToStand, canAttack and _canWalk, so every path must keep those
 * flags in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaskedBossScript : BossScript
{
    /// <summary>
    /// Range for _extraTimeAfterHit, the ground time after a character hit before the boss tries to
    /// stand; SetBossStageDifficulty moves it from the max toward the min as stages go on.
    /// </summary>
    public float minExtraTimeAfterHit;
    public float maxExtraTimeAfterHit;
    /// <summary>
    /// Range for _delayBeforeStandUp, the ground time after a falling-rock knockdown; it is scaled
    /// the same way as the extra hit time.
    /// </summary>
    public float minDelayBeforeStandUp;
    public float maxDelayBeforeStandUp;
    /// <summary>
    /// Range for how far beyond the camera edge ThrowEnterable places its spawn point; both ends
    /// are cast to whole units before use.
    /// </summary>
    public float minDistance;
    public float maxDistance;
    /// <summary>
    /// Only the y components are read, as the bounds of the random upward force given to each
    /// jumping rock in the first phase.
    /// </summary>
    public Vector3 minJumpingRockForce;
    public Vector3 maxJumpingRockForce;
    /// <summary>
    /// Number of rocks raised per slam; the boss-to-character distance is split into this count
    /// plus one equal gaps.
    /// </summary>
    public int jumpingRockCount;
    public Transform BrickCrashLeftPH;
    public Transform BrickCrashRightPH;

    private MaskedBossStageManager _maskedBossStageManager;
    private float attackAnimationDuration;
    private List<int> _jumpingRockSpriteIdList;
    private List<int> _breakingRockSpriteIdList;
    /// <summary>
    /// Placeholder parent of bossCollider; its starting local position is mirrored in x when the
    /// boss faces right.
    /// </summary>
    private Transform _bossColliderPHTransform;
    private Vector3 _bossColliderPHInitPos;
    public Collider bossCollider;

    /// <summary>
    /// Set while a stand-up may go ahead; a character hit clears it, so a stand-up pending from a
    /// falling-rock hit is skipped.
    /// </summary>
    public bool canAttack = false;
    /// <summary>
    /// False _isStanding means the boss is on the ground; _isTryingToStand marks a StandUp in
    /// progress, and while it is set a second StandUp call does nothing.
    /// </summary>
    private bool _isStanding = false;
    private bool _isTryingToStand = false;

    float _extraTimeAfterHit;
    float _delayBeforeStandUp;

    string _runAnimationString;
    string _runBackAnimationString;
    string _ongroundAnimationString;
    string _getupAnimationString;
    string _gethitAnimationString;
    string _falldownAnimationString;

    /// <summary>
    /// Filled once in Awake from the unmirrored clips and used as wait times for both directions.
    /// </summary>
    float _fallDownAnimationDuration = 0f;
    float _onGroundAnimationDuration = 0f;
    float _getupAnimationDuration = 0f;
    float _gethitAnimationDuration = 0f;

    /// <summary>
    /// Set when RunToLum completes; each new phase clears it again.
    /// </summary>
    public bool runToLumFinished = false;

    bool _phaseOneStarted = false;
    /// <summary>
    /// Each character hit costs one health. While the boss is up, a survivable hit only plays the
    /// damage sound. While it is down, the hit cancels any stand-up under way and replays the hit
    /// clip from its start. It then holds the ground pose for _extraTimeAfterHit and restarts
    /// StandUp, so repeated hits keep the boss down longer.
    /// </summary>
    public override IEnumerator HitByCharacterProgress()
    {
        _tempHealth--;
        StartCoroutine(ExplodeHitParticle());
        if (_tempHealth <= 0)
        {
            Accessor.SoundManagerScript.Play_BossDieSound(bossType);
            SetAnimation(WrapMode.ClampForever, _gethitAnimationString, 0.7f);
            yield return new WaitForSeconds(_gethitAnimationDuration);
            StartCoroutine(Die());
        }
        else
        {
            Accessor.SoundManagerScript.Play_BossTakeDamageSound(bossType);

            if (!_isStanding)
            {
                canAttack = false;
                // StandUp is started by name so it can be stopped by name here; clearing
                // _isTryingToStand afterwards lets the restarted StandUp run its body.
                StopCoroutine("StandUp");
                _isTryingToStand = false;

                bossPrefab.animation[_gethitAnimationString].weight = 0.8f;
                bossPrefab.animation[_gethitAnimationString].time = 0;
                SetAnimation(WrapMode.ClampForever, _gethitAnimationString, 0.1f);

                yield return new WaitForSeconds(_gethitAnimationDuration);

                SetAnimation(WrapMode.ClampForever, _ongroundAnimationString, 0.7f);

                yield return new WaitForSeconds(_extraTimeAfterHit);
                canAttack = true;

                StartCoroutine("StandUp");
            }
        }
    }

	/// <summary>
	/// Caches the prefab's child parts, the collider placeholder's starting position and the clip
	/// lengths the coroutines wait on. The named children and clips must exist on the prefab, or
	/// these lookups fail.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

	    bossType = MapEnum.Cave;
        enemyName = EnemyNameEnum._mon_mboss;
        mon_hit_place = bossPrefab.transform.FindChild("mon_hit_place");
	    _enterableParentTransform = bossPrefab.transform.FindChild("mon_mboss_eggParent");
        _bodyMeshRenderer = bossPrefab.transform.FindChild("mon_mboss_body_carrier").FindChild("mon_mboss_bodyupper").GetComponent<MeshRenderer>();
        _dieParticlePosParent = bossPrefab.transform.FindChild("mon_mboss_body_carrier").FindChild("mon_mboss_mask_carrier").GetChild(0).gameObject;

        _bossColliderPHTransform = transform.FindChild("BossRigidbodyPH");
        _bossColliderPHInitPos = _bossColliderPHTransform.localPosition;
        bossCollider = _bossColliderPHTransform.GetChild(0).collider;
        
        attackAnimationDuration = bossPrefab.animation["boss_rockattack"].length;
        _fallDownAnimationDuration = bossPrefab.animation["boss_falldown"].length;
        _onGroundAnimationDuration = bossPrefab.animation["boss_onground"].length;
        _getupAnimationDuration = bossPrefab.animation["boss_getup"].length;
        _gethitAnimationDuration = bossPrefab.animation["boss_gethit"].length;

        InitEnterableSpriteIDList();
	}

    void Start()
    {
        // The stage manager is fetched in Start, after every Awake, and cast to the cave manager
        // type that later calls depend on.
        _maskedBossStageManager = (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
    }

    protected override void InitEnterableSpriteIDList()
    {
        _jumpingRockSpriteIdList = new List<int>();
        // Indices 1 to 4 look up four sprite IDs, and GetEnterableSpriteID picks from them at
        // random.
        for (int i = 1; i < 5; i++)
        {
            _jumpingRockSpriteIdList.Add(Accessor.EnterableManagerScript.spriteCollection.GetSpriteIdByName("rock_throw" + i));
        }

        _breakingRockSpriteIdList = new List<int>();
    }

    protected override void SetDirection()
    {
        base.SetDirection();
        DirectionEnum curCharacterDirection = Accessor.CharacterGenericScript.CurDirection;
        if (curCharacterDirection == DirectionEnum.Left)
        {
            _throwAnimationString = "boss_eggattack_mirror";
            attackAnimationString = "boss_rockattack_mirror";
            rockIdleAttackAnimationString = "boss_idle_rock_mirror";

            _runAnimationString = "boss_run_short_mirror";
            _runBackAnimationString = "boss_run_back_mirror";
            _ongroundAnimationString = "boss_onground_mirror";
            _getupAnimationString = "boss_getup_mirror";
            _gethitAnimationString = "boss_gethit_mirror";
            _falldownAnimationString = "boss_falldown_mirror";
        }
        else
        {
            _throwAnimationString = "boss_eggattack";
            attackAnimationString = "boss_rockattack";
            rockIdleAttackAnimationString = "boss_idle_rock";

            _runAnimationString = "boss_run_short";
            _runBackAnimationString = "boss_run_back";
            _ongroundAnimationString = "boss_onground";
            _getupAnimationString = "boss_getup";
            _gethitAnimationString = "boss_gethit";
            _falldownAnimationString = "boss_falldown";
        }
    }

    protected override void SetDirection(DirectionEnum dir)
    {
        // Here the mirrored clips go with the boss facing right, the opposite test to the
        // parameterless overload. The sprites are refreshed afterwards.
        base.SetDirection(dir);
        if (dir == DirectionEnum.Right)
        {
            _throwAnimationString = "boss_eggattack_mirror";
            attackAnimationString = "boss_rockattack_mirror";
            rockIdleAttackAnimationString = "boss_idle_rock_mirror";

            _runAnimationString = "boss_run_short_mirror";
            _runBackAnimationString = "boss_run_back_mirror";
            _ongroundAnimationString = "boss_onground_mirror";
            _getupAnimationString = "boss_getup_mirror";
            _gethitAnimationString = "boss_gethit_mirror";
            _falldownAnimationString = "boss_falldown_mirror";
        }
        else
        {
            _throwAnimationString = "boss_eggattack";
            attackAnimationString = "boss_rockattack";
            rockIdleAttackAnimationString = "boss_idle_rock";

            _runAnimationString = "boss_run_short";
            _runBackAnimationString = "boss_run_back";
            _ongroundAnimationString = "boss_onground";
            _getupAnimationString = "boss_getup";
            _gethitAnimationString = "boss_gethit";
            _falldownAnimationString = "boss_falldown";
        }
        SetSprites();
    }

    void InitBossCollider()
    {
        // Restores the physics placeholder to its start pose for the current direction. For
        // example, a starting local x of 1.5 becomes -1.5 when facing right. Velocities are zeroed
        // so motion from the last phase does not carry over.
        Vector3 newPos = _bossColliderPHInitPos;

        if (direction == DirectionEnum.Right)
        {
            newPos.x *= -1;
        }

        _bossColliderPHTransform.localPosition = newPos;
        bossCollider.transform.localPosition = Vector3.zero;
        bossCollider.rigidbody.velocity = Vector3.zero;
        bossCollider.rigidbody.angularVelocity = Vector3.zero;
    }

    protected override IEnumerator PhaseOne()
    {
        // Resets the stand and run flags and the collider, waits for the frame to end, starts the
        // character's intersection check, then runs the whole attack.
        runToLumFinished = false;
        _isStanding = true;
        _isTryingToStand = false;
        InitBossCollider();

        yield return new WaitForEndOfFrame();

        _maskedBossStageManager.characterMaskedBossScript.StartCheckIntersection();

        yield return StartCoroutine(AttackCharacter());
    }

    public IEnumerator ContinueBossStage()
    {
        StartPhaseOne();

        yield return null;
    }

    public void StartPhaseOne()
    {
        // The stage manager is told the first phase began before the phase coroutine starts.
        _maskedBossStageManager.SetFirstPhase();
        StartCoroutine(PhaseOne());
    }

    IEnumerator AttackCharacter()
    {
        // Distances and positions are captured before any wait, so the rocks line up with where
        // the boss and character stood at the start. For example, a gap of 10 with four rocks
        // gives a spacing of 10 / 5 = 2, so rocks rise 2, 4, 6 and 8 units from the boss and never
        // at either end.
        float totalDistance = Mathf.Abs(transform.position.x - Accessor.CharacterGenericScript.transform.position.x);
        float distanceBetweenRocks = totalDistance / (jumpingRockCount + 1);
        Vector3 bossPos = transform.position;
        Vector3 runPos = GetRunPos();

        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(HitGround());

        Accessor.ParticleManagerScript.Activate_BrickCrash(BrickCrashLeftPH.position);
        Accessor.ParticleManagerScript.Activate_BrickCrash2(BrickCrashRightPH.position);

        // Rocks start 0.1 s apart, each on its own coroutine.
        for (int i = 0; i < jumpingRockCount; i++)
        {
            StartCoroutine(JumpRock(i, distanceBetweenRocks, bossPos));
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(Accessor.EnterableManagerScript.ActivateGesturesRespectively());
        _maskedBossStageManager.JumpingRocksStarted();

        yield return new WaitForSeconds(1f);

        // WaitForRockFall runs alongside the run and triggers the falling rock near its end.
        StartCoroutine(WaitForRockFall());
        SetShaker(true);

        yield return StartCoroutine(RunToLum(runPos));

        // The boss turns around once RunToLum returns, whether the run reached its target or a
        // falling-rock hit cut it short.
        ToggleDirection();

        SetAnimation(WrapMode.Loop, idleAnimationString, 0f);
    }

    /// <summary>
    /// Polls every frame and signals the rock fall once the boss is within 2 units in x of the run
    /// target, which is recomputed from the camera bounds each frame.
    /// </summary>
    IEnumerator WaitForRockFall()
    {
        while (Mathf.Abs(transform.position.x - GetRunPos().x) > 2f)
        {
            yield return null;
        }

        _maskedBossStageManager.RockFall();
    }

    IEnumerator HitGround()
    {
        SetAnimation(WrapMode.ClampForever, attackAnimationString, 0.7f);
        // Leaves the slam 0.2 s before its clip ends and adds a short shake for the impact.
        yield return new WaitForSeconds(attackAnimationDuration - 0.2f);

        SetShaker(false);
    }

    IEnumerator JumpRock(int rockIndex, float distanceBetweenRocks, Vector3 bossPos)
    {
        // Every rock reuses the shared spawn transform, with no spin, a random upward force and a
        // random rock sprite. The transform is moved to this rock's slot before the particle
        // position and the spawn call read it.
        _enterableInitRotation = Vector3.zero;
        _enterableThrowForce = GetEnterableForce();
        int spriteID = GetEnterableSpriteID();

        _enterableParentTransform.position = GetJumpingRockParentPosition(rockIndex, distanceBetweenRocks, bossPos);
        Vector3 particlePos = GetJumpingRockParticlePos();
        Accessor.ParticleManagerScript.Activate_RockfromGround(particlePos, rockIndex);

        yield return StartCoroutine(Accessor.EnterableManagerScript.SpawnEnterableWithoutGesture(_enterableParentTransform, _enterableThrowForce, _enterableInitRotation, 0f, spriteID));
    }

    public void FallingRockHit()
    {
        StartCoroutine(FallingRockHitProgress());
    }

    IEnumerator FallingRockHitProgress()
    {
        // A falling rock costs three health against one for a character hit.
        _tempHealth -= 3;

        canAttack = true;
        // Clearing _canWalk ends any MoveTo loop under way, so a hit during the run stops the boss
        // where it is.
        _canWalk = false;
        _isStanding = false;

        SetShaker(false);

        // Like the character hit path, this branch stops after a death, so the fall and ground
        // animations do not follow it.
        if (_tempHealth <= 0)
        {
            Accessor.SoundManagerScript.Play_BossDieSound(bossType);
            SetAnimation(WrapMode.ClampForever, _gethitAnimationString, 0.7f);
            yield return new WaitForSeconds(_gethitAnimationDuration);
            StartCoroutine(Die());
            yield break;
        }

        SetAnimation(WrapMode.ClampForever, _falldownAnimationString, 0.1f);

        yield return new WaitForSeconds(_fallDownAnimationDuration - 0.2f);

        SetAnimation(WrapMode.Loop, _ongroundAnimationString, 0.1f);

        yield return new WaitForSeconds(_delayBeforeStandUp);

        // A character hit during this wait clears canAttack and starts its own StandUp, so this
        // call is skipped. If both still reach StandUp, the _isTryingToStand guard turns the
        // second into a no-op.
        if (canAttack)
        {
            yield return StartCoroutine("StandUp");
        }
    }

    /// <summary>
    /// Gets the boss up in stages keyed to the getup clip's progress. At 70% it shakes, waits for
    /// all rocks to explode, then hits the character if allowed and the character is inside a
    /// fallen rock piece. At 80% it goes idle and, half a second later, checks whether the fight
    /// continues, unless the game is over or the boss was revived. The flags flip only at the end,
    /// so a hit during the getup still sees the boss as down.
    /// </summary>
    public IEnumerator StandUp()
    {
        if (!_isStanding && !_isTryingToStand)
        {
            _isTryingToStand = true;

            SetAnimation(WrapMode.ClampForever, _getupAnimationString, 0.1f);

            while (bossPrefab.animation[_getupAnimationString].normalizedTime < 0.7f)
            {
                yield return null;
            }

            SetShaker(false);

            yield return StartCoroutine(_maskedBossStageManager.GetFallingRockScript().ExplodeAllRocks());
            if (Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver && canAttack && _maskedBossStageManager.characterMaskedBossScript.isInFallingRockPiece)
            {
                StartCoroutine(HitCharacter());
            }

            while (bossPrefab.animation[_getupAnimationString].normalizedTime < 0.8f)
            {
                yield return null;
            }

            SetAnimation(WrapMode.Loop, idleAnimationString, 0.2f);
            yield return new WaitForSeconds(0.5f);

            if (Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver && !revived)
            {
                CheckIfCanContinue();
            }

            _isTryingToStand = false;
            _isStanding = true;
        }
    }

    protected IEnumerator HitCharacter()
    {
        Accessor.BossStageMainManagerScript.curCharacterBossScript.HitByBoss();

        yield return null;
    }

    protected Vector3 GetJumpingRockParentPosition(int rockIndex, float distanceBetweenRocks, Vector3 bossPos)
    {
        // Left-facing bosses place rocks toward +x and right-facing ones toward -x. For example,
        // index 2 with spacing 2, facing right, gives bossPos.x - 6.
        Vector3 newPos = bossPos;

        float multip = 1;
        if (direction == DirectionEnum.Right)
        {
            multip = -1f;
        }

        newPos.x += (rockIndex + 1) * multip * distanceBetweenRocks;

        return newPos;
    }

    protected IEnumerator ThrowEnterable()
    {
        // Places the spawn point past the camera edge at height 10, loops the throw clip and
        // spawns a rock after the configured throw delay.
        _enterableInitRotation = Vector3.zero;
		_enterableThrowForce = GetEnterableForce();
		SetEnterableParentPostion();
		int spriteID = GetEnterableSpriteID();
		
		SetAnimation(WrapMode.Loop, _throwAnimationString, 0.7f);

		yield return StartCoroutine(Accessor.EnterableManagerScript.SpawnEnterable(_enterableParentTransform, _enterableThrowForce, _enterableInitRotation, _enterableThrowDelay, spriteID, false));
    }

    protected IEnumerator RunToLum(Vector3 targetPos)
    {
        // Runs at twice the walk speed, moving for the whole clip, and flags completion for other
        // scripts.
        yield return StartCoroutine(MoveTo(targetPos, _runAnimationString, 0f, 1f, 0f, speed * 2));

        runToLumFinished = true;
    }

    protected Vector3 GetRunPos()
    {
        // Targets 3.2 units past the camera's left bound when facing left and past the right bound
        // otherwise, keeping y and z.
        Vector3 newPos = transform.position;

        if (direction == DirectionEnum.Left)
        {
            newPos.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x - 3.2f;
        }
        else
        {
            newPos.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x + 3.2f;
        }

        return newPos;
    }

    protected override int GetEnterableSpriteID()
    {
        return _jumpingRockSpriteIdList[Utilities.NextInt(0, _jumpingRockSpriteIdList.Count)];
    }

    void SetEnterableParentPostion()
    {
        Vector3 newPos = Vector3.zero;

        // Both limits are cast to int, so, for example, a maxDistance of 2.7 becomes 2 before the
        // random pick.
        float newX = Utilities.NextInt((int)minDistance, (int)maxDistance);

        if (direction == DirectionEnum.Left)
        {
            Vector3 leftBound = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position;
            newPos.x = leftBound.x - newX;
        }
        else
        {
            Vector3 rightBound = Accessor.CalculateCameraFrustumScript.RightBound.transform.position;
            newPos.x = rightBound.x + newX;
        }

        newPos.y = 10;

        newPos.z = transform.position.z;

        _enterableParentTransform.position = newPos;
    }

    protected override Vector3 GetEnterableForce()
    {
        Vector3 throwForce = new Vector3(0, 0, 0);
        // The force gets a random upward y only in MaskedPhase1; in any other phase it stays zero.
        if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase1)
        {
            throwForce.x = 0;
            throwForce.y = Utilities.NextFloat(minJumpingRockForce.y, maxJumpingRockForce.y);
            throwForce.z = 0;
        }

        return throwForce;
    }

    public IEnumerator MoveTo(Vector3 targetPos, string animationString, float walkStart, float walkEnd, float shakeStart, float moveSpeed)
    {
        // Moves the boss in x once per clip cycle until _canWalk is cleared, by the reach-target
        // watcher or by a falling-rock hit. Facing left moves toward +x, otherwise toward -x. Each
        // cycle waits for normalizedTime to reach walkStart, steps moveSpeed times fixedDeltaTime
        // each physics step until walkEnd, waits out the clip and rewinds it. For example, Walk's
        // 0.38 to 0.8 moves only during 42% of each clip.
        _curTargetPos = targetPos;
        StartCoroutine(WaitForReachTarget());

        Vector3 moveDirection;
        if (direction == DirectionEnum.Left)
            moveDirection = new Vector3(1, 0, 0);
        else
            moveDirection = new Vector3(-1, 0, 0);

        bool shaked = false;
        _canWalk = true;
        int animationPlayCount = 0;
        while (_canWalk)
        {
            // Run-back plays at most once, on the second cycle, when the character is inside an
            // enterable; the next cycle switches back. Trace: cycle 0 run, cycle 1 run-back, cycle
            // 2 run.
            if (animationPlayCount == 1 && 
                animationString == _runAnimationString
                && _maskedBossStageManager.characterBossScript.isInEnterable)
                animationString = _runBackAnimationString;
            else if (animationString == _runBackAnimationString)
                animationString = _runAnimationString;

            SetAnimation(WrapMode.ClampForever, animationString, 0.1f);

            while (bossPrefab.animation[animationString].normalizedTime < walkStart)
            {
                if (!_canWalk)
                    break;
                // The shake fires once per cycle, when the clip passes shakeStart before the
                // walking part begins.
                if (!shaked && bossPrefab.animation[animationString].normalizedTime > shakeStart)
                {
                    SetShaker(false);
                    shaked = true;
                }
                yield return new WaitForFixedUpdate();
            }
            
            shaked = false;
            while (bossPrefab.animation[animationString].normalizedTime < walkEnd)
            {
                if (!_canWalk)
                    break;
                Vector3 newPos = transform.position;
                newPos += moveDirection * moveSpeed * Time.fixedDeltaTime;
                transform.position = newPos;
                yield return new WaitForFixedUpdate();
            }

            while (bossPrefab.animation[animationString].normalizedTime < 1f && bossPrefab.animation[animationString].normalizedTime > 0f)
            {
                if (!_canWalk)
                    break;
                yield return new WaitForFixedUpdate();
            }

            // The clip is rewound only when another cycle follows, so a stopped walk keeps its
            // current pose for the idle crossfade.
            if (_canWalk)
                bossPrefab.animation[animationString].normalizedTime = 0;

            animationPlayCount++;
        }

        SetAnimation(WrapMode.Loop, idleAnimationString, 0.7f);
    }

    public override IEnumerator Walk()
	{
        yield return StartCoroutine(MoveTo(_curTargetPos, _walkAnimationString, 0.38f, 0.8f, 0.25f, speed));
	}

    public override void GameOver()
    {
        try
        {
            // Stops every coroutine, including StandUp and MoveTo, and hands over to
            // GameOverProgress; any exception thrown here is swallowed.
            StopAllCoroutines();
            StartCoroutine(GameOverProgress());
        }
        catch(System.Exception)
        {
        }
    }

    protected IEnumerator GameOverProgress()
    {
        // Finishes what the stopped coroutines left undone. _canWalk stays set if a run was cut
        // off, so the boss runs out and turns around. A grounded boss stands up, and a getup cut
        // off partway still waits to 70% and explodes the rocks.
        if (_canWalk)
        {
            Vector3 runPos = GetRunPos();
           yield return StartCoroutine(RunToLum(runPos));

            ToggleDirection();

            SetAnimation(WrapMode.Loop, idleAnimationString, 0.1f);
        }

        if (!_isStanding && !_isTryingToStand)
        {
            StartCoroutine(StandUp());
        }
        else if(_isTryingToStand)
        {
            while (bossPrefab.animation[_getupAnimationString].normalizedTime < 0.7f)
            {
                yield return null;
            }

            yield return StartCoroutine(_maskedBossStageManager.GetFallingRockScript().ExplodeAllRocks());
        }
    }

    protected override void SetShaker(bool isContinuous = false)
    {
        // Continuous shakes use power 3 and single ones 0.7; both decrease over time from that
        // power.
        float shakerPower;
        if (isContinuous)
        {
            shakerPower = 3f;
        }
        else
        {
            shakerPower = 0.7f;
        }

        Accessor.ShakerScript.isShakeActive = true;
        Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(0.7f, 0.7f, 0), 0.03f, 0.0f, 0.07f, 1);
        Accessor.ShakerScript.StartControlAmount(shakerPower, ShakerScript.Change.Decrease);
    }

    public override void SetBossStageDifficulty()
    {
        // Interpolates both timings from max toward min, reaching the min at
        // bossStageToMaxDifficulty and clamping after that. For example, max 3, min 1,
        // bossStageToMaxDifficulty 4 and bossStageCount 3 give a step of 0.5 and 3 - 0.5 * 2 = 2.
        int curBossStageCount = Accessor.BossStageMainManagerScript.bossStageCount - 1;
        int bossStageToMaxDifficulty = Accessor.BossStageMainManagerScript.bossStageToMaxDifficulty;

        float divider = (maxExtraTimeAfterHit - minExtraTimeAfterHit) / bossStageToMaxDifficulty;
        _extraTimeAfterHit = maxExtraTimeAfterHit - (divider * curBossStageCount);
        if (_extraTimeAfterHit < minExtraTimeAfterHit)
            _extraTimeAfterHit = minExtraTimeAfterHit;

        divider = (maxDelayBeforeStandUp - minDelayBeforeStandUp) / bossStageToMaxDifficulty;
        _delayBeforeStandUp = maxDelayBeforeStandUp - (divider * curBossStageCount);
        if (_delayBeforeStandUp < minDelayBeforeStandUp)
            _delayBeforeStandUp = minDelayBeforeStandUp;
    }

    public Vector3 GetJumpingRockParticlePos()
    {
        // Puts the rock's ground particle under the shared spawn transform at y -4, so it must be
        // read after that transform is moved.
        Vector3 pos = _enterableParentTransform.position;
        pos.y = -4;

        return pos;
    }
}

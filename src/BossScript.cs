/*
 * Base class for a boss. Awake caches the first child as the animated prefab, plus the particle
 * anchor, hit object, sprites, animators and origin. Activate resets the fight health, picks a
 * facing opposite the character, flips the sprites, spawns the boss at a screen edge, sets the
 * phase-one target and enables the object. StartBossStage then applies the difficulty and runs the
 * subclass's PhaseOne through BossProcess. Subclasses supply walking, hit handling and enterable
 * throwing, while the base handles direction, target waiting, hit and death particles, crossfades
 * and shutdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class BossScript : MonoBehaviour
{
    public string BossName;

    public float hitDuration;

    public int health;

    public MapEnum bossType;

    public float speed;

    public int minEnterableCount;
    public int maxEnterableCount;

    public DirectionEnum direction;

    public Transform mon_hit_place;

    public GameObject bossPrefab;

    public GameObject BossHitObject;

    public Vector3 bossHitObjectPos;

    public Vector3 minEnterableForce;

    public Vector3 maxEnterableForce;

    public EnemyNameEnum enemyName;

    public float minDelayBetweenAttacks;

    public float maxDelayBetweenAttacks;

    public float minDelayAfterHit;

    public float maxDelayAfterHit;

    protected float _enterableThrowDelay;

    protected Vector3 _enterableInitRotation;

    protected Transform _enterableParentTransform;

    protected Vector3 _enterableThrowForce;

    protected bool _canWalk;

    protected Vector3 _initPos;

    protected Vector3 _spawnPos;

    protected Vector3 _curTargetPos;

    protected Vector3 _phaseOneTargetPos;

    protected List<tk2dSprite> _spriteList;

    protected List<tk2dSpriteAnimator> _spriteAnimatorList;

    protected string _walkAnimationString;

    protected string _throwAnimationString;

    public string idleAnimationString;

    public string attackAnimationString;

    public string postAttackAnimationString;

    public string rockIdleAttackAnimationString;

    protected bool _isLastEgg;

    protected Transform _leftHand;

    protected Transform _rightHand;

    protected ParticleSystem _leftHandParticle;

    protected ParticleSystem _rightHandParticle;

    /// <summary>
    /// Health remaining in the current fight. Activate and Revive reset it from health, and
    /// CheckIfCanContinue resumes the stage only while it is above zero.
    /// </summary>
    protected int _tempHealth;

    protected MeshRenderer _bodyMeshRenderer;

    protected abstract void InitEnterableSpriteIDList();

    protected abstract int GetEnterableSpriteID();

    protected abstract IEnumerator PhaseOne();

    protected abstract Vector3 GetEnterableForce();

    public abstract IEnumerator Walk();

    public abstract IEnumerator HitByCharacterProgress();

    protected abstract void SetShaker(bool isContinuous = false);

    public abstract void SetBossStageDifficulty();

    protected GameObject _dieParticlePosParent;

    protected Transform _bossParticleObject;

    protected int _eggCount;

    protected float _delayAfterHit;

    protected float _delayBetweenAttacks;

    public virtual void Awake()
    {
        _spriteList = new List<tk2dSprite>();
        // The first child is taken as the boss prefab whose animation component SetAnimation
        // drives.
        bossPrefab = transform.GetChild(0).gameObject;

        _bossParticleObject = bossPrefab.transform.FindChild("BossParticleObject");

        BossHitObject = transform.FindChild("BossHitObject").gameObject;
        // Saved once so that SetDirection mirrors x from the original value. Toggling direction
        // therefore never compounds the flip.
        bossHitObjectPos = BossHitObject.transform.localPosition;

        InitSpriteList();
        _spriteAnimatorList = GetComponentsInChildren<tk2dSpriteAnimator>().ToList();
        
        _initPos = transform.position;
    }

    /// <summary>
    /// Collects every tk2dSprite found on this object and its active descendants.
    /// </summary>
    protected void InitSpriteList()
    {
        Transform[] array = GetComponentsInChildren<Transform>();
        for (int i = 0; i < array.Length; i++)
        {
            tk2dSprite temp = array[i].GetComponent<tk2dSprite>();
            if (temp != null)
            {
                _spriteList.Add(array[i].GetComponent<tk2dSprite>());
            }
        }
    }

    /// <summary>
    /// SetDirection must run before SetSprites and SetSpawnPos, because both read direction.
    /// </summary>
    public virtual void Activate()
    {
        _tempHealth = health;

        SetDirection();
        SetSprites();

        SetSpawnPos();

        SetPhaseOneTargetPos();
        SetActiveTargetPos(_phaseOneTargetPos);

        _canWalk = true;
        _isLastEgg = false;

        gameObject.SetActive(true);
    }

    public virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The boss's direction is set opposite to the character's facing. For example, a character
    /// facing Left gives direction Right, the mirrored animation names and a negated hit object x,
    /// and SetSpawnPos then places the boss near the left bound.
    /// </summary>
    protected virtual void SetDirection()
    {
        DirectionEnum dir = Accessor.CharacterGenericScript.CurDirection;

        if (dir == DirectionEnum.Left)
        {
            direction = DirectionEnum.Right;
            _walkAnimationString = "boss_walk_mirror";
            idleAnimationString = "boss_idle_mirror";
            postAttackAnimationString = "boss_postattack_mirror";

            BossHitObject.transform.localPosition = new Vector3(-bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
        }
        else
        {
            direction = DirectionEnum.Left;
            _walkAnimationString = "boss_walk";
            idleAnimationString = "boss_idle";
            postAttackAnimationString = "boss_postattack";

            BossHitObject.transform.localPosition = new Vector3(bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
        }

        bossPrefab.animation.enabled = true;
    }

    /// <summary>
    /// Applies an explicit direction and also flips the sprites. Unlike the parameterless overload,
    /// it does not re-enable the prefab's animation.
    /// </summary>
    protected virtual void SetDirection(DirectionEnum dir)
    {
        if (dir == DirectionEnum.Right)
        {
            direction = DirectionEnum.Right;
            _walkAnimationString = "boss_walk_mirror";
            idleAnimationString = "boss_idle_mirror";
            postAttackAnimationString = "boss_postattack_mirror";

            BossHitObject.transform.localPosition = new Vector3(-bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
        }
        else
        {
            direction = DirectionEnum.Left;
            _walkAnimationString = "boss_walk";
            idleAnimationString = "boss_idle";
            postAttackAnimationString = "boss_postattack";

            BossHitObject.transform.localPosition = new Vector3(bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
        }

        SetSprites();
    }

    protected virtual void ToggleDirection()
    {
        if (direction == DirectionEnum.Right)
        {
            SetDirection(DirectionEnum.Left);
        }
        else
        {
            SetDirection(DirectionEnum.Right);
        }
    }

    /// <summary>
    /// Direction Left uses scale x -1 and Right uses x 1 for every cached sprite.
    /// </summary>
    protected virtual void SetSprites()
    {
        if (direction == DirectionEnum.Left)
        {
            foreach (tk2dSprite sprite in _spriteList)
            {
                sprite.scale = new Vector3(-1f, 1f, 1f);
            }
        }
        else
        {
            foreach (tk2dSprite sprite in _spriteList)
            {
                sprite.scale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Places x 4 units inside the camera bound opposite the direction and derives y from z. For
    /// example, with the right-front point at z 0, y 0 and with diffZ 10, diffY 2, a spawn z of 5
    /// gives a ratio of 0.5, so y is -1.
    /// </summary>
    protected virtual void SetSpawnPos()
    {
        _spawnPos = _initPos;

        float diffZ = Mathf.Abs(Accessor.SpawnPointLeftBack.transform.position.z - Accessor.SpawnPointLeftFront.transform.position.z);
        float diffY = Mathf.Abs(Accessor.SpawnPointLeftBack.transform.position.y - Accessor.SpawnPointLeftFront.transform.position.y);

        if (direction == DirectionEnum.Left)
        {
            _spawnPos.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x - 4f;
        }
        else
        {
            _spawnPos.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x + 4f;
        }

        _spawnPos.y = (_spawnPos.z - Accessor.SpawnPointRightFront.transform.position.z) / diffZ;
        _spawnPos.y = Accessor.SpawnPointRightFront.transform.position.y - (_spawnPos.y * diffY);

        transform.position = _spawnPos;
    }

    /// <summary>
    /// Only x is set: the camera target's x minus standDistanceFromTarget for Left, plus it for
    /// Right. y and z keep whatever values they held.
    /// </summary>
    protected virtual void SetPhaseOneTargetPos()
    {
        if (direction == DirectionEnum.Left)
        {
            _phaseOneTargetPos.x = Accessor.SmoothFollowScript.curActiveTarget.position.x - standDistanceFromTarget;
        }
        else
        {
            _phaseOneTargetPos.x = Accessor.SmoothFollowScript.curActiveTarget.position.x + standDistanceFromTarget;
        }
    }

    protected virtual void SetActiveTargetPos(Vector3 targetPos)
    {
        _curTargetPos = targetPos;
    }

    public float standDistanceFromTarget;

    public virtual void StartBossStage()
    {
        SetBossStageDifficulty();

        StartCoroutine(BossProcess());
    }

    protected virtual IEnumerator BossProcess()
    {
        yield return StartCoroutine(PhaseOne());
    }

    /// <summary>
    /// Growls every 3 to 6 seconds until coroutines are stopped, as GameOver and FinishGameScene
    /// do.
    /// </summary>
    public virtual IEnumerator Growl()
    {
        while (true)
        {
            Accessor.SoundManagerScript.PlayBossGrowl(bossType);

            float randomDelay = Utilities.NextFloat(3f, 6f);
            yield return new WaitForSeconds(randomDelay);
        }
    }

    /// <summary>
    /// Yields each frame while the boss is more than 0.7 from the target x and still on the side
    /// the condition checks. For example, with direction Left, a target x of 5 and a boss x of 3,
    /// it waits until x exceeds 4.3. It then disables walking.
    /// </summary>
    public IEnumerator WaitForReachTarget()
    {
        while (Mathf.Abs(transform.position.x - _curTargetPos.x) > 0.7f && ((direction == DirectionEnum.Left && transform.position.x < _curTargetPos.x) || (direction == DirectionEnum.Right && transform.position.x > _curTargetPos.x)))
        {
            yield return null;
        }

        _canWalk = false;
    }

    public virtual void SetMouthSprite(bool normal)
    {

    }

    /// <summary>
    /// Restarting by name means a new hit cancels an unfinished hit sequence. The string form is
    /// what lets StopCoroutine find it.
    /// </summary>
    public void HitByCharacter()
    {
        StopCoroutine("HitByCharacterProgress");
        StartCoroutine("HitByCharacterProgress");
    }

    public void CheckIfCanContinue()
    {
        if (_tempHealth > 0)
        {
            Accessor.BossStageMainManagerScript.curBossStageManager.ContinueBossStage();
        }
    }

    public bool revived;

    /// <summary>
    /// The stage manager is told of the death before the idle pose, the sprite reset, the death
    /// particle and the deactivation.
    /// </summary>
    protected virtual IEnumerator Die()
    {
        Accessor.ParticleManagerScript.Deactivate_Boss_Hit();
        Accessor.BossStageMainManagerScript.curBossStageManager.BossDied();
        SetAnimation(WrapMode.ClampForever, idleAnimationString, 0.7f);
        StopSpriteAnimation();
        ExplodeDieParticle();
        Deactivate();

        yield return null;
    }

    void ExplodeDieParticle()
    {
        Accessor.ParticleManagerScript.Activate_Boss_Die(_bossParticleObject.position);
    }

    /// <summary>
    /// Shows the hit particle at the boss's particle anchor for hitDuration seconds.
    /// </summary>
    protected IEnumerator ExplodeHitParticle()
    {
        Accessor.ParticleManagerScript.Activate_Boss_GettingHit(_bossParticleObject.position);
        yield return new WaitForSeconds(hitDuration);
        Accessor.ParticleManagerScript.Deactivate_Boss_GettingHit();
    }

    /// <summary>
    /// Resets to frame 0 and stops every animator except the one named "mon_cboss_cheeks".
    /// </summary>
    protected void StopSpriteAnimation()
    {
        foreach (tk2dSpriteAnimator animator in _spriteAnimatorList)
        {
            if (animator.name != "mon_cboss_cheeks")
            {
                animator.SetFrame(0);
                animator.Stop();
            }
        }
    }

    protected void DeactivateGettingHit()
    {
        Accessor.ParticleManagerScript.Deactivate_Boss_GettingHit();
        StopSpriteAnimation();
    }

    /// <summary>
    /// Switches to a looping idle before stopping all coroutines, including any Growl loop.
    /// </summary>
    public virtual void GameOver()
    {
        StopSpriteAnimation();
        SetAnimation(WrapMode.Loop, idleAnimationString, 0.7f);
        StopAllCoroutines();
    }

    public virtual IEnumerator Revive()
    {
        _tempHealth = health;
        yield return null;
    }

    public void SetAnimation(WrapMode wrapMode, string animationName, float crossfadeTime = 0.7f)
    {
        bossPrefab.animation.wrapMode = wrapMode;
        bossPrefab.animation.CrossFade(animationName, crossfadeTime);
    }

    public MeshRenderer GetBodyRenderer() { return _bodyMeshRenderer; }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Places the boss 0.2 beyond the UI game-over shine carrier's z.
    /// </summary>
    public void MoveInFrontOfUIFadeLayer()
    {
        Vector3 pos = transform.position;
        pos.z = Accessor.UIGameOverShineCarrier.transform.position.z + 0.2f;
        transform.position = pos;
    }

    public DirectionEnum GetDirection()
    {
        return direction;
    }

    /// <summary>
    /// Stops animators and coroutines before deactivating, so nothing keeps running on the hidden
    /// boss.
    /// </summary>
    public virtual void FinishGameScene()
    {
        StopSpriteAnimation();
        StopAllCoroutines();
        Deactivate();
    }
}

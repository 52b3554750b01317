/*
 * Holds the behavior shared by concrete enemy types: sprite-part setup, facing and walk animation,
 * speed, target points and death effects. InitEnemyObject collects child sprites into
 * enemyPartsList and picks the body, sign, widest and highest renderers. PreactivateEnemy resets
 * flags and hides the enemy at the origin, and ActivateEnemy then places it, sets its speed, shows
 * it and starts the subclass MoveEnemy coroutine. Each FixedUpdateFrame call refreshes the target
 * point and the distance to the character, and turns the enemy once it has passed the target. The
 * kill methods spawn particles, score, bonuses and sparks according to flags set during
 * preactivation.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Enemy : MonoBehaviour, IEnterable, ISpeaker
{
    //PRIVATES
    private tk2dSprite gestureSpriteScript;

    //PUBLIC
    //---Inspector
    public EnemyFamilyEnum enemyFamily;
    public EnemyPrefabScript parentEnemyPrefab;
    /// <summary>
    /// Awake replaces this with an empty list, so Inspector entries are not kept; InitEnemyObject
    /// fills it, and index 0 serves as the reference part for facing and renderer bounds.
    /// </summary>
    public List<EnemyPart> enemyPartsList;
    public int unlockLevel;
    public EnemyNameEnum enemyName;
    //---

    public float moveSpeed;
    /// <summary>
    /// Speed that crosses the camera width in the chosen time; ResetSpeed returns to it.
    /// </summary>
    public float defaultSpeed;
    public Vector3 moveDirection;
    public Vector3 targetPoint;
    public Vector3 position;
    public DirectionEnum direction;
    /// <summary>
    /// Refreshed at activation and on each FixedUpdateFrame call.
    /// </summary>
    public float distanceToCharacter;
    public GameObject bodyObject;
    public GameObject signObject;
    public GestureTypeEnum enemySign;
    public MeshRenderer bodyMeshRenderer;
    public MeshRenderer hornMeshRenderer;
    public MeshRenderer widestMeshRenderer;
    public MeshRenderer highestMeshRenderer;
    public EnemyTypeEnum enemyType;
    public List<float> animationCoefList;
    public List<float> animationTimeList;
    /// <summary>
    /// Set once by InitDistanceFromCamera as how far the widest part reaches right of the pivot.
    /// </summary>
    public float distanceFromCamera;

    //PROTECTED
    protected float prevSpeed;
    /// <summary>
    /// Walk clip speed saved by StopAnimation.
    /// </summary>
    protected float prevAnimationSpeed;
    /// <summary>
    /// Transforms that have children, filled by InitEnemyObject and scaled or rotated together.
    /// </summary>
    public List<Transform> ChildCarrierList;

    //INTERNAL
    public ScoreTextStruct ScoreText;
    /// <summary>
    /// True when a left-moving body reaches the right spawn point or a right-moving body reaches
    /// the left one.
    /// </summary>
    public bool isBetweenSpawnPoints;
    /// <summary>
    /// Last state passed to SetInCamera, so enemy sounds play only on the change from unseen to
    /// seen.
    /// </summary>
    public bool prevIsInCamera = false;
    public float distanceToCameraCenter = 0;

    public float maxScale = 0;
    public float minScale = 0;
    private Vector3 initialScale = new Vector3(1.01f, 1, 1);
    
    //INTERNAL PROTECTED
    protected string walkAnimationString = string.Empty;

    //PRIVATE
    private Vector3 initCharacterPos;
    /// <summary>
    /// These flags come from PreactivateEnemy and force a life spark, a spark or a specific bonus
    /// on death. KilledByPlayer can also set isLifeSparkSpawnCertain from the combo count.
    /// </summary>
    private bool isLifeSparkSpawnCertain;
    private bool isSparkSpawnCertain;
    private bool isTutorialEnemy;
    private bool isBonusCertain;
    private BonusTypeEnum _certainBonusType;
    /// <summary>
    /// Resolved in Awake from this GameObject's components.
    /// </summary>
    private IEnterable _enterableInterface;
    private ISpeaker _speakerInterface;

    //WEB
    public List<int> deathQuoteIdList;
    public bool isFrozen;
    public bool isSeenByPlayer;
    public bool canRecoil;
    /// <summary>
    /// Subclasses implement movement; ActivateEnemy starts MoveEnemy as a coroutine.
    /// </summary>
    public abstract IEnumerator MoveEnemy();
    public abstract void Recoil(float minPosition, float maxPosition, DirectionEnum forceDirection);
    public abstract void SlowDown(float percentage);

    //INTERFACE
    public virtual void DeactivateEnemy() { }

    //INTERFACE IMPLEMENTATIONS
    MeshRenderer IEnterable.GetBodyRenderer() { return bodyMeshRenderer; }
    /// <summary>
    /// Explicit interface entry that forwards to CharEntered.
    /// </summary>
    void IEnterable.CharacterEntered() { CharEntered(); }
    MeshRenderer ISpeaker.GetBodyRenderer() { return bodyMeshRenderer; }
    ISpeaker ISpeaker.GetInterface() { return _speakerInterface; }

    //PROPERTIES
    public List<Material> OriginalMaterial { get; set; }

    //METHODS
    public void Awake()
    {
        transform.localScale = initialScale;
        
        // The lists are recreated here, so InitEnemyObject must run after Awake to fill them.
        ChildCarrierList = new List<Transform>();

        enemyPartsList = new List<EnemyPart>();

        _enterableInterface = gameObject.GetInterface<IEnterable>();

        _speakerInterface = gameObject.GetInterface<ISpeaker>();

        deathQuoteIdList = new List<int>();

        animationCoefList = new List<float>();
        animationTimeList = new List<float>();
    }

    // Use this for initialization
    void Start()
    {
        // Needs a child named ScorePoint under the parent; its text mesh and transform are kept
        // for showing score.
        ScoreText = new ScoreTextStruct(transform.parent.FindChild("ScorePoint").GetComponent<tk2dTextMesh>(), transform.parent.FindChild("ScorePoint"));
    }

    /// <summary>
    /// The target point is refreshed before the reach check that compares against it.
    /// </summary>
    public void FixedUpdateFrame()
    {
        UpdateTargetPoint();
        UpdateDistanceToCharacter();
        CheckTargetPointReached();
    }

    public void UpdateDistanceToCameraCenter()
    {
        // Horizontal gap between the body bounds center and the camera carrier: a body center of 3
        // and a camera at 5 give 2.
        distanceToCameraCenter = Mathf.Abs(bodyMeshRenderer.bounds.center.x - Accessor.CameraCarrier.transform.position.x);
        if (direction == DirectionEnum.Left && bodyMeshRenderer.bounds.max.x >= Accessor.SpawnPointsRight.transform.position.x)
        {
            isBetweenSpawnPoints = true;
        }
        else if (direction == DirectionEnum.Right && bodyMeshRenderer.bounds.min.x <= Accessor.SpawnPointsLeft.transform.position.x)
        {
            isBetweenSpawnPoints = true;
        }
        else
        {
            isBetweenSpawnPoints = false;
        }
    }

    public void InitEnemyObject()
    {
        // GetComponentsInChildren includes this object's own Transform.
        Transform[] transformList = GetComponentsInChildren<Transform>();

        foreach (Transform temp in transformList)
        {
            var partSprite = temp.GetComponent<tk2dSprite>();
            // Any transform with children becomes a carrier, whether or not it has a sprite.
            if (temp.GetChildCount() > 0)
            {
                ChildCarrierList.Add(temp);
            }
            if (partSprite != null)
            {
                // Parts are classed by name substring, and "body" takes precedence over "sign".
                // Only "sign" parts are flagged isSign, and if several names contain "body", the
                // last one found sets bodyMeshRenderer.
                if (temp.name.Contains("body"))
                {
                    enemyPartsList.Add(new EnemyPart(partSprite, temp.gameObject, temp.gameObject.renderer.sharedMaterial, false));
                    bodyObject = temp.gameObject;
                    bodyMeshRenderer = bodyObject.GetComponent<MeshRenderer>();
                }
                else if (temp.name.Contains("sign"))
                {
                    enemyPartsList.Add(new EnemyPart(partSprite, temp.gameObject, temp.gameObject.renderer.sharedMaterial, true));
                    hornMeshRenderer = temp.gameObject.GetComponent<MeshRenderer>();
                }
                else
                {
                    enemyPartsList.Add(new EnemyPart(partSprite, temp.gameObject, temp.gameObject.renderer.sharedMaterial, false));
                }
            }
        }
        // Runs after collection because both helpers read the parts and renderers found above.
        InitWideHighMeshRenderer();
        InitDistanceFromCamera();
    }

    private void InitWideHighMeshRenderer()
    {
        // Starts from the first part and keeps whichever renderer's bounds reach farthest right
        // and farthest up, with ties keeping the earlier part. This needs at least one sprite
        // part.
        MeshRenderer currentMeshRend = enemyPartsList[0].partObject.GetComponent<MeshRenderer>();
        highestMeshRenderer = widestMeshRenderer = currentMeshRend;
        for (int i = 1; i < enemyPartsList.Count; i++)
        {
            currentMeshRend = enemyPartsList[i].partObject.GetComponent<MeshRenderer>();
            if (currentMeshRend.bounds.max.x > widestMeshRenderer.bounds.max.x)
            {
                widestMeshRenderer = currentMeshRend;
            }
            if (currentMeshRend.bounds.max.y > highestMeshRenderer.bounds.max.y)
            {
                highestMeshRenderer = currentMeshRend;
            }
        }
    }

    private void InitDistanceFromCamera()
    {
         // A widest right edge at 7 with the pivot at 5 gives 2.
         distanceFromCamera = widestMeshRenderer.bounds.max.x - gameObject.transform.position.x;
    }

    private void UpdateTargetPoint()
    {
        if (direction == DirectionEnum.Left)
        {
            // Places the pivot so the body's left edge sits on the back-left spawn point. A spawn
            // x of -10, extents of 1 and a center offset of 0.5 give -10 + 1 - 0.5 = -9.5.
            targetPoint.x = Accessor.SpawnPointLeftBack.transform.position.x + bodyMeshRenderer.bounds.extents.x - (bodyMeshRenderer.bounds.center.x - gameObject.transform.position.x);
        }
        else
        {
            // Mirror case: the body's right edge sits on the back-right spawn point.
            targetPoint.x = Accessor.SpawnPointRightBack.transform.position.x - bodyMeshRenderer.bounds.extents.x - (bodyMeshRenderer.bounds.center.x - gameObject.transform.position.x);
        }
    }

    //calculates the horizontal distance between character and enemy
    private void UpdateDistanceToCharacter()
    {
        // The tutorial uses it as the trigger distance.
        distanceToCharacter = Mathf.Abs(Accessor.Character.transform.position.x - transform.position.x);
    }

    //sets the playing animation by name
    private void SetEnemyAnimation(string animationName, WrapMode wrapmode, AnimationEnum curAnimation)
    {
      
        animation.wrapMode = wrapmode;
        animation.Play(animationName);
    }

    //sets the enemy move speed to be able to reach the target in specified time
    private void SetEnemySpeed()
    {
        // Non-recoiling enemies take 20 s; recoiling ones take a random time within the wave's
        // min/max range.
        float timeToReachTarget = 20;
        if (canRecoil)
        {
            timeToReachTarget = Random.Range(Accessor.WaveScript.minTimeForEnemyReachTarget, Accessor.WaveScript.maxTimeForEnemyReachTarget);
        }
        SetSpeed(timeToReachTarget);
    }

    //sets the move speed to be able to reach the target in specified time
    public void SetSpeed(float timeToReachTarget)
    {
        // Camera width divided by travel time: a width of 20 over 20 s gives 1 unit per second.
        defaultSpeed = Accessor.CalculateCameraFrustumScript.cameraWidth / timeToReachTarget;
        SetMoveSpeed(defaultSpeed);
    }

    //set the move speed directly
    public void SetMoveSpeed(float speed)
    {
        // Only the speed just before the latest change is kept. Stopping from 1 stores 1, and a
        // second stop then stores 0.
        prevSpeed = moveSpeed;
        moveSpeed = speed;
    }

    //stops playing animation
    public void StopAnimation()
    {
        // Speed 0 freezes the walk clip on its current frame, and PlayAnimation sets it back to 1.
        prevAnimationSpeed= animation[walkAnimationString].speed;
        animation[walkAnimationString].speed = 0;
    }

    //keeps playing animation
    public void PlayAnimation()
    {
        animation[walkAnimationString].speed = 1;
    }

    //stop enemy move speed
    public void StopEnemy()
    {
        SetMoveSpeed(0);
    }

    //keep enemy move speed based on its current plans
    public void ResumeEnemy()
    {
        SetMoveSpeed(prevSpeed);
    }

    //calculates the distance between enemy and target point
    private float GetDistanceToTarget()
    {
        // Uses the position field rather than transform.position.
        return Mathf.Abs(position.x - targetPoint.x);
    }

    //returns the enemy position
    public Vector3 GetPosition()
    {
        return this.position;
    }

    //Public interface to get the enemy up and going at spawnPosition
    public void ActivateEnemy(Vector3 spawnPos, Vector3 targetPos)
    {
        //set enemy position to spawn position
        this.transform.position = spawnPos;
        // The position field mirrors the transform here, and GetPosition returns that field.
        this.position = spawnPos;

        this.targetPoint = targetPos;

        //setting short time to reach target for enemy
        SetEnemySpeed();

        // Stores the activation position; MoveEnemyBack restores its z after
        // MoveInFrontOfUIFadeLayer.
        initCharacterPos = transform.position;

        UpdateDistanceToCharacter();

        // Restores materials and shows the parts before starting the subclass movement coroutine.
        ResetOriginalMaterial();
        SetRenderers(true);
        StartCoroutine(MoveEnemy());
    }

    //prepares the enemy before it gets activated
    public IEnumerator PreactivateEnemy(DirectionEnum enemyDirection, bool lifeSpark, bool spark, bool isTutorialEnemy, bool canRecoil, bool isBonusCertain, BonusTypeEnum certainBonusType)
    {
        // Stores the death-time flags read by the kill methods and clears visibility state left
        // from earlier use.
        this.canRecoil = canRecoil;
        this.isBonusCertain = isBonusCertain;
        this._certainBonusType = certainBonusType;
        isSeenByPlayer = false;
        isFrozen = false;

        isLifeSparkSpawnCertain = lifeSpark;
        isSparkSpawnCertain = spark;
        this.isTutorialEnemy = isTutorialEnemy;
        isBetweenSpawnPoints = false;
        prevIsInCamera = false;

        //reset enemy position
        this.transform.position = Vector3.zero;
        this.position = Vector3.zero;

        //setting short time to reach target for enemy
        SetEnemySpeed();

        //Set enemy direction to right or left
        SetDirection(enemyDirection);

        // Taken while the enemy sits at the origin, so this holds zero until ActivateEnemy
        // overwrites it.
        initCharacterPos = transform.position;

        // Re-shows the sign part, which SetMaterial deactivates, and needs a part flagged isSign.
        // The object becomes active, but its renderers stay hidden until ActivateEnemy.
        ActivateSignObject();
        gameObject.SetActive(true);
        SetRenderers(false);

        // Callers that yield on this coroutine resume after the next fixed update.
        yield return new WaitForFixedUpdate();

    }

    //shows or hides all enemy parts
    protected void SetRenderers(bool isActive)
    {
        foreach (EnemyPart part in enemyPartsList)
        {
            part.partObject.renderer.enabled = isActive;
        }
    }

    //check if enemy has reached the target point
    protected void CheckTargetPointReached()
    {
        // Turns only after passing the target by the widest part's full width. With a target of 8
        // and a width of 2, Left turns at x 10 or more and Right at x 6 or less.
        if (direction == DirectionEnum.Left && transform.position.x >= targetPoint.x + widestMeshRenderer.bounds.size.x)
        {
            RevertEnemy();
        }
        else if (direction == DirectionEnum.Right && transform.position.x <= targetPoint.x - widestMeshRenderer.bounds.size.x)
        {
            RevertEnemy();
        }
    }

    //Update direction, target, animation settings for enemy after reaching target
    public void RevertEnemy()
    {
        // revert enemies direction
        if (direction == DirectionEnum.Left)
        {
            SetDirection(DirectionEnum.Right);
        }
        else
        {
            SetDirection(DirectionEnum.Left);
        }
        //set the target for enemy to generate
        targetPoint = Accessor.EnemyManagerScript.GenerateTargetPoint(transform.position, direction);
    }

    //sets the enemy new direction, speed, and animation playing
    public void SetDirection(DirectionEnum enemyDirection)
    {
        if (enemyDirection == DirectionEnum.Left)
        {
            direction = DirectionEnum.Left;
            // Left uses the "walk" clip with every part flipped to scale x -1.
            walkAnimationString = "walk";
            foreach (EnemyPart enemyPart in enemyPartsList)
            {
                enemyPart.spriteScript.scale = new Vector3(-1, 1, 1);
            }
        }
        else
        {
            direction = DirectionEnum.Right;
            walkAnimationString = "walk_mirror";
            foreach (EnemyPart enemyPart in enemyPartsList)
            {
                // Facing right, parts use scale x 1, except the sign of an enemy whose XML entry
                // is not symmetric, which stays flipped.
                if (enemyPart.isSign && !EnemyXMLParser.ReadIsSymmetricFromXML(enemyName))
                {
                    enemyPart.spriteScript.scale = new Vector3(-1, 1, 1);
                }
                else
                {
                    enemyPart.spriteScript.scale = new Vector3(1, 1, 1);
                }
            }
        }

        // Enables the animation and resets the walk speed to 1 before the new clip plays, undoing
        // any StopAnimation.
        animation.enabled = true;
        PlayAnimation();
        SetEnemyAnimation(walkAnimationString, WrapMode.Loop, AnimationEnum.Walk);
    }

    public void SetInCamera(bool isInCamera)
    {
        //VISABLE
        if (!prevIsInCamera && isInCamera)
        {
            // Sounds play only when the enemy changes from unseen to seen, not on every frame it
            // stays visible.
            Accessor.SoundManagerScript.PlayEnemySounds(enemyName);
        }
        prevIsInCamera = isInCamera;
    }

    public void HitByPlayer()
    {
        Accessor.EnemyCollector.RemoveFromEnemyList(this);
    }

    public void ExplodeParticle()
    {
        Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(transform.position);
    }

    public void ExplodeMidParticle()
    {
        Accessor.ParticleManagerScript.Activate_Mon_FX_Explode_Mid(transform.position);
    }

    public void ImplodeParticle()
    {
        Accessor.SoundManagerScript.PlayImplodeSounds();
        Accessor.ParticleManagerScript.Activate_Lum_FX_Particles_Implode(transform.position);
    }

    public IEnumerator KilledByPlayer(KillType killType)
    {
        // If decided spawn a live from this kill
        if (Accessor.ComboManagerScript.comboCount == Accessor.ComboManagerScript.comboForCertainLifeSpark + 1)
        {
            // A kill at one past comboForCertainLifeSpark forces a life spark, and time kills also
            // force one exactly at the threshold. With a threshold of 5, combo 6 always qualifies
            // and combo 5 qualifies only for KillType.ByTime.
            isLifeSparkSpawnCertain = true;
        }

        // Captured before the yields, so every effect appears where the enemy died.
        Vector3 explodePos = transform.position;

        if (killType == KillType.ByTime)
        {
            // Time kills show the mid explosion in addition to the normal one below.
            ExplodeMidParticle();
            if (Accessor.ComboManagerScript.comboCount == Accessor.ComboManagerScript.comboForCertainLifeSpark)
            {
                isLifeSparkSpawnCertain = true;
            }
        }

        ExplodeParticle();

        //update score multiplier
        IncreaseAndShowScore();

        // A certain bonus replaces the random bubble check.
        if (!isBonusCertain)
        {
            Accessor.BonusManagerScript.CheckBubbleSpawn(explodePos);
        }
        else
        {
            Accessor.BonusManagerScript.SpawnNewBonus( _certainBonusType,
                explodePos,
                false,
                Vector3.zero,
                Vector3.zero);
        }

        Accessor.SoundManagerScript.PlaySplodeSounds();

        // The spark and life-spark spawns are spread across separate end-of-frame yields.
        yield return new WaitForEndOfFrame();

        Accessor.SpawnSparkScript.SpawnSpark(
            explodePos,
            Vector3.zero,
            Vector3.zero,
            isSparkSpawnCertain, 
            -1
         );

        yield return new WaitForEndOfFrame();

        Accessor.LifeSparkManagerScript.CheckSpawn(explodePos, isLifeSparkSpawnCertain, isTutorialEnemy);
        
        yield return null;

        // Ends every coroutine on this enemy, including MoveEnemy.
        StopAllCoroutines();
    }


    public IEnumerator KilledByOther()
    {
        Vector3 explodePos = transform.position;


        // Compared with KilledByPlayer, this scores and sparks but makes no combo check, bonus
        // spawn or sound.
        IncreaseAndShowScore();

        ExplodeParticle();

        Accessor.SpawnSparkScript.SpawnSpark(
            explodePos, 
            Vector3.zero, 
            Vector3.zero, 
            isSparkSpawnCertain, 
            -1
         );


        yield return new WaitForEndOfFrame();

        Accessor.LifeSparkManagerScript.CheckSpawn(explodePos, isLifeSparkSpawnCertain, isTutorialEnemy);

        yield return new WaitForEndOfFrame();
    }

    public void KilledWithAura()
    {
        // Aura kills spawn only a spark that is not forced, with no score or particles.
        Accessor.SpawnSparkScript.SpawnSpark(
            transform.position,
            Vector3.zero,
            Vector3.zero,
            false,
            -1
        );
    }

    private void IncreaseAndShowScore()
    {
        // PlayerScript.SetScore returns the points awarded, which the score manager then shows for
        // this enemy.
        var scorePoint = Accessor.PlayerScript.SetScore();
        Accessor.ScoreManagerScript.SetScore(this, scorePoint);
    }

    public void CharEntered()
    {
        // Only enemies flagged as seen lower the collector's seen count.
        if (this.isSeenByPlayer)
        {
            Accessor.EnemyCollector.enemyCountPlayerSeen--;
        }
    }

    public void SetMaterial(Material mat)
    {
        foreach (EnemyPart part in enemyPartsList)
        {
            // Sign parts are hidden rather than recolored; ActivateSignObject shows them again on
            // the next preactivation.
            if (part.isSign)
            {
                part.partObject.SetActive(false);
            }
            else
            {
                part.partObject.renderer.sharedMaterial = mat;
            }
        }
    }

    public void ResetOriginalMaterial()
    {
        foreach (EnemyPart part in enemyPartsList)
        {
            part.partObject.renderer.sharedMaterial = part.originalMaterial;
        }
    }

    public DirectionEnum GetNextDirection()
    {
        // Reads facing from the first part's sprite scale: x of 1 means Right, and any other value
        // means Left.
        return enemyPartsList[0].spriteScript.scale.x == 1 ? DirectionEnum.Right : DirectionEnum.Left;   
    }

    public void ScaleChildCarriers(float scaleValue)
    {
        foreach (Transform temp in ChildCarrierList)
        {
            // Each carrier's z scale is kept.
            temp.localScale = new Vector3(scaleValue, scaleValue, temp.localScale.z);
        }
    }

    public void RotateChildCarriers(float rotateValue)
    {
        foreach (Transform temp in ChildCarrierList)
        {
            // Only the z rotation is replaced; the x and y Euler angles are kept.
            temp.rotation = Quaternion.Euler(new Vector3(temp.rotation.eulerAngles.x, temp.rotation.eulerAngles.y, rotateValue));
        }
    }

    public Vector3 RelocateExplodeParticles()
    {
        var extentsY = bodyMeshRenderer.bounds.extents.y;
        var center = transform.position;
        
        // Returns the pivot raised by half the body height; the two-argument constructor makes z
        // 0.
        return new Vector3(center.x, center.y + extentsY);
    }

    public void ResetSpeed()
    {
        SetMoveSpeed(defaultSpeed);
    }

    public void MoveInFrontOfUIFadeLayer()
    {
        Vector3 newPos = transform.position;
        // Keeps x and y and puts z 0.2 past the UIGameOverShineCarrier's z; MoveEnemyBack undoes
        // this.
        newPos.z = Accessor.UIGameOverShineCarrier.transform.position.z + 0.2f;
        transform.position = newPos;
    }

    public void MoveEnemyBack()
    {
        Vector3 newPos = transform.position;
        newPos.z = initCharacterPos.z;
        transform.position = newPos;
    }

    private void ActivateSignObject()
    {
        enemyPartsList.First(val => val.isSign).partObject.SetActive(true);
    }

    public IEnterable GetInterface()
    {
        return _enterableInterface;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    public DirectionEnum GetDirection()
    {
        return direction;
    }

    public List<int> GetDeathQuoteIdList()
    {
        return deathQuoteIdList;
    }
}

using UnityEngine;

/// <summary>
///     The class that handles the visibal bubbles that player has to collect
///     for using bonuses, inherites CollectableBase
/// </summary>
public class BonusBubbleScript : CollectableBase
{
    public Vector3 minDistanceFromCenter;
    public Vector3 maxDistanceFromCenter;
    public float bonusBubbleZInterval;
    tk2dSprite BonusSprites;
    tk2dSpriteCollectionData spriteData;
    GameObject bubbleSpriteObject;
    public Bonus bonus;
    bool isTutorialBonus;

    protected override void Awake()
    {
        // spriteData is taken before base.Awake so it is set before the base setup runs.
        spriteData = Accessor.AtlasLoadManager.DenemeData;
        base.Awake();
        var z = Accessor.Character.transform.position.z;
        // Offset is added to the character's z, so bubbles sit at a fixed depth relative to the
        // character.
        bonusBubbleZInterval += z;
        bubbleSpriteObject = transform.GetChild(0).gameObject;
        BonusSprites = bubbleSpriteObject.GetComponent<tk2dSprite>();

        collectableType = CollectableTypeEnum.Bonus;
        transformRenderer = renderer;
    }

    /// <summary>
    /// Activates the bonus bubble according to given variables 
    /// </summary>
    /// <param name="parentPos">Position of the generating object(coin bonus or spark  generator, etc.)</param>
    /// <param name="spriteId">The sprite of the given bonus, number is acquired from spriteData</param>
    /// <param name="bonus">The bonus that will be activated if player collects this bubble</param>
    /// <param name="prevPos">In which position previously player stopped</param>
    /// <param name="prevForce">The velocity of the previous bubble used for tutorial</param>

    public void Activate(Vector3 parentPos, int spriteId, Bonus bonus, bool isTutorialBonus, Vector3 prevPos, Vector3 prevForce)
    {
        // Pooled bubbles are reused, so collected state from the previous use is cleared here.
        collected = false;
        hitCollectableCollider = false;

        this.bonus = bonus;
        this.isTutorialBonus = isTutorialBonus;

        velocity = Vector3.zero;

        transform.position = GetSpawnPos(parentPos);
        var _explodeForce = GetExplodeForce();
        if (isTutorialBonus)
        {
            // A zero prevForce means no earlier tutorial throw, so the random force is kept.
            if (prevForce != Vector3.zero)
            {
                _explodeForce = prevForce;
            }

            prevTutorialPos = prevPos;

            // The force is stored so a missed tutorial bubble can be respawned with the same
            // throw.
            SaveExplodeForce(_explodeForce);

            MoveCollectableInFrontOfUIFadeLayer();
        }
        SetBonusSprite(spriteId);

        // Velocities are cleared after waking so a reused bubble carries no motion from its last
        // use.
        WakeUpRigidBody();
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        SetDamping();

        gameObject.SetActive(true);

        // Force is applied after activation; the physics body must be active to take it.
        rigidbody.AddForce(_explodeForce);

        StartCoroutine(WaitForLeaveBounds());
    }

    void SetBonusSprite(int spriteId)
    {
        BonusSprites.spriteId = spriteId;
    }

    public int GetBonusSpriteID(BonusTypeEnum bonusType)
    {
        // Sprite names follow the pattern "power_" plus the lowercase bonus name.
        return spriteData.GetSpriteIdByName("power_" + TypeIdentifier.GetBonusName(bonusType).ToLower());
    }

    Vector3 GetSpawnPos(Vector3 parentPos)
    {
        Vector3 _pos = parentPos;
        _pos.x += Random.Range(minDistanceFromCenter.x, maxDistanceFromCenter.x);
        // Fixed upward lift added before the random offset.
        _pos.y += 0.4f;
        _pos.y += Random.Range(minDistanceFromCenter.y, maxDistanceFromCenter.y);
        _pos.z = bonusBubbleZInterval;

        return _pos;
    }

    public override void Missed()
    {
        Accessor.ParticleManagerScript.Activate_BigStar_Explode(transform.position);
        Accessor.BonusManagerScript.DeactivateBonusBubble(bonus, ScoreActionEnum.MissedBonus);

        base.Missed();

        // A missed tutorial bubble is replaced with an energize bubble at the same position and
        // force, and the tutorial restarts.
        if (isTutorialBonus)
        {
            Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.energize,
                Accessor.CharacterGenericScript.transform.position, true, prevTutorialPos, prevExplodeForce);

            Accessor.TutorialManagerScript.RestartBonusTutorial(true, prevTutorialPos);
        }
    }

    public void Deactivate()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    protected override void RemoveCollectable()
    {
        Accessor.BonusManagerScript.DeactivateBonusBubble(bonus, ScoreActionEnum.CollectedBonus);
        base.RemoveCollectable();
    }
}

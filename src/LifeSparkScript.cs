/*
 * Life spark collectable: on activation it is placed near a given position at a fixed z and thrown
 * with a physics force. When it is missed or collected, it hands itself back to
 * LifeSparkManagerScript. Tutorial sparks remember their position and force so that a missed one
 * is thrown again the same way.
 */
using UnityEngine;

public class LifeSparkScript : CollectableBase 
{
    public float sparkZInterval;

    public Vector3 minDistanceFromCenter;
    public Vector3 maxDistanceFromCenter;

    private GameObject StarGameObject = null;

    private bool isTutorialSpark;

    protected override void Awake()
    {
        base.Awake();

        float characterZ = Accessor.Character.transform.position.z;
        // Turns the inspector offset into an absolute z once; every activation then places the
        // spark at this z.
        sparkZInterval += characterZ;

        StarGameObject = transform.GetChild(0).gameObject;
        // The child star's renderer is the one the base class uses.
        transformRenderer = StarGameObject.renderer;

        collectableType = CollectableTypeEnum.LifeSpark;

    }

    public void Activate(Vector3 parentPos, bool isTutorialSpark, Vector3 prevPos, Vector3 prevForce)
    {
        // Resets the base-class state left over from the last use.
        collected = false;
        hitCollectableCollider = false;
        firstOutOfScreen = false;
        velocity = Vector3.zero;

        transform.position = GetSpawnPos(parentPos);
        Vector3 randomForce = GetExplodeForce();

        if(isTutorialSpark)
        {
            // A tutorial respawn reuses the previous force, so it follows the same throw.
            if (prevForce != Vector3.zero)
            {
                randomForce = prevForce;
            }

            prevTutorialPos = prevPos;
            SaveExplodeForce(randomForce);
            MoveCollectableInFrontOfUIFadeLayer();
        }
     
        WakeUpRigidBody();
        // Velocities are cleared before the object is activated so no motion carries over from the
        // last use.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        SetDamping();

        gameObject.SetActive(true);
        
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.AddForce(randomForce);

        StartCoroutine(WaitForLeaveBounds());

        this.isTutorialSpark = isTutorialSpark;


    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private Vector3 GetSpawnPos(Vector3 parentPos)
    {
        Vector3 spawnPos = parentPos;

        spawnPos.x += Random.Range(minDistanceFromCenter.x, maxDistanceFromCenter.x);
        spawnPos.y += 0.4f;
        // Example: a parent y of 1 with a y range of 0–0.3 gives a y between 1.4 and 1.7; x is
        // offset the same way but without the fixed 0.4.
        spawnPos.y += Random.Range(minDistanceFromCenter.y, maxDistanceFromCenter.y);

        spawnPos.z = sparkZInterval;

        return spawnPos;




    }

    public override void Missed()
    {
        Accessor.CharacterScript.ResetFeverPoints();
        Accessor.ParticleManagerScript.Activate_BigStar_Explode(transform.position);
        
        // Returns this spark to the pool first; the tutorial respawn below takes the first
        // inactive spark, which is this one only if no others were waiting.
        Accessor.LifeSparkManagerScript.DeactivateLifeSpark(this, ScoreActionEnum.MissedLifeSpark);

        base.Missed();

        if (isTutorialSpark == true)
        {
            Accessor.LifeSparkManagerScript.SpawnLifeSpark(Accessor.Character.transform.position, prevTutorialPos, prevExplodeForce);
            Accessor.TutorialManagerScript.RestartCollectStarTutorial(true, prevTutorialPos);
        }

    }

    protected override void RemoveCollectable()
    {
        Accessor.LifeSparkManagerScript.DeactivateLifeSpark(this, ScoreActionEnum.CollectedLifeSpark);
        base.RemoveCollectable();
    }

    void DisableRigidbody()
    {
        rigidbody.isKinematic = true;
    }

    void EnableRigidbody()
    {
        rigidbody.isKinematic = false;
    }

}

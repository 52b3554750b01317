/*
 * A pooled spark collectable that is launched from a point with a random offset and a physics
 * force, then waits until it reaches a collectable collider. ActivateSpark resets the state shared
 * with CollectableBase, places the spark on a fixed z plane and pushes it. Collection goes through
 * RemoveCollectable and misses go through Missed, and both hand the spark back to
 * SpawnSparkScript. Tutorial sparks remember their start point and force, so a missed one can be
 * respawned along the same path.
 */
using UnityEngine;
using System.Collections;

public class SparkScript : CollectableBase
{
	public Vector3 minDistFromCenter, maxDistFromCenter;
    public float sparkZInterval;
    bool _isTutorialSpark;

    #region Main Functions
	protected override void Awake ()
    {
        base.Awake();

        // Turns sparkZInterval from an offset into an absolute z plane, based on the character's
        // position at load time; both ActivateSpark overloads place sparks on it.
        sparkZInterval += Accessor.Character.transform.position.z;

        transformRenderer = transform.GetChild(0).gameObject.renderer;
        collectableType = CollectableTypeEnum.Spark;
	}

    public void ActivateSpark(Vector3 parentPos, bool isTutorialSpark, Vector3 prevPos, Vector3 prevForce)
    {
        collected = false;
        hitCollectableCollider = false;
        firstOutOfScreen = false;

        _isTutorialSpark = isTutorialSpark;

        velocity = Vector3.zero;

        Vector3 destPos = parentPos;

        // Example: a parentPos.x of 2 with min and max x of -1 and 1 gives an x between 1 and 3; y
        // gets a 0.4 lift plus its own random offset.
        destPos.x += Random.Range(minDistFromCenter.x, maxDistFromCenter.x);
        destPos.y += 0.4f;        
        destPos.y += Random.Range(minDistFromCenter.y, maxDistFromCenter.y);
        destPos.z = sparkZInterval;
        transform.position = destPos;

        SetScale();
        SetDamping();

        Vector3 explodeForce = GetExplodeForce();

        if (isTutorialSpark)
        {
            // A respawned tutorial spark reuses the force it was first launched with, so it
            // repeats the same arc.
            if (prevForce != Vector3.zero)
            {
                explodeForce = prevForce;
            }
            prevTutorialPos = prevPos;
            SaveExplodeForce(explodeForce);
            MoveCollectableInFrontOfUIFadeLayer();
        }

        WakeUpRigidBody();

        gameObject.SetActive(true);
        rigidbody.useGravity = true;
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = false;
        rigidbody.AddForce(explodeForce);

        StartCoroutine(WaitForLeaveBounds());
    }

    /// <summary>
    /// Places the spark without changing gravity or applying an explode force, unlike the
    /// tutorial-aware overload.
    /// </summary>
    public void ActivateSpark(Vector3 spawnPos)
    {
        spawnPos.z = sparkZInterval;

        velocity = Vector3.zero;
        collected = false;
        hitCollectableCollider = false;
        firstOutOfScreen = false;

        SetScale();
        SetDamping();

        gameObject.SetActive(true);
        transform.position = spawnPos;

        WakeUpRigidBody();
        rigidbody.velocity = Vector3.zero;

        StartCoroutine(WaitForLeaveBounds());
    }

    protected override IEnumerator WaitForLeaveBounds()
    {
        // Polls once per frame; the loop ends only when hitCollectableCollider becomes true, and
        // then the spark is treated as missed.
        while (!hitCollectableCollider)
        {
            yield return null;
        }
        Missed();
    }

    protected override void RemoveCollectable()
    {
        if (_isTutorialSpark)
        {
            Accessor.TutorialManagerScript.IncreaseTutorialSparkCollected();
        }
        Accessor.SpawnSparkScript.Deactivate(this, ScoreActionEnum.CollectedSpark);
        base.RemoveCollectable();
    }

    public override void Missed()
    {
        if (collectableColliderLayerIndex == (int)LayerEnum.ArenaGround)
        {
            Accessor.CollectableCollector.SendMessageToObjectiveManager(null, ObjectiveCategoryEnum.Hit_X_Stars_On_The_Ground);
        }
        Accessor.ParticleManagerScript.Activate_SmallStar_Explode(transform.position);
		
		
        Accessor.SpawnSparkScript.Deactivate(this, ScoreActionEnum.MissedSpark);
        base.Missed();

        
        // PLACING SPARK INPOINT
        if (_isTutorialSpark && !Accessor.TutorialManagerScript.isCollectTutorialPassed)
        {
            // Respawns the tutorial spark at its saved start with its saved force and restarts the
            // collect tutorial, for as long as that tutorial is not passed.
            Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position, prevTutorialPos, prevExplodeForce, true, 1);
            Accessor.TutorialManagerScript.RestartCollectStarTutorial(true, prevTutorialPos);
        }
    }

    public void Deactivate()
    {
        // Parks the spark under SparkManager at its local origin with physics off, ready for the
        // next ActivateSpark.
        transform.parent = Accessor.SparkManager.transform;
        transform.localPosition = Vector3.zero;
        DisableRigidBody();
        gameObject.SetActive(false);
    }
    #endregion
}

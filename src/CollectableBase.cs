/*
 * Base behaviour for a collectable that a swipe, a magnet or an auto-collect chain pulls into the
 * character, or into the enemy the character is inside, before it is consumed. Collected picks the
 * path: ActiveSwiping follows the finger's swipe centre and hands over to CloseCollect, while
 * WaitForReachMagnet chases the magnet centre. Both move a kinematic rigidbody with
 * Vector3.SmoothDamp and share the velocity and currentDampTime fields. ExplodeAndResetCollectable
 * turns physics back on and flings the item loose. RemoveCollectable and Missed clear the flags
 * and the finger binding, and WaitForLeaveBounds steers items that leave the screen back toward
 * the character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class CollectableBase : MonoBehaviour, ICollectable
{
    #region Fields

    protected SphereCollider sphereCollider;
    protected ICollectable collectable;
    /// <summary>
    /// Set once a swipe or magnet pull takes the item; together with autoCollecting it gates a new
    /// Collected call, and an explode clears it.
    /// </summary>
    protected bool collected = false;
    protected bool autoCollecting = false;
    protected Renderer transformRenderer;
    protected CollectableTypeEnum collectableType;
    /// <summary>
    /// Working SmoothDamp time, seeded from DefaultDampTime in Collected and trimmed each frame by
    /// CloseCollect and WaitForReachMagnet so the pull speeds up.
    /// </summary>
    private float currentDampTime;
    public Vector3 MinForce, MaxForce;
    public Vector3 prevExplodeForce, prevTutorialPos;
    /// <summary>
    /// Raised by OnTriggerEnter; WaitForLeaveBounds turns it into a Missed call, and
    /// RemoveCollectable clears it.
    /// </summary>
    protected bool hitCollectableCollider = false;
    protected int collectableColliderLayerIndex;
    /// <summary>
    /// True while an off-screen item is being steered back, so velocity and gravity are cut only on
    /// the first frame of each excursion.
    /// </summary>
    protected bool firstOutOfScreen = false;
    /// <summary>
    /// Baselines read in Awake; SetDamping and SetScale multiply these, so repeated calls don't
    /// compound.
    /// </summary>
    protected float initDamping;
    protected float initScale;
    public float DefaultDampTime { get; private set; }
    /// <summary>
    /// SmoothDamp's running velocity, shared by every pull coroutine; ExplodeAndResetCollectable
    /// hands it to the rigidbody as its starting velocity.
    /// </summary>
    protected Vector3 velocity = Vector3.zero;
    public float maxVel = 40;
    public bool HeadCollectable { get; set; }
    /// <summary>
    /// Finger id that owns this item, -1 when unowned; passed to the swipe scripts for their
    /// per-finger state.
    /// </summary>
    private int belongingFinger = -1;

    #endregion

    #region Public Methods

    virtual protected void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        collectable = gameObject.GetInterface<ICollectable>();
        initDamping = rigidbody.drag;
        // Only the x scale is kept as the baseline; SetScale applies it to both x and y.
        initScale = transform.localScale.x;
    }

    private void Update()
    {
    }

    public virtual ICollectable GetInterface()
    {
        return collectable;
    }

    public virtual bool IsVisibleFrom(Plane[] planes)
    {
        // Relies on transformRenderer, which Awake does not assign; it must be set before the
        // visibility, bounds and pull checks run.
        return transformRenderer.IsVisibleFrom(planes);
    }

    public virtual SphereCollider GetCollider()
    {
        return sphereCollider;
    }

    virtual protected void OnTriggerEnter(Collider collider)
    {
        // Contact with an object on layer 10 or 16 only raises a flag; WaitForLeaveBounds handles
        // the miss on its next frame.
        if (collider.gameObject.layer == 10
            || collider.gameObject.layer == 16)
        {
            hitCollectableCollider = true;
            collectableColliderLayerIndex = collider.gameObject.layer;
        }
    }

    public virtual void Collected(float dampTime, int fingerId, bool isSwipe = true)
    {
        // These coroutines are started by name, so stopping by the same name cancels any earlier
        // pull before a new one begins.
        StopCoroutine("CloseCollect");
        StopCoroutine("WaitForReachMagnet");
        StopCoroutine("ActiveSwiping");
        DefaultDampTime = dampTime;
        currentDampTime = DefaultDampTime;
        SetBelongingFinger(fingerId);
        // The pull restarts unless the item is both collected and already auto-collecting, so a
        // running auto-collect chain is not overridden.
        if (!collected
            || !autoCollecting)

        {
            // The pull writes rigidbody.position directly, so the body is made kinematic to keep
            // physics from fighting it.
            if (!rigidbody.isKinematic)
            {
                DisableRigidBody();
            }
            collected = true;

            if (isSwipe)
            {
                StartCoroutine("ActiveSwiping");
            }
            else
            {
                try
                {
                    StartCoroutine("WaitForReachMagnet");
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Immediate variant: no pull, the item is consumed at once.
    /// </summary>
    public virtual void Collected()
    {
        if (!rigidbody.isKinematic)
        {
            DisableRigidBody();
        }
        RemoveCollectable();
    }

    IEnumerator ActiveSwiping()
    {
        velocity = Vector3.zero;
        Vector2 lastSwipeCenter = Accessor.CollectableSwipeScripts.GetSwipeCenterForGivenFinger(belongingFinger);
        // The swipe centre is clamped so the item is never pulled below the ground line.
        if (lastSwipeCenter.y < Accessor.GroundYBound.transform.position.y)
            lastSwipeCenter.y = Accessor.GroundYBound.transform.position.y;
        // Follows the finger while it is down and the item is at least 1.5 body widths from the
        // character; a body 2 units wide gives a 3-unit threshold. When either condition fails,
        // control passes to CloseCollect.
        while (Accessor.CollectableSwipeScripts.GetIsActiveForFinger(belongingFinger)
               && Utilities.CompareGivenDistanceBetweenBounds(Accessor.CharacterGenericScript.lumBodyRenderer.bounds,
                                                              transformRenderer.bounds,
                                                              Accessor.CharacterGenericScript.lumBodyRenderer.bounds.size.x*1.5f,
                                                              Compare.GreaterEq))

        {
            lastSwipeCenter = Accessor.CollectableSwipeScripts.GetSwipeCenterForGivenFinger(belongingFinger);
            if (lastSwipeCenter.y < Accessor.GroundYBound.transform.position.y)
                lastSwipeCenter.y = Accessor.GroundYBound.transform.position.y;
            rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                    new Vector3(lastSwipeCenter.x,
                                                                lastSwipeCenter.y,
                                                                transform.position.z),
                                                    ref velocity, currentDampTime);
            yield return null;
        }

        StartCoroutine("CloseCollect");
    }

    private IEnumerator CloseCollect()
    {
        // If the finger has already lifted, the item is flung loose; the loop below still runs and
        // pulls it in only if it comes within range.
        if (!Accessor.CollectableSwipeScripts.GetIsActiveForFinger(belongingFinger))
        {
            ExplodeAndResetCollectable();
        }
        bool isClose = false;
        while (true)
        {
            // isClose latches: once the item is within 1.5 body widths, it keeps homing even if it
            // drifts back out.
            if (isClose
                || Utilities.CompareGivenDistanceBetweenBounds(Accessor.CharacterGenericScript.lumBodyRenderer.bounds,
                                                               transformRenderer.bounds,
                                                               Accessor.CharacterGenericScript.lumBodyRenderer.bounds.size.x*1.5f,
                                                               Compare.LowerEq))
            {
                isClose = true;
                if (!rigidbody.isKinematic)
                {
                    DisableRigidBody();
                }

                // Trims 0.01 per frame only while the damp time is at least 0.01, so it never goes
                // negative. From 0.05 it shrinks toward zero in about five frames and stays there.
                if (currentDampTime >= 0.01f)
                {
                    currentDampTime -= 0.01f;
                }

                // Inside an enemy, the target becomes that enemy's body centre; z is kept so only
                // x and y move.
                if (!Accessor.CharacterScript.IsInEnemy)
                    rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                            new Vector3(Accessor.CharacterGenericScript.lumBodyRenderer.bounds.center.x,
                                                                        Accessor.CharacterGenericScript.lumBodyRenderer.bounds.center.y,
                                                                        transform.position.z), ref velocity, currentDampTime);
                else
                    rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                            new Vector3(Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.center.x,
                                                                        Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.center.y,
                                                                        transform.position.z), ref velocity, currentDampTime);
            }
            Bounds tempBounds;
            if (!Accessor.CharacterScript.IsInEnemy)
                tempBounds = Accessor.CharacterGenericScript.lumBodyRenderer.bounds;
            else tempBounds = Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds;
            // Reaching the target bounds consumes the item, and a head item reports to the swipe
            // scripts first. The loop has no exit of its own and runs until the coroutine is
            // stopped.
            if (Utilities.SparkIntersects(tempBounds, transformRenderer.bounds))
            {
                if (HeadCollectable)
                {
                    Accessor.CollectableSwipeScripts.HeadCollected(belongingFinger);
                }
                RemoveCollectable();
            }
            yield return null;
        }
    }

    private void ExplodeAndResetCollectable()
    {
        // Random push in [-4, 4] on x and y; z stays zero.
        Vector3 explodeVelocity
            = GetExplodeForce(new Vector2(-4, 4), new Vector2(-4, 4));
        WakeUpRigidBody();
        // The SmoothDamp velocity becomes the body's starting velocity, so the item keeps its
        // motion when released before the push is added.
        rigidbody.velocity = velocity;
        velocity = new Vector3(0, 0, 0);
        rigidbody.AddForce(explodeVelocity);

        collected = false;
        ResetLayer();
        // A coroutine cannot be started on an inactive object, so the group timer runs only while
        // the object is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine(StayAsGroupForATreshold());
        }
    }

    private IEnumerator StayAsGroupForATreshold()
    {
        // After the collector's threshold, the finger's group is released and this item drops its
        // head role and its finger.
        yield return new WaitForSeconds(Accessor.CollectableCollector.StarStayInGroupTreshold);

        Accessor.CollectableSwipeScripts.StoppedAsGroup(belongingFinger);
        HeadCollectable = false;
        ResetBelongingFinger();
    }

    public void StartAutoCollect(ICollectable former)
    {
        autoCollecting = true;
        // Stops every running pull and WaitForLeaveBounds so that only the auto-collect path moves
        // the item.
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AutoCollect(former));
        }
    }

    public IEnumerator AutoCollect(ICollectable former)
    {
        // The target bounds are read once; Bounds is a struct, so the loop tests against this
        // snapshot, not the live renderer.
        Bounds targetBounds;
        if (Accessor.CharacterScript.IsInEnemy)
        {
            targetBounds = Accessor.CharacterScript._curParentEnemy.widestMeshRenderer.bounds;
        }
        else
        {
            targetBounds = Accessor.CharacterGenericScript.lumBodyRenderer.bounds;
        }
        while (!Utilities.SparkIntersects(targetBounds, transformRenderer.bounds))
        {
            Vector3 target =
                new Vector3(targetBounds.center.x, targetBounds.center.y, rigidbody.position.z);
            // Each item follows the one before it while that object is active, forming a chain.
            // Once the leader is inactive, the link is dropped for good and the item heads for the
            // target centre.
            if (former != null)
            {
                GameObject formerGObj = former.GetGameObject();
                if (formerGObj.activeInHierarchy)
                {
                    target = new Vector3(formerGObj.rigidbody.position.x,
                                         formerGObj.rigidbody.position.y,
                                         rigidbody.position.z);
                }
                else
                {
                    former = null;
                }
            }
            // A quarter of the damp time makes this pull faster; 0.4 becomes 0.1.
            rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                   target,
                                                   ref velocity, currentDampTime/4);
            yield return null;
        }

        RemoveCollectable();
    }

    private void CheckForEnemyCollisionAndRemove() 
    {
        foreach (Enemy en in Accessor.EnemyCollector.enemiesOnScreen)
        {
            if (Utilities.BoundContains(en.bodyMeshRenderer.bounds, transform.position))
            {
            }

        }
    }

    private IEnumerator WaitForReachMagnet()
    {
        Vector2 position2D = new Vector2(transform.position.x, transform.position.y);
        Vector2 lastMagnetCenter = new Vector2(Accessor.CollectableMagnetScript.magnetCenter2D.x,
                                               Accessor.CollectableMagnetScript.magnetCenter2D.y);
        // The first phase follows the live magnet centre while the magnet is active, eased by 0.5
        // added to the damp time, and remembers the last centre seen.
        while (Accessor.CollectableMagnetScript.isActive
               && Vector2.Distance(position2D, Accessor.CollectableMagnetScript.magnetCenter2D) > 0.2f)
        {
            lastMagnetCenter = new Vector2(Accessor.CollectableMagnetScript.magnetCenter2D.x, Accessor.CollectableMagnetScript.magnetCenter2D.y);
            rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                    new Vector3(lastMagnetCenter.x, lastMagnetCenter.y, rigidbody.position.z),
                                                    ref velocity, currentDampTime + 0.5f);
            position2D = new Vector2(rigidbody.position.x, rigidbody.position.y);
            // The damp time shrinks by 0.001 per frame with no lower bound here.
            currentDampTime -= 0.001f;
            yield return null;
        }

        // The second phase, reached when the magnet turns off or the item comes within 0.2 units,
        // finishes at the last remembered centre with the unpadded damp time.
        while (Vector2.Distance(position2D, lastMagnetCenter) > 0.2f)
        {
            rigidbody.position = Vector3.SmoothDamp(rigidbody.position,
                                                    new Vector3(lastMagnetCenter.x, lastMagnetCenter.y, rigidbody.position.z),
                                                    ref velocity, currentDampTime);
            position2D = new Vector2(rigidbody.position.x, rigidbody.position.y);
            currentDampTime -= 0.001f;
            yield return null;
        }

        RemoveCollectable();
    }

    virtual protected IEnumerator WaitForLeaveBounds()
    {
        while (true)
        {
            if (hitCollectableCollider)
            {
                Missed();
                yield break;
            }

            if (!IsVisibleFrom(Accessor.CollectableCollector.planes))
            {
                // Random catch-up gap in [6.5, 8.0) units of horizontal distance.
                float gap = (float) (Utilities.R.NextDouble()*1.5) + 6.5f;
                while (Mathf.Abs(Accessor.CharacterScript.transform.position.x - rigidbody.position.x) > gap)
                {
                    StopCoroutine("AutoCollect");
                    // Only on the first off-screen frame of an uncollected item: motion and
                    // gravity are cut so steering starts from rest.
                    if (!firstOutOfScreen && !collected)
                    {
                        firstOutOfScreen = true;
                        rigidbody.velocity = Vector3.zero;
                        rigidbody.useGravity = false;
                    }
                    Vector3 distDiff = (Accessor.CharacterScript.transform.position - rigidbody.position);
                    distDiff.y = 0;
                    distDiff.z = 0;
                    // Seek steering on x only: desired speed is 1.8 times the gap, capped at
                    // maxVel, and the force is the needed change, capped at 0.5. A gap of 10 gives
                    // 18, so at speed 5 the change of 13 becomes a 0.5 push.
                    Vector3 targetVel = Vector3.ClampMagnitude(1.8f * distDiff, maxVel);
                    Vector3 currentVel = rigidbody.velocity;
                    currentVel.y = 0;
                    currentVel.z = 0;
                    Vector3 velToSeek = targetVel - currentVel;
                    Vector3 seekForce = Vector3.ClampMagnitude(1.0f * velToSeek, 0.5f);
                    // The push stops once x speed reaches maxVel; the test is on signed x speed,
                    // not magnitude.
                    if (rigidbody.velocity.x < maxVel)
                    {
                        rigidbody.AddForce(seekForce);
                    }

                    yield return null;
                }
            }

            // Reached each frame the item is visible or back within the gap, so gravity is
            // restored every time.
            firstOutOfScreen = false;
            rigidbody.useGravity = true;
            yield return null;
        }
    }

    protected void SetScale()
    {
        // Random factor between the collector's min and max percentages, applied to the Awake
        // baseline: 1.0 times 0.8 gives 0.8, with z left as is.
        float changePercentage = Utilities.NextFloat(Accessor.CollectableCollector.MinScaleChangePercentage, Accessor.CollectableCollector.MaxScaleChangePercentage);
        float modScale = initScale*changePercentage;
        transform.localScale = new Vector3(modScale, modScale, transform.localScale.z);
    }

    protected void SetDamping()
    {
        float changePercentage = Utilities.NextFloat(Accessor.CollectableCollector.MinDampingChangePercentage, Accessor.CollectableCollector.MaxDampingChangePercentage);
        // Drag becomes the Awake baseline times a random factor from the collector's range.
        rigidbody.drag = initDamping*changePercentage;
    }

    virtual protected void RemoveCollectable()
    {
        hitCollectableCollider = false;
        HeadCollectable = false;
        autoCollecting = false;
        // The swipe scripts are told before belongingFinger is cleared, so they receive the owning
        // finger id.
        Accessor.CollectableSwipeScripts.Consumed(belongingFinger);
        belongingFinger = -1;
        ResetLayer();
        collectableColliderLayerIndex = -1;
    }

    public void DisableRigidBody()
    {
        rigidbody.isKinematic = true;
    }

    public void WakeUpRigidBody()
    {
        rigidbody.WakeUp();
        rigidbody.isKinematic = false;
    }

    public virtual void Missed()
    {
        HeadCollectable = false;
        autoCollecting = false;
        ResetLayer();
    }

    public void ResetLayer()
    {
        gameObject.layer = 12;
    }

    public void ResetAll()
    {
        ResetLayer();
        // Coroutines stop first, so no pull overwrites the position after the explode.
        StopAllCoroutines();
        ExplodeAndResetCollectable();
    }

    public virtual Vector3 GetPosition()
    {
        return transform.position;
    }

    public virtual CollectableTypeEnum GetCollectableType()
    {
        return collectableType;
    }

    public void SetHeadCollectable()
    {
        HeadCollectable = true;
    }

    public void SetBelongingFinger(int fingerId)
    {
        belongingFinger = fingerId;
    }

    public void ResetBelongingFinger()
    {
        belongingFinger = -1;
    }

    public Bounds GetBounds()
    {
        return transformRenderer.bounds;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Vector3 GetExplodeForce()
    {
        //GetRandomForce
        Vector3 force = new Vector3();
        // Only x and y are drawn from the MinForce/MaxForce ranges; z stays zero.
        force.x = Utilities.NextFloat(MinForce.x, MaxForce.x);
        force.y = Utilities.NextFloat(MinForce.y, MaxForce.y);
        return force;
    }

    public Vector3 GetExplodeForce(Vector2 xRange, Vector2 yRange)
    {
        Vector3 force = Vector3.zero;
        force.x = Utilities.NextFloat(xRange.x, xRange.y);
        force.y = Utilities.NextFloat(yRange.x, yRange.y);
        return force;
    }

    public float GetDistanceFromTop()
    {
        // Absolute vertical gap to the camera's top edge; CollectableComparer sorts on it.
        return Mathf.Abs(Accessor.CalculateCameraFrustumScript.cameraTopY - rigidbody.position.y);
    }

    public void SavePrevPos()
    {
        prevTutorialPos = transform.position;
    }

    public void SaveExplodeForce(Vector3 force)
    {
        prevExplodeForce = force;
    }

    public void MoveCollectableInFrontOfUIFadeLayer()
    {
        Vector3 temp = transform.position;
        // Sets z 2.5 units from the UI fader's z, leaving x and y unchanged.
        temp.z = Accessor.UIFader.transform.position.z + 2.5f;
        transform.position = temp;
    }

    public void GameOver()
    {
        StopCoroutine("CloseCollect");
        ExplodeAndResetCollectable();
    }
    #endregion
}

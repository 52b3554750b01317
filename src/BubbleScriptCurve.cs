/*
 * Draws a comic speech bubble with a tail made of pooled sprites, for either the enemy that killed
 * Lum or Lum herself. It picks a side for the bubble from the camera's edge and the speaker's
 * facing. It moves the shared EndGameTarget so the camera brings the bubble into view. It then
 * lays the tails along a quadratic Bezier curve from the speaker to the bubble's bottom edge. Each
 * frame SetTransformsForCurrent recomputes the curve and advances a tick counter that starts one
 * tail animation every AnimationStartFrame ticks and, after the last tail, scales in the bubble.
 * The activation path must reset _willMove before the side checks, because
 * CheckIfCharCloseToBounds reads it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Pairs a numeric id with the quote text it identifies.
/// </summary>
public struct DeathQuote
{
    public int id;
    public string deathQuote;

    public DeathQuote(int id, string deathQuote)
    {
        this.id = id;
        this.deathQuote = deathQuote;
    }
}

public class BubbleScriptCurve : MonoBehaviour
{
    //This class Manages Enemy and Lums Speech Bubloes
    //Either small speech bubble with two or three dots
    //or a larger bubble with text in it.
    //Bubble has color and size

    Vector3 _bubblePos;
    Vector2 _firstTailTargetPos;
    Vector2 _lastTailTargetPos;
    Vector2 _controlTailPoint;
    /// <summary>
    /// Number of tails in use, stored as a float so scale and curve fractions divide without
    /// integer truncation; InitBubbleTails keeps it between minBubble and the pool size.
    /// </summary>
    float _totalPointNumber;
    /// <summary>
    /// Size of the tail pool built in Awake; no more tails than this are ever shown.
    /// </summary>
    public int MaxBubbleTails = 9;
    /// <summary>
    /// Scale of the smallest tail; tails grow linearly from just above this to 1 toward the bubble.
    /// </summary>
    public float MinTailScale = 0.5f;

    public float XDistanceFromEnemyBound;
    public float YDistanceFromBubbleEnemy;

    public float XDistanceFromBubble;
    public float YDistanceFromBubble;

    /// <summary>
    /// Horizontal gap between camera and destination at which the tail animation may begin while
    /// the camera is still travelling.
    /// </summary>
    public float BubbleInitiateDistance = 1.5f;
    /// <summary>
    /// Speaker-to-bubble-edge distance below which, at a camera bound, the bubble is moved beside
    /// the speaker instead of keeping the camera target.
    /// </summary>
    public float MaintainedMinDistance;

    /// <summary>
    /// World distance per tail: a 3.2-unit span with 1 here gives (int)3.2 + 1 = 4 tails before
    /// clamping.
    /// </summary>
    public float OneTailDistance;
    public GameObject BubbleTail;

    tk2dSprite _bubbleTailSprite;

    /// <summary>
    /// The active and inactive lists partition the pool; a sprite moves between them only through
    /// Activate, Deactivate or DeactivateAll. Each entry is the child sprite, while position,
    /// rotation and scale are set on its parent.
    /// </summary>
    List<tk2dSprite> _deactivatedBubbleTailList;
    List<tk2dSprite> _activatedBubbleTailList;
    List<tk2dSprite> _allBubbleTailList;

    Vector3 _leftObjectPos;
    Vector3 _referenceObjectPos;
    Vector3 _referenceVect;
    Axis _closeAxis;
    Bounds _bubbleCharacterBound;

    //Time Variables
    float _time;
    /// <summary>
    /// Ticks between successive tail animations; with 5 and four tails, tails start at ticks 0, 5,
    /// 10 and 15, and tick 20 starts the bubble scale.
    /// </summary>
    public int AnimationStartFrame = 5;
    public bool TimeStarted;
    public GameObject ControlPoint;
    public GameObject MiddlePos;

    public ISpeaker speakerKilledLum;

    BubbleSpriteAndTextScript _spriteAndTextScript;
    public bool IsLumBubbleActivated;
    /// <summary>
    /// Set when a second Lum bubble replaces a showing one, so DeactivateAll restores
    /// _prevBubbleText instead of hiding everything.
    /// </summary>
    bool _isLumBubbleActivatedTwice;
    string _prevBubbleText;
    /// <summary>
    /// Chooses which edge of the bubble the last tail aims at; IsCloseToBubble sets it and
    /// InitFirstLastTarget may invert it.
    /// </summary>
    bool _closeToBubble;
    bool _willMove;
    /// <summary>
    /// Raised only when the speaker was found near the edge of a camera that sits at a bound; it
    /// gates CheckForMaintainedDistance.
    /// </summary>
    bool _checkForMaintainedDistance;
    DirectionEnum _curDirection;
    /// <summary>
    /// Which bound, if any, the camera is clamped at; None means the camera can move freely.
    /// </summary>
    DirectionEnum _camAtBounds;
    /// <summary>
    /// Horizontal speaker-to-target distance that, at a camera bound, separates aiming at the near
    /// or the far bubble edge.
    /// </summary>
    public float MaxDistanceForCloseBubble;

    /// <summary>
    /// Builds the whole tail pool up front, so showing a bubble never instantiates anything.
    /// </summary>
    void Awake()
    {
        _bubblePos = transform.position;
        _deactivatedBubbleTailList = new List<tk2dSprite>();
        _activatedBubbleTailList = new List<tk2dSprite>();
        _allBubbleTailList = new List<tk2dSprite>();

        _spriteAndTextScript = GetComponent<BubbleSpriteAndTextScript>();

        for (int i = 0; i < MaxBubbleTails; i++)
        {
            var newBubbleTail = Instantiate(BubbleTail, Vector3.zero, Quaternion.identity) as GameObject;
            newBubbleTail.transform.parent = transform;
            newBubbleTail.SetActive(false);
            // Both lists hold the same sprite, taken from the prefab's first child, so every
            // pooled tail must have that child.
            _allBubbleTailList.Add(newBubbleTail.transform.GetChild(0).GetComponent<tk2dSprite>());
            _deactivatedBubbleTailList.Add(newBubbleTail.transform.GetChild(0).GetComponent<tk2dSprite>());
        }
    }

    /// <summary>
    /// With no second bubble pending, this takes DeactivateAll's full-hide branch, so the bubble
    /// starts hidden.
    /// </summary>
    void Start()
    {
        DeactivateAll();
    }

    /// <summary>
    /// Death-screen entry point; it only forwards to ActivateEnemyBubble.
    /// </summary>
    public void ActivateBubble(GameOverReason reasonToDie)
    {
        ActivateEnemyBubble(reasonToDie);
    }

    /// <summary>
    /// Lum's bubble. The current text is saved before being replaced so that DeactivateAll can
    /// later show it again.
    /// </summary>
    public void ActivateBubble(BubbleSource source, int quoteId)
    {
        _prevBubbleText = _spriteAndTextScript.CurBubbleText;
        _spriteAndTextScript.SetBubbleColorSizeText(speakerKilledLum, Color.white, Color.black, source, null, quoteId);
        // On first activation the full placement runs: camera target, sides and tail count. If a
        // bubble is already up, only the tail pop-in is replayed with the new text.
        if (!IsLumBubbleActivated)
        {
            IsLumBubbleActivated = true;
            ActivateLumBubble(source);
        }
        else
        {
            _isLumBubbleActivatedTwice = true;
            // The coroutine is started by name so that this StopCoroutine by name can stop a
            // previous run.
            StopCoroutine("SetBubbleTails");
            StartCoroutine("SetBubbleTails");
        }
    }

    //Initial Route of the bubble

    IEnumerator SetBubbleTails()
    {
        //Restart the time counter for ScaleBubbleAndText method
        SetStartTime();
        // Tails stay active but are stopped and zero-scaled, so the staggered animation replays
        // from the first tail; the loop below ends when StartAnimationSequence clears TimeStarted.
        ResetBubbleTails();
        //If Time Started
        while (TimeStarted)
        {
            SetTransformsForCurrent();
            yield return null;
        }
    }

    /// <summary>
    /// Reads whether the camera is at a bound and, if the speaker is on the bound's side of the
    /// view, turns the speaker to face into the screen. It records that the maintained-distance
    /// check applies.
    /// </summary>
    void SetDirectionAndCamAtBounds(Bounds bounds)
    {
        _camAtBounds = Accessor.SmoothFollowScript.IsCamAtBounds;

        // Pause and Tutorial mean Lum is speaking; any other state uses speakerKilledLum, which
        // must then be set.
        bool isLum = Accessor.GameStateScript.CurGameState == GameStateEnum.Pause || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial;
        _curDirection = isLum ? Accessor.CharacterGenericScript.CurDirection : speakerKilledLum.GetDirection();
        // Camera corners must be fresh because CheckIfCharCloseToBounds compares against them.
        Accessor.CalculateCameraFrustumScript.CalculateCamBounds();
        _checkForMaintainedDistance = false;

        if (_camAtBounds == DirectionEnum.Left && CheckIfCharCloseToBounds(bounds, DirectionEnum.Left))
        {
            if (isLum)
            {
                if (_curDirection != DirectionEnum.Right)
                {
                    // When Lum rides inside an enemy, that host enemy is turned instead of Lum.
                    if (Accessor.CharacterScript.IsInEnemy)
                    {
                        Accessor.CharacterScript._curParentEnemy.SetDirection(DirectionEnum.Right);
                    }
                    else
                    {
                        Accessor.CharacterGenericScript.SetCharDirection(DirectionEnum.Right);
                    }
                }

            }
            else
            {
                if (_curDirection != DirectionEnum.Right)
                {
                    speakerKilledLum.SetDirection(DirectionEnum.Right);
                }

            }
            _checkForMaintainedDistance = true;
        }
        else if (_camAtBounds == DirectionEnum.Right && CheckIfCharCloseToBounds(bounds, DirectionEnum.Right))
        {
            if (isLum)
            {
                if (_curDirection != DirectionEnum.Left)
                {
                    if (Accessor.CharacterScript.IsInEnemy)
                    {
                        Accessor.CharacterScript._curParentEnemy.SetDirection(DirectionEnum.Left);
                    }
                    else
                    {
                        Accessor.CharacterGenericScript.SetCharDirection(DirectionEnum.Left);
                    }
                }
            }
            else
            {
                if (_curDirection != DirectionEnum.Left)
                {
                    speakerKilledLum.SetDirection(DirectionEnum.Left);
                }

            }
            _checkForMaintainedDistance = true;
        }
        // Direction is re-read because the SetDirection calls above may have changed it.
        _curDirection = isLum ? Accessor.CharacterGenericScript.CurDirection : speakerKilledLum.GetDirection();
    }

    /// <summary>
    /// Turns whichever character is speaking (Lum, her host enemy, or the enemy speaker) to
    /// changeDirection, then refreshes _curDirection.
    /// </summary>
    void SetDirectionForMovingBubble(DirectionEnum changeDirection)
    {
        bool isLum = Accessor.GameStateScript.CurGameState == GameStateEnum.Pause || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial;
        _curDirection = isLum ? Accessor.CharacterGenericScript.CurDirection : speakerKilledLum.GetDirection();
        if (isLum)
        {
            if (_curDirection != changeDirection)
            {
                if (Accessor.CharacterScript.IsInEnemy)
                {
                    Accessor.CharacterScript._curParentEnemy.SetDirection(changeDirection);
                }
                else
                {
                    Accessor.CharacterGenericScript.SetCharDirection(changeDirection);
                }

            }
        }
        else
        {
            if (_curDirection != changeDirection)
            {
                speakerKilledLum.SetDirection(changeDirection);
            }
        }

        _curDirection = isLum ? Accessor.CharacterGenericScript.CurDirection : speakerKilledLum.GetDirection(); ;
    }

    /// <summary>
    /// Returns true outright when _willMove is set. Otherwise it reports whether the bounds' centre
    /// is nearer the named view edge: with left edge 0, right edge 10 and centre 3, it is 3 &lt; 7,
    /// so Left is true. Directions other than Left and Right give false.
    /// </summary>
    bool CheckIfCharCloseToBounds(Bounds bounds, DirectionEnum boundDir)
    {
        if (_willMove)
            return true;
        if (boundDir == DirectionEnum.Left)
        {
            return Mathf.Abs(bounds.center.x - Accessor.CalculateCameraFrustumScript.CamTopLeft.x) < Mathf.Abs(bounds.center.x - Accessor.CalculateCameraFrustumScript.CamBotRight.x);
        }
        else if (boundDir == DirectionEnum.Right)
        {
            return Mathf.Abs(bounds.center.x - Accessor.CalculateCameraFrustumScript.CamTopLeft.x) > Mathf.Abs(bounds.center.x - Accessor.CalculateCameraFrustumScript.CamBotRight.x);
        }
        return false;
    }


    public void ActivateEnemyBubble(GameOverReason reasonToDie)
    {
        // speakerKilledLum is cleared, then set below to the enemy that killed Lum or, on time, the
        // first enemy in bounds; the egg and boss branches set no speaker.
        speakerKilledLum = null;

        //Find Which enemy Killed Lum
        if (reasonToDie == GameOverReason.Enemy)
        {
            // On an enemy death the killer comes from CharacterScript; on a time-out it is the
            // first enemy listed in bounds, if there is one.
            speakerKilledLum = Accessor.CharacterScript.EnemyKilledLum;
        }
        else if (reasonToDie == GameOverReason.Time)
        {
            if (Accessor.EnemyCollector.enemiesInBounds.Count > 0)
            {
                speakerKilledLum = Accessor.EnemyCollector.enemiesInBounds[0];
            }
        }
        else if (reasonToDie == GameOverReason.EggExplosion)
        {
        }
        else if (reasonToDie == GameOverReason.Boss)
        {
        }
        _spriteAndTextScript.SetBubbleColorSizeText(speakerKilledLum, Color.black, Color.white, BubbleSource.Death);

        // The camera first follows the speaker, so the bound and distance checks below see the
        // camera's target near the speaker.
        Accessor.SmoothFollowScript.ChangeTargetTransform(speakerKilledLum.GetTransform());

        // Reset first, because CheckIfCharCloseToBounds returns true whenever _willMove is already
        // set.
        _willMove = false;
        SetDirectionAndCamAtBounds(speakerKilledLum.GetBodyRenderer().bounds);

        CheckForMaintainedDistance(speakerKilledLum.GetTransform());


        // Also move the bubble when the top of the speaker's body, converted to the second
        // camera's space, reaches above the bubble's bottom.
        _willMove = _willMove || ((Utilities.MaintoSecondCamera(speakerKilledLum.GetBodyRenderer().bounds.max).y > _spriteAndTextScript.BubbleLastBounds.min.y));


        // Places EndGameTarget and retargets the camera to it, so the destination read next is
        // where the camera will settle.
        ChangeTargetTransformForEnemy();

        // The camera has not moved yet, so this is its starting point for
        // WaitForBubbleToReachDest.
        var curCamPos = Accessor.SceneManagerScript.MainCamera.transform.position;
        var endGameTargetpos = Accessor.EndGameTarget.transform.position;

        InitBubbleTails(speakerKilledLum.GetBodyRenderer().bounds, Accessor.EndGameTarget.transform.position, Color.black, speakerKilledLum.GetDirection());

        speakerKilledLum.MoveInFrontOfUIFadeLayer();

        StartCoroutine(WaitForBubbleToReachDest(curCamPos, endGameTargetpos));
        // Positions the tails at once, so they appear correctly on this frame.
        SetTransformsForCurrent();
    }

    /// <summary>
    /// Same sequence as the enemy bubble but for Lum, always white. Lum inside an enemy uses the
    /// host's body for placement and its highest mesh as the tail's start; otherwise Lum's body and
    /// head are used.
    /// </summary>
    public void ActivateLumBubble(BubbleSource source)
    {
        Vector3 curCamPos;
        Bounds lastBounds;
        Color bubbleColor = Color.white;


        _willMove = false;
        SetDirectionAndCamAtBounds(Accessor.CharacterGenericScript.lumBodyRenderer.bounds);
        CheckForMaintainedDistance(Accessor.CharacterScript.CurTransform);
        if (Accessor.CharacterScript.IsInEnemy)
        {
            // In the riding case the start point passed to the wait coroutine is Lum's body
            // centre, not the camera position.
            curCamPos = Accessor.CharacterGenericScript.lumBodyRenderer.bounds.center;
            _willMove = _willMove || ((Utilities.MaintoSecondCamera(Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.max).y > _spriteAndTextScript.BubbleLastBounds.min.y));
            ChangeTargetTransformForLum(Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds);
            lastBounds = Accessor.CharacterScript._curParentEnemy.highestMeshRenderer.bounds;
        }
        else
        {
            curCamPos = Accessor.SceneManagerScript.MainCamera.transform.position;
            ChangeTargetTransformForLum(Accessor.CharacterGenericScript.lumBodyRenderer.bounds);
            lastBounds = Accessor.CharacterGenericScript.LumHeadRenderer.bounds;
        }

        var endGameTargetpos = Accessor.EndGameTarget.transform.position;
        InitBubbleTails(lastBounds, Accessor.EndGameTarget.transform.position, bubbleColor, Accessor.CharacterGenericScript.CurDirection);
        StartCoroutine(WaitForBubbleToReachDest(curCamPos, endGameTargetpos));
    }

    /// <summary>
    /// Keeps the tail curve updated every frame while the camera travels. It starts the animation
    /// clock once the camera is at a bound or within BubbleInitiateDistance of the destination:
    /// from x 10 to 12 with 1.5 it waits, and at 10.6 it starts. The check uses the previous
    /// frame's position. It ends when the camera is within 0.1 of the destination and the animation
    /// has finished.
    /// </summary>
    IEnumerator WaitForBubbleToReachDest(Vector3 sourcePos, Vector3 destinationPos)
    {
        bool startBubbleAnim = false;
        do
        {

            //Wait until the first point of the bubble reaches bubbleInitiateDistance
            if (!startBubbleAnim && (_camAtBounds != DirectionEnum.None || Mathf.Abs(sourcePos.x - destinationPos.x) <= BubbleInitiateDistance))
            {
                SetStartTime();
                startBubbleAnim = true;
            }
            sourcePos = Accessor.SceneManagerScript.MainCamera.transform.position;
            SetTransformsForCurrent();
            yield return null;
        } while ((Mathf.Abs(sourcePos.x - destinationPos.x) > 0.1f) ||
            TimeStarted);
    }


    /// <summary>
    /// Finds the bubble's left and right edges around the camera's target x using the bubble's
    /// half-width. With target 5 and half-width 2 the edges are 3 and 7; a speaker at 6.5 with
    /// MaintainedMinDistance 1 is 0.5 from an edge, so _willMove becomes true. This overwrites
    /// _willMove instead of combining with it.
    /// </summary>
    void CheckForMaintainedDistance(Transform sourceTransform)
    {
        if (_checkForMaintainedDistance)
        {
            float checkMinPos = Accessor.SmoothFollowScript.TargetPos.x - _spriteAndTextScript.BubbleLastBounds.extents.x;
            float checkMaxPos = Accessor.SmoothFollowScript.TargetPos.x + _spriteAndTextScript.BubbleLastBounds.extents.x;
            _willMove = Mathf.Abs(sourceTransform.position.x - checkMinPos) < MaintainedMinDistance ||
                Mathf.Abs(sourceTransform.position.x - checkMaxPos) < MaintainedMinDistance;
        }
    }


    /// <summary>
    /// Converts the bubble's bounds and pivot into main-camera space, freezes the enemy so the
    /// placement stays valid, and places EndGameTarget with a 0.5 margin beside the body.
    /// </summary>
    void ChangeTargetTransformForEnemy()
    {
        Vector3 bubbleBoundMinCam1Position = Utilities.SecondToMainCamera(_spriteAndTextScript.BubbleLastBounds.min);
        Vector3 bubbleBoundMaxCam1Position = Utilities.SecondToMainCamera(_spriteAndTextScript.BubbleLastBounds.max);
        Vector3 bubbleCorrectPos = Utilities.SecondToMainCamera(transform.position);
        Bounds initBounds = speakerKilledLum.GetBodyRenderer().bounds;
        speakerKilledLum.SetMoveSpeed(0);
        FindTargetTransformPos(ref initBounds, ref bubbleBoundMinCam1Position, ref bubbleBoundMaxCam1Position, ref bubbleCorrectPos, 0.5f);
        Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.EndGameTarget.transform);
    }

    /// <summary>
    /// Same as the enemy version, but with zero margin and without stopping any movement.
    /// </summary>
    void ChangeTargetTransformForLum(Bounds initBounds)
    {
        Vector3 bubbleBoundMinCam1Position = Utilities.SecondToMainCamera(_spriteAndTextScript.BubbleLastBounds.min);
        Vector3 bubbleBoundMaxCam1Position = Utilities.SecondToMainCamera(_spriteAndTextScript.BubbleLastBounds.max);
        Vector3 bubbleCorrectPos = Utilities.SecondToMainCamera(transform.position);

        FindTargetTransformPos(ref initBounds, ref bubbleBoundMinCam1Position, ref bubbleBoundMaxCam1Position, ref bubbleCorrectPos, 0);
        Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.EndGameTarget.transform);
    }

    /// <summary>
    /// Sets EndGameTarget. Without _willMove it keeps the camera's target x. Otherwise it places
    /// the bubble's right edge at the speaker's left side, or its left edge at the speaker's right
    /// side. With body x 4 to 6, margin 0.5 and half-widths of 2, those positions are 1.5 and 8.5.
    /// </summary>
    private void FindTargetTransformPos(ref Bounds initBounds, ref Vector3 bubbleBoundMinCam1Position, ref Vector3 bubbleBoundMaxCam1Position, ref Vector3 bubbleCorrectPos, float modifier)
    {
        Vector3 npos;
        if (_willMove)
        {
            DirectionEnum hit = DirectionEnum.None;
            // If probing the left-side position reports Right, or the camera sits at the right
            // bound, the right-side position is used. A Right result from the probe also turns the
            // speaker to face Left.
            if ((hit = Accessor.SmoothFollowScript.IsTargetHigherThanBounds(initBounds.min.x - modifier - (bubbleBoundMaxCam1Position.x - bubbleCorrectPos.x))) == DirectionEnum.Right ||
                _camAtBounds == DirectionEnum.Right)
            {
                if (hit == DirectionEnum.Right)
                {
                    SetDirectionForMovingBubble(DirectionEnum.Left);
                }
                hit = Accessor.SmoothFollowScript.IsTargetHigherThanBounds(initBounds.max.x + modifier + (-bubbleBoundMinCam1Position.x + bubbleCorrectPos.x));
                // If the right-side position also reports Right, the camera's current target x is
                // kept instead.
                npos.x = hit == DirectionEnum.Right ? Accessor.SmoothFollowScript.TargetPos.x : (initBounds.max.x + modifier + (-bubbleBoundMinCam1Position.x + bubbleCorrectPos.x));
            }
            else if ((hit = Accessor.SmoothFollowScript.IsTargetHigherThanBounds(initBounds.max.x + modifier + (-bubbleBoundMinCam1Position.x + bubbleCorrectPos.x))) == DirectionEnum.Left ||
                _camAtBounds == DirectionEnum.Left)
            {
                if (hit == DirectionEnum.Left)
                {
                    SetDirectionForMovingBubble(DirectionEnum.Right);
                }
                hit = Accessor.SmoothFollowScript.IsTargetHigherThanBounds(initBounds.min.x - modifier - (bubbleBoundMaxCam1Position.x - bubbleCorrectPos.x));
                npos.x = hit == DirectionEnum.Left ? Accessor.SmoothFollowScript.TargetPos.x : (initBounds.min.x - modifier - (bubbleBoundMaxCam1Position.x - bubbleCorrectPos.x));
            }
            else if (_curDirection == DirectionEnum.Left)
            {
                npos.x = initBounds.max.x + modifier + (-bubbleBoundMinCam1Position.x + bubbleCorrectPos.x);
            }
            else
            {
                npos.x = initBounds.min.x - modifier - (bubbleBoundMaxCam1Position.x - bubbleCorrectPos.x);
            }
        }
        else
        {
            npos.x = Accessor.SmoothFollowScript.TargetPos.x;
        }

        // Every branch sets x, and height and depth always follow the speaker's bounds centre.
        npos.y = initBounds.center.y;
        npos.z = initBounds.center.z;
        Accessor.EndGameTarget.transform.position = npos;
    }

    /// <summary>
    /// Keeps bounds as the speaker area that the first tail hugs, fixes the end points, and sizes
    /// the chain. It returns every active tail to the pool and takes a fresh set with growing
    /// scale. For four tails with MinTailScale 0.5 the scales are 0.625, 0.75, 0.875 and 1. The
    /// first list entry ends up at the speaker and the last at the bubble.
    /// </summary>
    public void InitBubbleTails(Bounds bounds, Vector3 targetPos, Color color, DirectionEnum direction, int minBubble = 3)
    {
        _bubbleCharacterBound = bounds;
        IsCloseToBubble(bounds, targetPos);
        // The bubble's final bounds are rebuilt around targetPos, because the bubble has not moved
        // there yet.
        Bounds lastTargetBounds = new Bounds(targetPos, _spriteAndTextScript.BubbleLastBounds.size);
        InitFirstLastTarget(lastTargetBounds, direction);
        float xDistance = Mathf.Abs(_firstTailTargetPos.x - _lastTailTargetPos.x);
        // The (int) cast truncates before the +1, so any span gives at least one tail before the
        // clamps.
        _totalPointNumber = (int)(xDistance / OneTailDistance) + 1;

        if (_totalPointNumber < minBubble)
        {
            _totalPointNumber = minBubble;
        }
        if (_totalPointNumber > _allBubbleTailList.Count)
        {
            _totalPointNumber = _allBubbleTailList.Count;
        }
        foreach (tk2dSprite activeTail in _activatedBubbleTailList.ToList())
        {
            Deactivate(activeTail);
        }

        for (int i = 0; i < _totalPointNumber; i++)
        {
            // This always takes the first pooled tail. Active tails are returned to the pool
            // above and the count is capped at the pool size, so the pool never runs empty.
            var bubbleTailSprite = Activate(_deactivatedBubbleTailList[0]);
            float scale = (1 - MinTailScale) * ((i + 1) / _totalPointNumber) + MinTailScale;
            _spriteAndTextScript.SetBubbleTailColor(bubbleTailSprite, color);
            SetRotSca(bubbleTailSprite, scale);
        }
        SetTransformsForCurrent();
    }

    /// <summary>
    /// At a camera bound this is true when the target is farther than MaxDistanceForCloseBubble
    /// from the speaker. InitFirstLastTarget then inverts it, so the final value is true when
    /// within that distance. Away from a bound it is true unless the bubble moves, except that in
    /// Pause or Tutorial a Lum not riding an enemy is always true.
    /// </summary>
    void IsCloseToBubble(Bounds bounds, Vector3 targetPos)
    {
        _closeToBubble = false;
        if (_camAtBounds != DirectionEnum.None)
        {
            if (Mathf.Abs(targetPos.x - bounds.center.x) > MaxDistanceForCloseBubble)
                _closeToBubble = true;
            return;
        }
        if (Accessor.GameStateScript.CurGameState == GameStateEnum.Pause || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
        {
            if (!Accessor.CharacterScript.IsInEnemy || (Accessor.CharacterScript.IsInEnemy && !_willMove))
            {
                _closeToBubble = true;
            }
        }
        else if (!_willMove)
        {
            _closeToBubble = true;
        }
    }


    /// <summary>
    /// Per-frame update: ticks the animation, rebuilds both end points from the bubble's current
    /// bounds, and offsets a control point from their midpoint along the perpendicular. It then
    /// places the first and last tails and fills the interior along the curve. It relies on
    /// InitBubbleTails having activated the tails.
    /// </summary>
    public void SetTransformsForCurrent()
    {
        StartAnimationSequence();
        _bubblePos = transform.position;
        Vector3 correctBubblePos = Utilities.SecondToMainCamera(_bubblePos);
        Vector3 middlePos;
        Vector3 v1Perp;

        FirstLastTargetForCurrent(correctBubblePos, out v1Perp, out middlePos);

        float xDistance = Mathf.Abs(_firstTailTargetPos.x - _lastTailTargetPos.x);
        float yDistance = Mathf.Abs(_firstTailTargetPos.y - _lastTailTargetPos.y);
        // This is the height to the hypotenuse of a right triangle with legs x and y: 3 and 4 give
        // 12/5 = 2.4, so the control point sits 1.2 off the midpoint.
        float middleDistance = xDistance * yDistance / Mathf.Sqrt(xDistance * xDistance + yDistance * yDistance);
        Vector3 controlTailMainCamPoint = Utilities.SecondToMainCamera(middlePos) - v1Perp * (middleDistance / 2);
        controlTailMainCamPoint = Utilities.MaintoSecondCamera(controlTailMainCamPoint);
        _controlTailPoint.x = controlTailMainCamPoint.x;
        _controlTailPoint.y = controlTailMainCamPoint.y;
        ControlPoint.transform.position = new Vector3(_controlTailPoint.x, _controlTailPoint.y, _bubblePos.z);
        SetPos(_activatedBubbleTailList[0], new Vector3(_firstTailTargetPos.x, _firstTailTargetPos.y, _bubblePos.z));

        SetPos(_activatedBubbleTailList[_activatedBubbleTailList.Count - 1], new Vector3(_lastTailTargetPos.x, _lastTailTargetPos.y, _bubblePos.z));
        SetPositionsAccToCurve();
    }

    /// <summary>
    /// Runs only while TimeStarted. On every AnimationStartFrame-th tick it plays the next tail's
    /// animation if that tail is not already playing. Once the tick passes the last tail, it starts
    /// the bubble scale coroutine and stops the clock. _time holds whole numbers, so the float
    /// modulo is exact.
    /// </summary>
    void StartAnimationSequence()
    {
        if (TimeStarted)
        {
            if (_time % AnimationStartFrame == 0)
            {
                if (_time / AnimationStartFrame < _totalPointNumber)
                {
                    if (!_activatedBubbleTailList[(int)(_time / AnimationStartFrame)].transform.animation.isPlaying)
                    {
                        // Dividing by timeScale keeps the tail animation at normal real-time speed
                        // under slow motion: a timeScale of 0.5 gives speed 2.
                        _activatedBubbleTailList[(int)(_time / AnimationStartFrame)].transform.animation["bubbletail"].speed = 1 / Time.timeScale;
                        _activatedBubbleTailList[(int)(_time / AnimationStartFrame)].transform.animation.Play();
                    }

                }
                else
                {
                    StartCoroutine(_spriteAndTextScript.ScaleBubbleAndText());
                    TimeStarted = false;
                }

            }
            _time++;
        }
    }


    /// <summary>
    /// Places interior tails with the quadratic Bezier (1-t)²P0 + 2t(1-t)C + t²P2 at t = i/(n-1).
    /// The end tails are already placed, so four tails use t = 1/3 and 2/3.
    /// </summary>
    void SetPositionsAccToCurve()
    {
        Vector3 temp = new Vector3(0, 0, _bubblePos.z);
        //Set positions of the rest of the tails accourding to 
        //the curve created by the first last tail point and 
        //the middle point
        for (float i = 1; i < _totalPointNumber - 1; i++)
        {
            float normalized = i / (_totalPointNumber - 1);
            temp.x = (1 - normalized) * (1 - normalized) * _firstTailTargetPos.x + 2 * normalized * (1 - normalized) * _controlTailPoint.x + normalized * normalized * _lastTailTargetPos.x;
            temp.y = (1 - normalized) * (1 - normalized) * _firstTailTargetPos.y + 2 * normalized * (1 - normalized) * _controlTailPoint.y + normalized * normalized * _lastTailTargetPos.y;
            SetPos(_activatedBubbleTailList[(int)i], temp);
        }
    }

    /// <summary>
    /// Camera corners are refreshed before FindFirstLastTarget, which compares against them.
    /// </summary>
    void InitFirstLastTarget(Bounds targetBounds, DirectionEnum direction)
    {
        _firstTailTargetPos.y = _spriteAndTextScript.BubbleLastBounds.min.y - YDistanceFromBubble;
        _lastTailTargetPos.y = _spriteAndTextScript.BubbleLastBounds.min.y - YDistanceFromBubble;
        Accessor.CalculateCameraFrustumScript.CalculateCamBounds();
        if (_camAtBounds != DirectionEnum.None)
        {
            // Inverts the flag from IsCloseToBubble, so at a bound a nearby target aims at the
            // near bubble edge.
            _closeToBubble = !_closeToBubble;
        }
        FindFirstLastTarget(targetBounds);
    }

    /// <summary>
    /// Recomputes the end points against the bubble's current bounds and gets the bend direction.
    /// Only the first point's x is converted to second-camera space, because it comes from the
    /// speaker's main-camera bounds. It also moves the MiddlePos marker to the midpoint.
    /// </summary>
    private void FirstLastTargetForCurrent(Vector3 correctBubblePos, out Vector3 v1Perp, out Vector3 middlePos)
    {
        DirectionEnum dir = FindFirstLastTarget(_spriteAndTextScript.BubbleLastBounds);

        v1Perp = SetControlPoint(dir);
        _firstTailTargetPos.x = Utilities.MaintoSecondCamera(_firstTailTargetPos).x;
        middlePos = _firstTailTargetPos + (_lastTailTargetPos - _firstTailTargetPos) / 2;
        MiddlePos.transform.position = Utilities.SecondToMainCamera(new Vector3(middlePos.x, middlePos.y, correctBubblePos.z));
      
    }

    /// <summary>
    /// Both end points sit below the bubble's bottom, each with its own vertical gap. At a camera
    /// bound the tail runs into the screen when the speaker is near that edge, or when _willMove is
    /// set. Otherwise it follows the speaker's facing. Any facing other than Left counts as Right.
    /// </summary>
    private DirectionEnum FindFirstLastTarget(Bounds targetBounds)
    {
        _firstTailTargetPos.y = _spriteAndTextScript.BubbleLastBounds.min.y - YDistanceFromBubbleEnemy;
        _lastTailTargetPos.y = _spriteAndTextScript.BubbleLastBounds.min.y - YDistanceFromBubble;

        if (_camAtBounds == DirectionEnum.Left)
        {
            if (CheckIfCharCloseToBounds(_bubbleCharacterBound, DirectionEnum.Left))
            {
                SetFirstLastTailTarget(DirectionEnum.Right, targetBounds);
                return DirectionEnum.Right;
            }
            else
            {
                SetFirstLastTailTarget(_curDirection, targetBounds);
                return _curDirection;
            }
        }
        else if (_camAtBounds == DirectionEnum.Right)
        {
            if (CheckIfCharCloseToBounds(_bubbleCharacterBound, DirectionEnum.Right))
            {
                SetFirstLastTailTarget(DirectionEnum.Left, targetBounds);
                return DirectionEnum.Left;
            }
            else
            {
                SetFirstLastTailTarget(_curDirection, targetBounds);
                return _curDirection;
            }
        }
        else
        {
            if (_curDirection == DirectionEnum.Left)
            {
                SetFirstLastTailTarget(DirectionEnum.Left, targetBounds);
                return DirectionEnum.Left;
            }
            else
            {
                SetFirstLastTailTarget(DirectionEnum.Right, targetBounds);
                return DirectionEnum.Right;
            }
        }
       
    }

    /// <summary>
    /// For Left, the first point is just past the speaker's right edge, and the last is inset from
    /// the bubble's right edge when close, or from its left edge otherwise. For a bubble spanning 2
    /// to 8 with XDistanceFromBubble 1, that gives 7.5 or 2.5. Right mirrors this.
    /// </summary>
    private void SetFirstLastTailTarget(DirectionEnum direction, Bounds lastTargetBounds)
    {
        if (direction == DirectionEnum.Left)
        {
            _firstTailTargetPos.x = _bubbleCharacterBound.max.x + XDistanceFromEnemyBound;
            if (_closeToBubble)
            {
                _lastTailTargetPos.x = lastTargetBounds.max.x - XDistanceFromBubble + 0.5f;
            }
            else
            {
                _lastTailTargetPos.x = lastTargetBounds.min.x + XDistanceFromBubble - 0.5f;
            }
        }
        else
        {
            _firstTailTargetPos.x = _bubbleCharacterBound.min.x - XDistanceFromEnemyBound;
            if (_closeToBubble)
            {
                _lastTailTargetPos.x = lastTargetBounds.min.x + XDistanceFromBubble  - 0.5f;
            }
            else
            {
                _lastTailTargetPos.x = lastTargetBounds.max.x - XDistanceFromBubble + 0.5f;
            }
        }
    }

    /// <summary>
    /// Returns the unit in-plane perpendicular of the first-to-last vector d. Crossing with back
    /// gives (-dy, dx) and crossing with forward gives (dy, -dx), so Left and Right bend to
    /// opposite sides. Any other direction returns zero, which puts the control point on the
    /// midpoint.
    /// </summary>
    private Vector3 SetControlPoint(DirectionEnum direction)
    {
        Vector3 normalized1;
        Vector3 v1;
        Vector3 cross1;
        if (direction == DirectionEnum.Left)
        {
            normalized1 = Utilities.SecondToMainCamera(_lastTailTargetPos);
            v1 = new Vector3(_firstTailTargetPos.x, Utilities.SecondToMainCamera(_firstTailTargetPos).y, normalized1.z);
            cross1 = normalized1 - v1;
            return Vector3.Cross(cross1, Vector3.back).normalized;
        }
        else if (direction == DirectionEnum.Right)
        {
            normalized1 = Utilities.SecondToMainCamera(_lastTailTargetPos);
            v1 = new Vector3(_firstTailTargetPos.x, Utilities.SecondToMainCamera(_firstTailTargetPos).y, normalized1.z);
            cross1 = normalized1 - v1;
            return Vector3.Cross(cross1, Vector3.forward).normalized;
        }
        return Vector3.zero;

    }

    /// <summary>
    /// Enables the tail's parent object and moves the sprite into the active list. The caller must
    /// pass a pooled, inactive sprite.
    /// </summary>
    public tk2dSprite Activate(tk2dSprite bubbleTail)
    {
        bubbleTail.transform.parent.gameObject.SetActive(true);
        _activatedBubbleTailList.Add(bubbleTail);
        _deactivatedBubbleTailList.Remove(bubbleTail);
        return bubbleTail;
    }

    /// <summary>
    /// Gives the parent a random Z rotation so that tails look varied, and sets a uniform scale.
    /// </summary>
    static void SetRotSca(tk2dSprite bubbleTail, float scale)
    {
        int angle = Utilities.NextInt(0, 360);
        bubbleTail.transform.parent.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        bubbleTail.transform.parent.localScale = new Vector3(scale, scale, scale);
    }

    public void SetPosRotSca(tk2dSprite bubbleTail, Vector3 position, float scale)
    {
        bubbleTail.transform.parent.position = position;
        SetRotSca(bubbleTail, scale);
    }

    public void SetPos(tk2dSprite bubbleTail, Vector3 position)
    {
        bubbleTail.transform.parent.position = position;
    }

    /// <summary>
    /// Zeroes the sprite's own scale, so the tail shows nothing until its animation plays again,
    /// then returns it to the pool.
    /// </summary>
    public void Deactivate(tk2dSprite bubbleTail)
    {
        bubbleTail.transform.animation.Stop();
        bubbleTail.transform.localScale = Vector3.zero;
        bubbleTail.transform.parent.gameObject.SetActive(false);
        _deactivatedBubbleTailList.Add(bubbleTail);
        _activatedBubbleTailList.Remove(bubbleTail);

    }

    /// <summary>
    /// When a second Lum bubble is ending, this restores the earlier text and replays its tails. It
    /// clears the flag, so the next call hides everything.
    /// </summary>
    public void DeactivateAll()
    {
        if (_isLumBubbleActivatedTwice)
        {
            _isLumBubbleActivatedTwice = false;
            _spriteAndTextScript.SetBubbleColorSizeText(null, Color.white, Color.black, BubbleSource.PrevText, _prevBubbleText);
            StopCoroutine("SetBubbleTails");
            StartCoroutine("SetBubbleTails");
        }
        else
        {
            IsLumBubbleActivated = false;
            foreach (tk2dSprite bubbleTail in _activatedBubbleTailList.ToList())
            {
                bubbleTail.transform.animation.Stop();
                bubbleTail.transform.localScale = Vector3.zero;
                bubbleTail.transform.parent.gameObject.SetActive(false);
                _activatedBubbleTailList.Remove(bubbleTail);
                _deactivatedBubbleTailList.Add(bubbleTail);
            }
            DeactivateBubbleSprite();
        }
    }

    /// <summary>
    /// Tails stay active and keep their places but are stopped and zero-scaled, ready for the
    /// staggered replay.
    /// </summary>
    public void ResetBubbleTails()
    {
        foreach (tk2dSprite bubbleTail in _activatedBubbleTailList.ToList())
        {
            bubbleTail.transform.animation.Stop();
            bubbleTail.transform.localScale = Vector3.zero;
        }
    }

    public void ActivateBubbleSprite()
    {
        _spriteAndTextScript.ActivateBubbleSpriteAndText();
    }

    public void DeactivateBubbleSprite()
    {
        _spriteAndTextScript.DeactivateBubbleSpriteAndText();
    }

    /// <summary>
    /// Restarts the tick counter that StartAnimationSequence uses to stagger tails; the counter
    /// advances only while TimeStarted is true.
    /// </summary>
    public void SetStartTime()
    {
        _time = 0;
        TimeStarted = true;
    }
}

/*
 * Drives one trail, one particle emitter and one glow per finger, following touches or the left
 * mouse button. Awake builds three lists in the order of this object's children, so list index i
 * always means child i, and a touch's fingerId is used directly as that index. UpdateFrame checks
 * the platform on each call and sends the work to the touch or the mouse handler. Input handling
 * shows a slot's trail and emitter when a press starts or moves and hides them on release, while
 * the glow fades in or out through FadeTouchGlowScript coroutines. ResetTouches turns every slot
 * off and clears the glow flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveDrawingObjectScript : MonoBehaviour
{
    #region PROPERTIES
    /// <summary>
    /// Awake overwrites this in both branches (5 on touch platforms, 1 otherwise). It sets how many
    /// children are wired up and which fingerIds are served.
    /// </summary>
    public int maxTouchCount = 5;
    #endregion

    #region CALLED
    void Awake()
    {
        if (Utilities.IsTouchPlatform())
        {
            maxTouchCount = 5;
            gameObject.SetActive(true);
        }
        else
        {
            maxTouchCount = 1;
        }
        _fadeTouchGlowScriptList = new List<FadeTouchGlowScript>();
        _innerTouchGlowList = new List<GameObject>();
        
        castParticleSystemList = new List<CastParticleSystem>();

        // Each of the first maxTouchCount children becomes one slot, so the object needs at least
        // that many children.
        for (int i = 0; i < maxTouchCount; i++)
        {
            castParticleSystemList.Add(new CastParticleSystem());

            castParticleSystemList[i].gameObject = transform.GetChild(i).gameObject;
            castParticleSystemList[i].trailRenderer = castParticleSystemList[i].gameObject.GetComponent<TrailRenderer>();
            // This is assigned on every pass, so the last child's trail time is the one kept for
            // all slots. Setting the trail's time to 0 hides it until input arrives.
            trailRendererTime = castParticleSystemList[i].trailRenderer.time; //time for switching to time scale
            castParticleSystemList[i].trailRenderer.time = 0;

            castParticleSystemList[i].particleEmitter = castParticleSystemList[i].gameObject.GetComponent<ParticleEmitter>();
            castParticleSystemList[i].particleEmitter.emit = false;
        }

        // The glow lists are filled in the same child order as castParticleSystemList, which keeps
        // index i pointing at the same child in all three lists.
        for (int i = 0; i < maxTouchCount; i++)
        {
            _fadeTouchGlowScriptList.Add(transform.GetChild(i).FindChild("touchGlow").GetComponent<FadeTouchGlowScript>());
            _innerTouchGlowList.Add(transform.GetChild(i).FindChild("touchGlowInner").gameObject);
        }
    }


    /// <summary>
    /// Only the inner glows are hidden here. Trails, emitters and the outer glow objects keep their
    /// state.
    /// </summary>
    public void StartScene()
    {
        foreach (GameObject innerTouch in _innerTouchGlowList)
        {
            innerTouch.SetActive(false);
        }
    }

    public void UpdateFrame()
    {
        if (Utilities.IsTouchPlatform())
        {
            CheckTouchInput();
        }
        else
        {
            CheckMouseInput();
        }
    }

    #region private use
    public void CheckTouchInput()
    {
        if (Input.touchCount > 0)
        {
            GetGesturePoint();
        }
    }
    public void GetGesturePoint()
    {
        //gesture control
        foreach (Touch touch in Input.touches)
        {
            // FingerIds at or above maxTouchCount are ignored. For example, with 5 slots, a finger
            // with id 5 gets no effect.
            if (touch.fingerId < maxTouchCount)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    Accessor.SoundManagerScript.Play_SwipeSound(SoundAction.Play);
                }

                // Stationary and Canceled phases match neither branch, so the slot stays as it
                // was.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
                {
                    // Only x and y are kept from the world point. z is taken from this object, so
                    // every trail sits at its depth.
                    curTouchPos = Accessor.SceneManagerScript.SecondCamera.ScreenToWorldPoint(touch.position);

                    castParticleSystemList[touch.fingerId].gameObject.transform.position = new Vector3(curTouchPos.x, curTouchPos.y, transform.position.z);
                    // The trail length follows the time scale. A stored 0.5 s at timeScale 0.5
                    // gives a 0.25 s trail.
                    castParticleSystemList[touch.fingerId].trailRenderer.time = trailRendererTime * Time.timeScale;
                    castParticleSystemList[touch.fingerId].particleEmitter.emit = true;

                    // The fade-in starts only while IsInStarted is false. ResetTouches clears that
                    // flag.
                    if (!_fadeTouchGlowScriptList[touch.fingerId].IsInStarted)
                    {
                        _innerTouchGlowList[touch.fingerId].SetActive(true);

                        _fadeTouchGlowScriptList[touch.fingerId].gameObject.SetActive(true);
                        // All of the glow's coroutines are stopped first, so a running fade-out
                        // does not run alongside the new fade-in.
                        _fadeTouchGlowScriptList[touch.fingerId].StopAllCoroutines();
                        _fadeTouchGlowScriptList[touch.fingerId].StartCoroutine(_fadeTouchGlowScriptList[touch.fingerId].FadeTouchGlow(1f, FadeTouchGlowScript.Fade.In)); 
                    }
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    Accessor.SoundManagerScript.FadeOutSwipe();

                    // A trail time of 0 and no emission hide the slot the same way Awake left it.
                    castParticleSystemList[touch.fingerId].trailRenderer.time = 0;
                    castParticleSystemList[touch.fingerId].particleEmitter.emit = false;

                    if (!_fadeTouchGlowScriptList[touch.fingerId].IsOutStarted)
                    {
                        _innerTouchGlowList[touch.fingerId].SetActive(false);

                        _fadeTouchGlowScriptList[touch.fingerId].StopAllCoroutines();
                        _fadeTouchGlowScriptList[touch.fingerId].StartCoroutine(_fadeTouchGlowScriptList[touch.fingerId].FadeTouchGlow(1f, FadeTouchGlowScript.Fade.Out));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The glow list has maxTouchCount entries from Awake, so every slot is reset.
    /// </summary>
    public void ResetTouches()
    {
        for (int i = 0; i < _fadeTouchGlowScriptList.Count; i++)
        {
            castParticleSystemList[i].trailRenderer.time = 0;
            castParticleSystemList[i].particleEmitter.emit = false;
            _innerTouchGlowList[i].SetActive(false);


            _fadeTouchGlowScriptList[i].StopAllCoroutines();
            _fadeTouchGlowScriptList[i].gameObject.SetActive(false);
            // Clearing both flags lets the next press start a fade-in and the next release a
            // fade-out.
            _fadeTouchGlowScriptList[i].IsOutStarted = false;
            _fadeTouchGlowScriptList[i].IsInStarted = false;
        }
    }

    #endregion

    #region FOR MOUSE CONTROL
    /// <summary>
    /// The mouse always drives slot 0, and its fades last 0.3 s instead of the 1 s used for
    /// touches.
    /// </summary>
    public void CheckMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Accessor.SoundManagerScript.Play_SwipeSound(SoundAction.Play);
        }
        // GetMouseButton is true on every held frame, including the press frame, and false on the
        // release frame, so the else-if handles the release.
        if (Input.GetMouseButton(0))
        {
            curTouchPos = Accessor.SceneManagerScript.SecondCamera.ScreenToWorldPoint(Input.mousePosition);

            castParticleSystemList[0].gameObject.transform.position = new Vector3(curTouchPos.x, curTouchPos.y, transform.position.z);
            castParticleSystemList[0].trailRenderer.time = trailRendererTime * Time.timeScale;
            castParticleSystemList[0].particleEmitter.emit = true;

            if (!_fadeTouchGlowScriptList[0].IsInStarted)
            {
                _innerTouchGlowList[0].SetActive(true);

                _fadeTouchGlowScriptList[0].gameObject.SetActive(true);
                _fadeTouchGlowScriptList[0].StopAllCoroutines();
                _fadeTouchGlowScriptList[0].StartCoroutine(_fadeTouchGlowScriptList[0].FadeTouchGlow(0.3f, FadeTouchGlowScript.Fade.In));
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Accessor.SoundManagerScript.FadeOutSwipe();
            castParticleSystemList[0].trailRenderer.time = 0;
            castParticleSystemList[0].particleEmitter.emit = false;
            
            if (!_fadeTouchGlowScriptList[0].IsOutStarted)
            {
                _innerTouchGlowList[0].SetActive(false);

                _fadeTouchGlowScriptList[0].StopAllCoroutines();

                // A coroutine cannot be started on an inactive GameObject, so the fade-out is
                // started only when the glow object is active.
                if (_fadeTouchGlowScriptList[0].gameObject.activeSelf)
                {
                    _fadeTouchGlowScriptList[0].StartCoroutine(_fadeTouchGlowScriptList[0].FadeTouchGlow(0.3f, FadeTouchGlowScript.Fade.Out));
                }
            }
        }
    }
    #endregion

    #endregion

    #region PRIVATE USE
    private Vector2 curTouchPos;

    private List<CastParticleSystem> castParticleSystemList;

    private List<FadeTouchGlowScript> _fadeTouchGlowScriptList;


    private GameObject _innerTouchGlow;

    private int touchCount;

    private List<GameObject> _innerTouchGlowList;

    /// <summary>
    /// Base trail length read in Awake. It is multiplied by Time.timeScale whenever a trail is
    /// shown.
    /// </summary>
    private float trailRendererTime;
    #endregion
}

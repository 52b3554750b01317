/*
 * Runs a gesture circle that follows the character, shows four gesture sprites and tracks which
 * one must be drawn next, then launches an attack once all of them are drawn. Awake caches the
 * child objects and hides the object, and InitCircle assigns new gestures. PreActivate mirrors the
 * carrier for the character's facing and plays the intro animation while following the character.
 * It then starts ActivateGestures and Activate, timed against the forest crawler boss's rise-up
 * duration. GestureDrawn advances _correctCount and curActiveGesture and moves the glow onto each
 * next gesture. DeactivateCircle plays the intro backwards and hides everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31.GoKitLite;

public class AlchemistCircleScript : MonoBehaviour
{
    /// <summary>
    /// Alpha added per frame when gestures first fade in. Later fade-ins and every fade-out step
    /// four times faster. With 0.05, a first fade-in takes about twenty frames.
    /// </summary>
    public float alphaSpeed;

    /// <summary>
    /// Seconds before the end of the boss's rise-up at which Activate starts.
    /// </summary>
    public float preActivateTime;

    public List<GestureAndSprite> gestureList;

    /// <summary>
    /// The gesture the player must draw next. It is null after ResetCircle or DeactivateCircle.
    /// </summary>
    public GestureAndSprite curActiveGesture;

    tk2dSprite _outerCircle;

    Transform _innerCirclePlaceHolders;

    tk2dSprite[] _innerCircles;

    tk2dSprite _signGlow;

    ParticleSystem _shinyStarsCircleParticle;

    /// <summary>
    /// The "alchemist_circle" child that holds all sprites and plays both animations.
    /// </summary>
    Transform Carrier;

    int _innerSpriteId;

    /// <summary>
    /// Attacks launched since PreActivate. Once this is nonzero, ActivateGestures fades in four
    /// times faster.
    /// </summary>
    int _attackCount;

    /// <summary>
    /// Gestures drawn in the current round. It is also the index of the next gesture in
    /// gestureList.
    /// </summary>
    int _correctCount;

    /// <summary>
    /// Becomes true when gestures begin fading in and false once all are drawn, so GestureDrawn
    /// ignores calls while the attack runs.
    /// </summary>
    bool _canDraw;

    AlchemistAttackScript _alchemistAttackScript;

    /// <summary>
    /// The carrier's starting local position and rotation. PreActivate negates both when the
    /// character faces left.
    /// </summary>
    Vector3 _initPosition;

    Vector3 _initRotation;

    List<Transform> _gestureLeftDirList;

    List<Transform> _gestureRightDirList;

    List<Transform> _innerCircleLeftDirList;

    List<Transform> _innerCircleRightDirList;

    Transform _outerLeftDir;

    Transform _outerRightDir;

    /// <summary>
    /// World position recorded by InitCircle. MoveCircleBack restores its z.
    /// </summary>
    Vector3 _initPos;

    public bool isTutorialPassed;

    CharacterCrawlerBossScript _characterCrawlerBossScript;

    void Awake()
    {
        gestureList = new List<GestureAndSprite>();
        Carrier = transform.FindChild("alchemist_circle");

        for (int i = 1; i <= 4; i++)
        {
            // The list order, Gesture1 to Gesture4, is the order in which gestures must be drawn.
            gestureList.Add(new GestureAndSprite());
            gestureList[i - 1].gestureSprite = Carrier.FindChild("Gesture" + i).GetComponent<tk2dSprite>();
        }

        Transform outerCirclePH = Carrier.FindChild("OuterCirclePlaceHolders");
        _outerLeftDir = outerCirclePH.GetChild(0);
        _outerRightDir = outerCirclePH.GetChild(1);

        Transform gesturePlaceHolders = Carrier.FindChild("GesturePlaceHolders");
        _gestureLeftDirList = gesturePlaceHolders.GetChild(0).GetComponentsInChildren<Transform>().ToList();
        // GetComponentsInChildren includes the placeholder parent's own Transform, so removing
        // index 0 leaves only the child points.
        _gestureLeftDirList.RemoveAt(0);
        _gestureRightDirList = gesturePlaceHolders.GetChild(1).GetComponentsInChildren<Transform>().ToList();
        _gestureRightDirList.RemoveAt(0);


        _innerCirclePlaceHolders = Carrier.FindChild("InnerCirclePlaceHolders");
        _innerCircleLeftDirList = _innerCirclePlaceHolders.GetChild(0).GetComponentsInChildren<Transform>().ToList();
        _innerCircleLeftDirList.RemoveAt(0);

        _innerCircleRightDirList = _innerCirclePlaceHolders.GetChild(1).GetComponentsInChildren<Transform>().ToList();
        _innerCircleRightDirList.RemoveAt(0);

        _innerCircles = new tk2dSprite[]
            {
                Carrier.FindChild("inner_circle1").GetComponent<tk2dSprite>(),
                Carrier.FindChild("inner_circle2").GetComponent<tk2dSprite>(),
                Carrier.FindChild("inner_circle3").GetComponent<tk2dSprite>(),
                Carrier.FindChild("inner_circle4").GetComponent<tk2dSprite>()
            };

        _outerCircle = Carrier.FindChild("outer_circle").GetComponent<tk2dSprite>();
        _signGlow = Carrier.FindChild("SignGlow").GetComponent<tk2dSprite>();

        _shinyStarsCircleParticle = Carrier.FindChild("ShinyStarsCircle").particleSystem;

        _alchemistAttackScript = transform.FindChild("LightCarrier").GetChild(0).GetComponent<AlchemistAttackScript>();

        _initPosition = Carrier.localPosition;
        _initRotation = Carrier.localEulerAngles;

        // The forest boss's riseUpDuration sets how long PreActivate keeps running.
        _characterCrawlerBossScript = (CharacterCrawlerBossScript)Accessor.BossStageMainManagerScript.GetCharacterBossScript(MapEnum.Forest);

        // The object stays hidden until PreActivate enables it.
        gameObject.SetActive(false);
    }

    public void InitCircle()
    {
        _initPos = transform.position;

        MakeGesturesInvisible();
        SetGestures();
    }

    public IEnumerator PreActivate()
    {
        MakeGesturesInvisible();
        Accessor.SoundManagerScript.ResetEggSounds();

        _attackCount = 0;
        _correctCount = 0;

        // When the character faces left, sign is -1 and mirrors the carrier. For example, a
        // starting local position of (2, 1, 0) becomes (-2, -1, 0), and the rotation is negated
        // the same way.
        float sign = 1f;
        if (Accessor.CharacterGenericScript._currDirection == DirectionEnum.Left)
        {
            sign = -1f;
        }

        SetGesturePositions();
        Carrier.localPosition = _initPosition * sign;
        Carrier.localEulerAngles = _initRotation * sign;

        gameObject.SetActive(true);

        _shinyStarsCircleParticle.Play();

        // The outer circle stays hidden until the frame in which the animation was reset to time
        // zero has ended.
        _outerCircle.renderer.enabled = false;

        foreach (tk2dSprite c in _innerCircles)
        {
            c.color = new Color(1f, 1f, 1f, 1f);
        }

        UpdatePosition();

        Carrier.animation["alchemist_anim"].time = 0f;
        // The intro plays at 3/40 of normal speed. Activate later raises normalizedSpeed to 1 to
        // finish it.
        Carrier.animation["alchemist_anim"].speed = 3f / 40f;
        Carrier.animation.Play("alchemist_anim");

        yield return new WaitForEndOfFrame();

        _outerCircle.renderer.enabled = true;

        float timer = 0f;
        // The circle follows the character for the clip length minus 0.5 seconds, counted in fixed
        // steps whatever the animation's speed.
        float duration = Carrier.animation["alchemist_anim"].length - 0.5f;
        while (timer < duration)
        {
            UpdatePosition();
            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The timer restarts here. Gestures fade in now, Activate fires at riseUpDuration minus
        // preActivateTime, and following continues until riseUpDuration. For example, with 3 and
        // 1, Activate starts after 2 s and the loop ends after 3 s.
        timer = 0f;

        StartCoroutine(ActivateGestures());

        while (timer < _characterCrawlerBossScript.riseUpDuration - preActivateTime)
        {
            UpdatePosition();
            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        StartCoroutine(Activate());

        while (timer < _characterCrawlerBossScript.riseUpDuration)
        {
            UpdatePosition();
            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Chooses the left or right placeholder sets by the character's facing. Each gesture and inner
    /// circle i is placed on point i, so gestureList and _innerCircles need at least as many
    /// entries as the chosen list.
    /// </summary>
    public void SetGesturePositions()
    {
        List<Transform> gestureDirList = new List<Transform>();
        List<Transform> innerCircleDirList = new List<Transform>();
        if (Accessor.CharacterGenericScript._currDirection == DirectionEnum.Left)
        {
            _outerCircle.transform.position = _outerLeftDir.position;
            gestureDirList = _gestureLeftDirList;
            innerCircleDirList = _innerCircleLeftDirList;
        }
        else
        {
            _outerCircle.transform.position = _outerRightDir.position;
            gestureDirList = _gestureRightDirList;
            innerCircleDirList = _innerCircleRightDirList;
        }

        for (int i = 0; i < gestureDirList.Count; i++)
        {
            gestureList[i].gestureSprite.transform.position = gestureDirList[i].position;

            _innerCircles[i].transform.position = innerCircleDirList[i].position;
        }
    }

    /// <summary>
    /// Finishes the slowed intro at normal speed while following the character, then switches to
    /// the looping "alchemist_roundround" clip.
    /// </summary>
    public IEnumerator Activate()
    {
        Carrier.animation["alchemist_anim"].normalizedSpeed = 1f;
        while (Carrier.animation.isPlaying)
        {
            UpdatePosition();
            yield return null;
        }

        Carrier.animation.Play("alchemist_roundround");
    }


    /// <summary>
    /// Clears progress, assigns fresh gestures and fades them in again. Because _attackCount is
    /// nonzero after an attack, the fade runs at four times alphaSpeed.
    /// </summary>
    public void ResetGestures()
    {
        Accessor.SoundManagerScript.ResetEggSounds();
        ResetCircle();

        InitCircle();
        StartCoroutine(ActivateGestures());
    }

    void MakeGesturesInvisible()
    {
        Color tempColor;
        foreach (GestureAndSprite gesture in gestureList)
        {
            tempColor = gesture.gestureSprite.color;
            tempColor.a = 0f;
            gesture.gestureSprite.color = tempColor;
        }

        tempColor = _signGlow.color;
        tempColor.a = 0f;
        _signGlow.color = tempColor;
    }

    IEnumerator ActivateGestures()
    {
        float alpha = 0;
        float tempAlphaSpeed = alphaSpeed;

        if (_attackCount == 0)
        {
            tempAlphaSpeed = alphaSpeed;
        }
        else
        {
            tempAlphaSpeed = alphaSpeed * 4f;
        }

        // Only gestures below 0.9 alpha are faded, so any already visible are not dropped back to
        // zero.
        List<GestureAndSprite> tempList = gestureList.Where(val => val.gestureSprite.color.a < 0.9f).ToList();

        Color signTempColor = _signGlow.color;
        Color tempColor;
        _canDraw = true;

        // Alpha can overshoot 1 on its last step, so the loop after this one sets every gesture to
        // exactly 1.
        while (alpha <= 1f)
        {
            foreach (GestureAndSprite gesture in tempList)
            {
                tempColor = gesture.gestureSprite.color;
                tempColor.a = alpha;
                gesture.gestureSprite.color = tempColor;
            }

            signTempColor.a = alpha;
            _signGlow.color = signTempColor;

            alpha += tempAlphaSpeed;

            yield return null;
        }

        foreach (GestureAndSprite gesture in gestureList)
        {
            tempColor = gesture.gestureSprite.color;
            tempColor.a = 1f;
            gesture.gestureSprite.color = tempColor;
        }

        // Drawing always restarts from the first gesture, and the glow is reparented onto it.
        curActiveGesture = gestureList[0];
        _signGlow.gameObject.SetActive(true);
        SetGlowPosition();
    }

    public IEnumerator DeactivateCircle()
    {
        _signGlow.gameObject.SetActive(false);

        foreach (GestureAndSprite gesture in gestureList)
        {
            StartCoroutine(FadeGestureOut(gesture));
        }

        curActiveGesture = null;

        // Negating the speed and starting at the clip's end plays the intro backwards. The timer
        // waits the clip length in fixed steps before hiding the circle.
        Carrier.animation["alchemist_anim"].speed *= -1f;
        Carrier.animation["alchemist_anim"].time = Carrier.animation["alchemist_anim"].length;

        float timer = Carrier.animation["alchemist_anim"].length;
        Carrier.animation.Play("alchemist_anim");

        while (timer > 0f)
        {
            timer -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Stops the loop that Activate started.
        Carrier.animation.Stop("alchemist_roundround");

        _shinyStarsCircleParticle.Stop();

        gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Each gesture takes a sprite id and type from the enemy manager's SelectGesture. A scale of x
    /// -1 flips the sprite horizontally.
    /// </summary>
    void SetGestures()
    {
        KeyValuePair<int, GestureTypeEnum> sprite;
        for (int i = 0; i < gestureList.Count; i++)
        {
            sprite = Accessor.EnemyManagerScript.SelectGesture();

            gestureList[i].gestureSprite.spriteId = sprite.Key;
            gestureList[i].gestureSprite.scale = new Vector3(-1f, 1f, 1f);

            gestureList[i].gestureType = sprite.Value;
        }
    }

    /// <summary>
    /// Copies only x and y from the character's center, keeping this object's z so that depth set
    /// by MoveCircleFront or MoveCircleBack persists.
    /// </summary>
    void UpdatePosition()
    {
        Vector3 pos = transform.position;

        Vector3 charPos = Accessor.CharacterGenericScript.center.transform.position;
        pos.x = charPos.x;
        pos.y = charPos.y;

        transform.position = pos;
    }

    /// <summary>
    /// Counts one correctly drawn gesture. With four gestures, the first three calls move
    /// curActiveGesture to indexes 1, 2 and 3 and move the glow. The fourth call sets _correctCount
    /// to 4, stops drawing and starts AttackBoss, unless the character has died.
    /// </summary>
    public void GestureDrawn()
    {
        if (_canDraw)
        {
            Accessor.SoundManagerScript.Play_EggSounds();

            _correctCount++;
            StartCoroutine(FadeGestureOut(curActiveGesture));
            if (_correctCount < gestureList.Count)
            {
                curActiveGesture = gestureList[_correctCount];

                SetGlowPosition();
            }
            else if (_correctCount == gestureList.Count && !Accessor.BossStageMainManagerScript.curBossStageManager.isCharacterDied)
            {
                _canDraw = false;
                _attackCount++;

                StartCoroutine(AttackBoss());

                _signGlow.gameObject.SetActive(false);
            }
        }
    }

    public void ShakeCircle()
    {
        Go.to(Carrier, 0.75f, new GoTweenConfig().shake(new Vector3(0.75f, 0.75f, 0f), GoShakeType.Position, 2, true));
        Go.to(Accessor.Character.transform, 0.49f, new GoTweenConfig().shake(new Vector3(0.32f, 0.32f, 0f), GoShakeType.Position, 2, true));
    }

    /// <summary>
    /// health is used as a 1-based index, so it must be between 1 and 4. For example, health 4
    /// affects _innerCircles[3]: it tints to black, pulses to 1.05, shrinks to zero after 0.45 s
    /// and fades.
    /// </summary>
    public void UpdateInnerCircleSprite(int health)
    {
        tk2dSprite sprite = _innerCircles[health - 1];
        StartCoroutine(Utilities.TintVertexColor(sprite, 0.3f, 0.5f, sprite.color, Color.black));
        GoKitLite.instance.scaleTo(sprite.transform, 0.15f, new Vector3(1.05f, 1.05f, 1.05f));
        GoKitLite.instance.scaleTo(sprite.transform, 2f, new Vector3(0f, 0f, 0f), 0.45f, GoKitLiteEasing.Exponential.EaseOut);
        StartCoroutine(Utilities.FadeVertexColor(sprite, 3f, 1f, 0f));
    }

    public IEnumerator AttackBoss()
    {
        yield return StartCoroutine(_alchemistAttackScript.Attack());
    }

    public void WrongGestureDrawn()
    {
        Accessor.SoundManagerScript.Play_AlchemistFailSound();
    }

    /// <summary>
    /// Steps alpha down from its current value by four times alphaSpeed each frame, then forces it
    /// to 0. A null gesture, as curActiveGesture can be, does nothing.
    /// </summary>
    public IEnumerator FadeGestureOut(GestureAndSprite gesture)
    {
        if (gesture != null)
        {
            float alpha = gesture.gestureSprite.color.a;
            Color tempColor;
            while (alpha > 0f)
            {
                tempColor = gesture.gestureSprite.color;
                tempColor.a = alpha;
                gesture.gestureSprite.color = tempColor;

                alpha -= alphaSpeed * 4f;
                yield return null;
            }

            tempColor = gesture.gestureSprite.color;
            tempColor.a = 0f;
            gesture.gestureSprite.color = tempColor;
        }
    }

    /// <summary>
    /// Parents the glow to the active gesture and centers it there, with a local z offset of -0.2.
    /// </summary>
    void SetGlowPosition()
    {
        _signGlow.transform.parent = curActiveGesture.gestureSprite.gameObject.transform;

        Vector3 glowPos = Vector3.zero;
        glowPos.z = -0.2f;
        _signGlow.transform.localPosition = glowPos;
    }

    /// <summary>
    /// Sets z to 3 beyond the UI game-over shine carrier's z.
    /// </summary>
    public void MoveCircleFront()
    {
        Vector3 pos = transform.position;
        pos.z = Accessor.UIGameOverShineCarrier.transform.position.z + 3f;
        transform.position = pos;
    }

    public void MoveCircleBack()
    {
        Vector3 pos = transform.position;
        pos.z = _initPos.z;
        transform.position = pos;
    }

    public void ResetCircle()
    {
        curActiveGesture = null;
        _correctCount = 0;
    }

    /// <summary>
    /// Any exception from starting deactivation or disabling the attack object is only logged.
    /// </summary>
    public void GameOver()
    {
        try
        {
            StartCoroutine(DeactivateCircle());
            _alchemistAttackScript.gameObject.SetActive(false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Stops every coroutine, including running fades, before resetting the light attack and hiding
    /// the circle.
    /// </summary>
    public void FinishGameScene()
    {
        StopAllCoroutines();
        _alchemistAttackScript.ResetLightAttack();
        gameObject.SetActive(false);
    }
}

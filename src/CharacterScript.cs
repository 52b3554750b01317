/*
 * Drives the player character through a round: it spawns with a fade-in, rides inside one enemy at
 * a time, jumps from enemy to enemy, and dies when its bounds overlap another enemy. An outside
 * caller steps it each frame through UpdateFrame and LateUpdateFrame. Entry runs from
 * CheckAndGetIntoEnemy into the GetIntoEnemy coroutine, which pushes nearby enemies, or blows them
 * up in fever mode, and then shakes the host. Exit goes through GetOutOfEnemy, either on demand or
 * when CountEnemyTimer runs out. Fever points gathered in Survival stages switch on a timed fever
 * mode. PreInitNewGame runs before the InitNewGame coroutine, which also sets the push falloff
 * band.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class CharacterScript : MonoBehaviour
{
    /// <summary>
    /// Host position captured on entry before its z is changed; GetCurParentPos returns it, and it
    /// is not cleared on exit.
    /// </summary>
    private Vector3 _curEnemyPos;
    public float TotalGetOutTime;
    /// <summary>
    /// Counted down by ShouldEnemyGetOut. It is refilled to TotalGetOutTime on entry from outside
    /// and on exit, and raised by GetInTimerBonus on each jump between enemies.
    /// </summary>
    private float _getOutEnemytimer;
    public float GetInTimerBonus;
    private bool isTimerActive = true;

    public Enemy _curParentEnemy { get; private set; }
    public Enemy _prevEnemy { get; private set; }

    /// <summary>
    /// Transform that stands for the character's place in the world: the host enemy's while inside
    /// one, otherwise this object's own.
    /// </summary>
    public Transform CurTransform
    {
        get { return IsInEnemy? _curParentEnemy.transform : transform; }
    }

    public bool IsInEnemy
    {
        get { return _curParentEnemy != null; }
    }

    public Enemy EnemyKilledLum { get; private set; }

    /// <summary>
    /// _isGotOut asks the next UpdateFrame to move the bounds back to the character body.
    /// _newGameInit makes the first frame after InitNewGame skip that, so the relocation happens
    /// one frame later.
    /// </summary>
    private bool _isGotOut;
    private bool _newGameInit;
    public float EnemySpeedDec;

    public Vector2 ShakeRandomConstants;
    public float ShakeFrequency;

    public Vector2 RotateRandomConstants;

    private float leftSpawnPosX;
    private float rightSpawnPosX;
    public float slowDownForceRadius;
    public float slowDownForceMax;
    public float maxRecoilForceRadius;
    public float minRecoilForceRadius;
    public float recoilForceRadius;

    /// <summary>
    /// Width of the band between the recoil and slow-down radii, used as the divisor of the
    /// slow-down falloff. Only InitNewGame sets it, so radius changes apply from the next round.
    /// </summary>
    private float distBetweenRecoilAndSlowDown;
    /// <summary>
    /// Parent saved in Awake so PreInitNewGame can reattach the character after it has been
    /// parented to enemies or detached.
    /// </summary>
    private Transform _parentObject;
    private CharacterGenericScript charGeneric;

    // fever mode
    private int _curFeverPoints;
    private bool _isInFeverMode;
    public float feverModeRadius;
    public int feverModeStarNeeded;
    public float feverModeDuration;
    public float feverFinishTime;
    public float extraTimeForEachLifeSpark;
    /// <summary>
    /// Fever seconds left. It is reset to feverModeDuration when a fever starts and raised by
    /// extraTimeForEachLifeSpark for each point gained during it.
    /// </summary>
    private float _remFeverTime;
    public bool isFirstFeverMode;
    /// <summary>
    /// Cleared by PauseFeverMode to halt the fever countdown without ending the fever.
    /// </summary>
    private bool _feverModeActive;
    // tutorial
    private float _remGetOutOfTime;



    /// <summary>
    /// Reads the spawn limits and the shared helper once; every later spawn and relocation uses
    /// these cached values.
    /// </summary>
    private void Awake()
    {
        leftSpawnPosX = Accessor.CharacterSpawnLeft.transform.position.x;
        rightSpawnPosX = Accessor.CharacterSpawnRight.transform.position.x;
        charGeneric = Accessor.CharacterGenericScript;
        _parentObject = transform.parent;
    }

    public void UpdateFrame()
    {
        // Check is lum killed or got out
        if (_isGotOut && !_newGameInit)
        {
            // Hands the character body's bounds to RelocateBounds now that the character is out in
            // the open; clearing the flag limits this to one frame per exit.
            charGeneric.RelocateBounds(charGeneric.lumBodyRenderer.bounds, gameObject);
            _isGotOut = false;
        }

        // if gameInitialized
        if (_newGameInit)
        {
            _newGameInit = false;
        }

        CheckInput();
    }

    public void LateUpdateFrame()
    {
        // Contact checks run only while a round is being played, so the tutorial and other states
        // never end the game by contact.
        if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
        {
            // check lum char intersect with enemies
            CheckIntersectionWithEnemies();
        }
    }

    /// <summary>
    /// Keyboard shortcuts. A enters the first enemy in enemiesInBounds through GestureComparer and
    /// is skipped when that list is empty. D ends the game with GameOverReason.Time, and O marks
    /// the current objective done.
    /// </summary>
    private void CheckInput()
    {
        if (Input.GetKeyDown(KeyCode.A) && Accessor.EnemyCollector.enemiesInBounds.Count > 0)
        {
            Accessor.GestureComparer.GetIntoFoundEnemy(Accessor.EnemyCollector.enemiesInBounds[0]);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            Accessor.StageManagerScript.GameOver(GameOverReason.Time);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            Accessor.ObjectiveManagerScript.isObjectiveCompleted = true;
        }
    }

    /// <summary>
    /// Entering from outside refills the get-out timer, while jumping from another enemy only adds
    /// GetInTimerBonus to what is left. The returned _prevEnemy is already current because
    /// GetIntoEnemy runs up to its first yield inside StartCoroutine: from outside it is null, and
    /// from another enemy it is the one just left. If the target is inactive, nothing starts and
    /// the old _prevEnemy is returned.
    /// </summary>
    public Enemy CheckAndGetIntoEnemy(Enemy enemy)
    {
        // If character out of the enemy
        if (!IsInEnemy)
        {
            ResetTimer(); // timer setup
            GetIntoEnemyFromOutside(enemy); // get into enemy

            return _prevEnemy;
        }

        TimerBonus();
        GetIntoEnemyFromAnother(enemy); // get into clicked enemy

        return _prevEnemy;
    }

    public void GetIntoEnemyFromOutside(Enemy enemy)
    {
        if (enemy.gameObject.activeSelf)
        {
            Accessor.SoundManagerScript.InitImpoldeSounds();
            // Particles are placed from the previous enterable, which is read before GetIntoEnemy
            // replaces it.
            Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(charGeneric.RelocateExplodeParticles(GetPrevEnterable()));
            StartCoroutine(GetIntoEnemy(enemy));
            Accessor.ComboManagerScript.StartComboFromOutSide();

            // The stay limit starts only on entry from outside; jumps between enemies keep the
            // running countdown. It must start after GetIntoEnemy so that IsInEnemy is already
            // true. If _remGetOutOfTime is zero or less, the loop is skipped and the character is
            // pushed out within this same call.
            StartCoroutine(CountEnemyTimer());
        }
    }

    public void GetIntoEnemyFromAnother(Enemy enemy)
    {
        if (enemy.gameObject.activeSelf)
        {
            // Clearing the flag ends the old host's shake on its next frame. The new shake starts
            // only two frames later in GetIntoEnemy, so the old loop sees false first.
            _canShakeEnemy = false;

            StartCoroutine(GetIntoEnemy(enemy));

            Accessor.ComboManagerScript.ContinueCombo();
        }
    }

    /// <summary>
    /// Runs synchronously up to the first yield, so parenting, the swap of _prevEnemy and
    /// _curParentEnemy, the particles and the pushes all happen inside the StartCoroutine call. The
    /// material, the next direction and the shake follow over the next two ends of frame.
    /// </summary>
    public IEnumerator GetIntoEnemy(Enemy enemy)
    {
        _curEnemyPos = enemy.transform.position;

        Accessor.CharacterGenericScript.lumPrefab.SetActive(false);

        // Implode position adjustment
        var newEnemyPosition = enemy.transform.position;
        // Moves the enemy to the character's depth so that, once parented with a zero local
        // position, the character sits at the enemy's centre without a jump in z.
        newEnemyPosition.z = transform.position.z;
        enemy.transform.position = newEnemyPosition;

        transform.parent = enemy.transform;

        if (_isInFeverMode)
        {
            Accessor.ShakerScript.SetShaker(Vector3.zero, new Vector3(1,1,0), 0.03f, 0f, 0.07f, 2 );
        }
        
        // Passes the new enemy's interface together with GetCurEnterable. Because _curParentEnemy
        // has not changed yet, GetCurEnterable returns the enemy being left, or null when entering
        // from outside.
        charGeneric.SetJumpLine(enemy.GetInterface(), GetCurEnterable());
        
        transform.localPosition = Vector3.zero;
        // The old host becomes _prevEnemy. CheckIntersectionWithEnemies ignores it, so the enemy
        // just left can't kill the character as it departs.
        _prevEnemy = _curParentEnemy;
        _curParentEnemy = enemy;

        if (_curParentEnemy.isSeenByPlayer)
        {
            _curParentEnemy.CharEntered();
        }

        if (_prevEnemy != null)
        {
            _prevEnemy.ExplodeParticle();
        }

        _curParentEnemy.ImplodeParticle();

        var enemyBounds = enemy.bodyObject.renderer.bounds;

        charGeneric.RelocateBounds(enemyBounds, enemy.gameObject);

        // Outside fever, nearby enemies are pushed or slowed; during fever, enemies in the same
        // recoil zone are destroyed instead.
        if (!_isInFeverMode)
        {
            PushEnemies();
        }
        else
        {
            KillEnemiesInFeverMode();
        }

        yield return new WaitForEndOfFrame();

        enemy.SetMaterial(charGeneric.WhiteMaterial);

        charGeneric.nextDirection = enemy.GetNextDirection();

        yield return new WaitForEndOfFrame();

        ExposeEnemyWLight(enemy);
    }

    /// <summary>
    /// The host is killed through InstantKill while _curParentEnemy still points to it, and only
    /// then are the references cleared. The combo counter restarts and the get-out timer is
    /// refilled for the next entry.
    /// </summary>
    public void GetOutOfEnemy(KillType killType)
    {
        _canShakeEnemy = false;
        charGeneric.lumPrefab.SetActive(true);

        charGeneric.SetCharDirection();

        transform.parent = null;
        transform.localEulerAngles = Vector3.zero;

        // kill the entered enemy
        Accessor.EnemyCollector.InstantKill(_curParentEnemy, killType);

        Accessor.ComboManagerScript.InitComboNumber();

        _prevEnemy = null;
        _curParentEnemy = null;
        // Picked up by the next UpdateFrame, which moves the bounds back to the character body.
        _isGotOut = true;

        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // move lum body out
        
        Accessor.CharacterGenericScript.MoveLumBack(true);

        // reset timer
        ResetTimer();
    }

    /// <summary>
    /// For each other enemy in the slow-down zone around the host, one close enough to be in the
    /// recoil zone is thrown back and excluded from contact checks. One that is only in the outer
    /// band is slowed according to its distance.
    /// </summary>
    private void PushEnemies()
    {
        foreach (var enemy in Accessor.EnemyCollector.enemiesInGame)
        {
            if (enemy.gameObject.GetInstanceID() != _curParentEnemy.gameObject.GetInstanceID())
            {
                if (Utilities.InAreaAccordingToBounds(_curParentEnemy.bodyMeshRenderer.bounds, slowDownForceRadius,
                    enemy.bodyMeshRenderer.bounds))
                {
                    // Positive when the enemy's centre lies left of the host's. That case picks
                    // DirectionEnum.Right, with borders measured from the host's left edge; zero
                    // or negative picks Left and the right edge.
                    var xDif = _curParentEnemy.bodyMeshRenderer.bounds.center.x - enemy.bodyMeshRenderer.bounds.center.x;

                    if (Utilities.InAreaAccordingToBounds(_curParentEnemy.bodyMeshRenderer.bounds, recoilForceRadius, enemy.bodyMeshRenderer.bounds))
                    {
                        // Enemies recorded here are skipped by CheckIntersectionWithEnemies until
                        // their recoil ends, so a push never counts as touching the character.
                        Accessor.EnemyCollector.enemiesInRecoilArea.Add(enemy.gameObject);

                        DirectionEnum recoilDir;
                        float recoilBorder;
                        float slowBorder;

                        if (xDif > 0)
                        {
                            recoilDir = DirectionEnum.Right;
                            recoilBorder = _curParentEnemy.widestMeshRenderer.bounds.min.x - recoilForceRadius;
                            slowBorder = _curParentEnemy.bodyMeshRenderer.bounds.min.x - slowDownForceRadius;
                        }
                        else
                        {
                            recoilDir = DirectionEnum.Left;
                            recoilBorder = _curParentEnemy.bodyMeshRenderer.bounds.max.x + recoilForceRadius;
                            slowBorder = _curParentEnemy.bodyMeshRenderer.bounds.max.x + slowDownForceRadius;

                        }

                        enemy.Recoil(recoilBorder, slowBorder, recoilDir);
                    }
                    else
                    {
                        // Clamps the distance to the slow-down radius so the power never exceeds
                        // 1. Example with slowDownForceRadius 10 and recoilForceRadius 4, a band
                        // of 6: |xDif| 7 gives 1 - 3/6 = 0.5, and |xDif| of 10 or more gives 1.
                        if (xDif > slowDownForceRadius)
                        {
                            xDif = slowDownForceRadius;
                        }
                        else if (-xDif > slowDownForceRadius)
                        {
                            xDif = -slowDownForceRadius;
                        }
                        var slowForcePower = 1f - (slowDownForceRadius - Mathf.Abs(xDif)) / distBetweenRecoilAndSlowDown;

                        enemy.SlowDown(slowForcePower);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects every other enemy inside the recoil zone and hands them to ExplosionManager in one
    /// batch after the loop, so enemiesInGame isn't changed while it is enumerated. Enemies only in
    /// the outer band are left alone, and each collected enemy also goes into enemiesInRecoilArea
    /// so contact checks skip it.
    /// </summary>
    private void KillEnemiesInFeverMode()
    {
        var enemiesToKill = new List<Enemy>();
        foreach (var enemy in Accessor.EnemyCollector.enemiesInGame)
        {
            if (enemy.gameObject.GetInstanceID() != _curParentEnemy.gameObject.GetInstanceID())
            {
                if (Utilities.InAreaAccordingToBounds(_curParentEnemy.bodyMeshRenderer.bounds, slowDownForceRadius,
                    enemy.bodyMeshRenderer.bounds))
                {
                    if (Utilities.InAreaAccordingToBounds(_curParentEnemy.bodyMeshRenderer.bounds, recoilForceRadius,
                        enemy.bodyMeshRenderer.bounds))
                    {
                        Accessor.EnemyCollector.enemiesInRecoilArea.Add(enemy.gameObject);

                        enemiesToKill.Add(enemy);
                    }
                }
            }
        }

        Accessor.ExplosionManagerScript.ExplodeEnemies(enemiesToKill);
    }

    /// <summary>
    /// Ends any fever: hides the eyes, switches off the fever visuals and zeroes the points.
    /// Clearing _isInFeverMode also makes a running WaitForFeverModeFinish leave its loop on its
    /// next frame.
    /// </summary>
    public void InitFeverMode()
    {
        RemoveEyes();
        InitFeverRenderers(false);
        _isInFeverMode = false;
        ResetFeverPoints();
    }

    public void ResetFeverPoints()
    {
        _curFeverPoints = 0;
    }

    /// <summary>
    /// Works only in Survival stages. Outside fever, each point raises the eye alpha to points
    /// divided by feverModeStarNeeded, tinted over 0.2 s; for example, the third of 5 gives 0.6.
    /// Reaching exactly the needed count starts fever. During fever, a point adds
    /// extraTimeForEachLifeSpark seconds instead.
    /// </summary>
    public void IncreaseFeverPoint()
    {
        if (Accessor.StageManagerScript.curStageType == StageTypeEnum.Survival)
        {
            if (!_isInFeverMode)
            {
                // Increase the power
                _curFeverPoints++;
                var powerAmount = (float)_curFeverPoints / feverModeStarNeeded;
					
                var lumColor = charGeneric.LumEyes.color;
                lumColor.a = 1*powerAmount;

                // StartCoroutine can't run on an inactive object, so the tint is skipped then
                // while the point still counts.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(
                        Utilities.TintVertexColor(charGeneric.LumEyes, 0.2f, charGeneric.LumEyes.color,
                            lumColor));
                }

                if (_curFeverPoints == feverModeStarNeeded)
                {
                    if (Accessor.TutorialManagerScript.isFirstFeverEver)
                    {
                        Accessor.TutorialManagerScript.CheckActivateFeverTutorial();
                    }
                    _feverModeActive = true;
                    _isInFeverMode = true;
                    InitFeverRenderers(true);
                    StartCoroutine(WaitForFeverModeFinish());
                }
            }
            else
            {
                _remFeverTime += extraTimeForEachLifeSpark;
            }
        }
    }

    /// <summary>
    /// Counts fever time only while playing or in the tutorial, and only while not paused. Dividing
    /// scaled deltaTime by timeScale gives real seconds, so 0.01 at timeScale 0.5 removes 0.02. The
    /// eye fade starts once the time left drops below feverFinishTime, and the glow animation
    /// starts on the first counting frame. Leaving the loop, whether by timeout or because
    /// _isInFeverMode was cleared elsewhere, turns fever off.
    /// </summary>
    private IEnumerator WaitForFeverModeFinish()
    {
        var isFeverAnimStarted = false;
        var isFeverStartedToDecrease = false;
        _remFeverTime = feverModeDuration;
        while (_isInFeverMode && _remFeverTime > 0f)
        {
            if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
            {
                if (_feverModeActive)
                {

                    _remFeverTime -= Time.deltaTime / Time.timeScale;
                }
                if (_remFeverTime < feverFinishTime && !isFeverStartedToDecrease)
                {
                    isFeverStartedToDecrease = true;
                    StartCoroutine(Utilities.FadeVertexColor(charGeneric.LumEyes, feverFinishTime, charGeneric.LumEyes.color.a, 0f));
                }
                if (!isFeverAnimStarted)
                {
                    StartFeverAnimation();
                    isFeverAnimStarted = true;
                }
            }

            yield return null;
        }

        RemoveEyes();

        InitFeverRenderers(false);
        _isInFeverMode = false;
        _curFeverPoints = 0;
    }

    public void PauseFeverMode()
    {
        _feverModeActive = false;
    }

    public void ResumeFeverMode()
    {
        _feverModeActive = true;
    }

    /// <summary>
    /// Starts four glow sprite animations, each coroutine owned by that sprite's own component
    /// rather than by this one.
    /// </summary>
    private void StartFeverAnimation()
    {
        charGeneric.LumFeverGlowAdd.StartCoroutine(Utilities.ScaleSpriteAndFade(
            charGeneric.LumFeverGlowAdd,
            0.75f, 0f,
            1.2f, 1.0f,
            0f, 0.1f, 0f));
        charGeneric.LumFeverGlow.StartCoroutine(Utilities.ScaleSpriteAndFade(
            charGeneric.LumFeverGlow,
            0.75f, 0f,
            1.3f, 1.0f,
            0f, 0.1f, 0f));
        charGeneric.LumFeverGlowSmall.StartCoroutine(Utilities.ScaleSpriteAndFade(
            charGeneric.LumFeverGlowSmall,
            0.75f, 0f,
            1.3f, 1.0f,
            0f, 0.1f, 0.15f));
        charGeneric.LumFeverRing.StartCoroutine(Utilities.ScaleSpriteAndFade(
            charGeneric.LumFeverRing,
            0.75f, 0f,
            1.3f, 1f,
            0f, 0.1f, 0.15f));
    }

    /// <summary>
    /// Shows or hides the three fever glow sprites. While a round is being played, turning fever on
    /// sets the aura time to 1 s and both walk animations to speed 1.2. Every other case restores
    /// the selected colour at alpha 0.23, an aura time of 2 s and walk speed 0.5.
    /// </summary>
    private void InitFeverRenderers(bool curState)
    {
        charGeneric.LumFeverGlow.renderer.enabled = curState;
        charGeneric.LumFeverGlow.gameObject.SetActive(curState);
        charGeneric.LumFeverGlowSmall.renderer.enabled = curState;
        charGeneric.LumFeverGlowSmall.gameObject.SetActive(curState);
        charGeneric.LumFeverGlowAdd.renderer.enabled = curState;
        charGeneric.LumFeverGlowAdd.gameObject.SetActive(curState);
      
				if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring)
				{
					if (curState)
					{
						charGeneric.AuraSecondsToMax = 1f;
						charGeneric.lumPrefab.animation["walk"].normalizedSpeed = 1.2f;
						charGeneric.lumPrefab.animation["walk_mirror"].normalizedSpeed = 1.2f;
					}
					else
					{
						var currentColor = Accessor.ColorManagerScript.selectedColor;
						currentColor.a = 0.23f;
						charGeneric.lumGlowSprite.color = currentColor;
						charGeneric.AuraSecondsToMax = 2f;
						charGeneric.lumPrefab.animation["walk"].normalizedSpeed = 0.5f;
						charGeneric.lumPrefab.animation["walk_mirror"].normalizedSpeed = 0.5f;
					}
				}
				else
				{
					var currentColor = Accessor.ColorManagerScript.selectedColor;
					currentColor.a = 0.23f;
					charGeneric.lumGlowSprite.color = currentColor;
					charGeneric.AuraSecondsToMax = 2f;
					charGeneric.lumPrefab.animation["walk"].normalizedSpeed = 0.5f;
					charGeneric.lumPrefab.animation["walk_mirror"].normalizedSpeed = 0.5f;
				}
    }

    /// <summary>
    /// Makes the eyes fully transparent while keeping their colour channels.
    /// </summary>
    private void RemoveEyes()
    {
        var tmpEyeColor = charGeneric.LumEyes.color;
        tmpEyeColor.a = 0f;
        charGeneric.LumEyes.color = tmpEyeColor;
    }


    private void UpdateDistBetweenRecoilAndSlowDownBounds()
    {
        distBetweenRecoilAndSlowDown = slowDownForceRadius - recoilForceRadius;
    }

    /// <summary>
    /// Frozen enemies and those in enemiesInRecoilArea are skipped. Inside a host, the host's
    /// widest bounds are tested against every enemy except the host and the one just left; outside,
    /// the character body's bounds are used. Each hit records the enemy in EnemyKilledLum and calls
    /// GameOver with GameOverReason.Enemy.
    /// </summary>
    private void CheckIntersectionWithEnemies()
    {
        var enemiesInGame = Accessor.EnemyCollector.enemiesInGame.Where(val => !val.isFrozen);

        foreach (var enemy in enemiesInGame)
        {
            if (Accessor.EnemyCollector.enemiesInRecoilArea.Contains(enemy.gameObject)) continue; // Already recoiled

            // Avoid character kill on intersect with the entered enemy
            if (IsInEnemy)
            {
                if (enemy.gameObject.GetInstanceID() != _curParentEnemy.gameObject.GetInstanceID())
                    // Character cant intersect with current entered enemy. 
                    // Because we will be giving prevEnemy or null object to the GetInstanceID() method.
                {
                    if (_prevEnemy == null || _prevEnemy.gameObject.GetInstanceID() != enemy.gameObject.GetInstanceID())
                        //Black holes shouldnt intersect with char on getting out state
                    {
                        if (Utilities.Intersects(_curParentEnemy.widestMeshRenderer.bounds,
                            enemy.widestMeshRenderer.bounds))
                        {
                            EnemyKilledLum = enemy;
                            Accessor.StageManagerScript.GameOver(GameOverReason.Enemy);
                        }
                    }
                }
            }
            else
            {
                if (Utilities.Intersects(charGeneric.lumBodyRenderer.bounds,
                    enemy.widestMeshRenderer.bounds))
                {
                    EnemyKilledLum = enemy;
                    Accessor.StageManagerScript.GameOver(GameOverReason.Enemy);
                }
            }
        }
    }

    /// <summary>
    /// Places the character for a new round before it appears. By default x is random between the
    /// two spawn markers. With spawnFromPrevPos, the direction comes from the boss-stage character
    /// unless one is given. x then comes from givenSpawnPosX, or, when that is 0, from the current
    /// x in Survival or the saved boss-stage x in a boss stage. Other stage types keep the random
    /// x.
    /// </summary>
    public void PreInitNewGame(bool spawnFromPrevPos = false, float givenSpawnPosX =0 , DirectionEnum givenDirectionEnum = DirectionEnum.None)
    {
        transform.parent = _parentObject;
        gameObject.SetActive(true);

        // Read before any move so a Survival respawn can reuse it.
        var charPosX = transform.position.x;
        var charPrevDirection = Accessor.BossStageMainManagerScript.curCharacterBossScript.bossStageDirection;

        // Char position preinit
        var charPos = GenerateSpawnPos();

        // A running tutorial always respawns at x 15, overriding the arguments.
        if (Accessor.TutorialManagerScript.isTutorialActive && Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
        {
            spawnFromPrevPos = true;
            givenSpawnPosX = 15f;
        }
        
        if (spawnFromPrevPos)
        {
            if (givenDirectionEnum == DirectionEnum.None)
            {
                charGeneric.SetCharDirection(charPrevDirection);
            }
            else
            {
                charGeneric.SetCharDirection(givenDirectionEnum);
            }

            if (Accessor.StageManagerScript.curStageType == StageTypeEnum.Survival)
            {
                // A 0 means no x was given, so x 0 itself can't be requested.
                if (givenSpawnPosX == 0)
                {
                    charPos.x = charPosX;
                }
                else
                {
                    charPos.x = givenSpawnPosX;
                }

            }
            else if (Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
            {
                if (givenSpawnPosX == 0)
                {
                    charPos.x = Accessor.BossStageMainManagerScript.curCharacterBossScript.bossStagePos.x;
                }
                else
                {
                    charPos.x = givenSpawnPosX;
                }
            }
        }

        transform.position = charPos;
        // Body and glow stay hidden until WaitForCharacterSpawn shows them.
        charGeneric.lumPrefab.SetActive(false);
        charGeneric.LumGlow.SetActive(false);

        InitFeverMode();
    }

    /// <summary>
    /// Waits for the spawn effect, then faces the character toward the side it stands on unless the
    /// previous direction is kept: x 3 turns Right, while x -3 or 0 turns Left. Afterwards the
    /// character is free, flagged as just out, fever is cleared and the push band is recomputed.
    /// </summary>
    public IEnumerator InitNewGame(bool spawnFromPrevDirection = false)
    {
        yield return StartCoroutine(WaitForCharacterSpawn());

        if (!spawnFromPrevDirection)
        {
            if (transform.position.x > 0)
            {
                charGeneric.nextDirection = DirectionEnum.Right;
            }
            else
            {
                charGeneric.nextDirection = DirectionEnum.Left;
            }
        }
        StartTimer();
        charGeneric.SetCharDirection();

        transform.parent = null;
        _curParentEnemy = null;
        _isGotOut = true;
        _newGameInit = true;
        _curFeverPoints = 0;
        _isInFeverMode = false;
        isFirstFeverMode = Accessor.TutorialManagerScript.isFirstFeverEver;

        UpdateDistBetweenRecoilAndSlowDownBounds();
    }

    private Vector3 GenerateSpawnPos()
    {
        var initCharacterPos = charGeneric.initCharacterPos;
        initCharacterPos.x = UnityEngine.Random.Range(rightSpawnPosX, leftSpawnPosX);
        return initCharacterPos;
    }

    public DirectionEnum GetNextDirection()
    {
        return charGeneric.nextDirection;
    }

    /// <summary>
    /// Fades the glow from 0 back to its current alpha over LumGlowFadeTime while the birth effect
    /// plays, then shows the body after LumBirthTime, which WaitForSeconds measures in scaled time.
    /// </summary>
    private IEnumerator WaitForCharacterSpawn()
    {
        var color = charGeneric.lumGlowSprite.color;
        var glowAlpha = color.a;
        
        color.a = 0f;
        charGeneric.lumGlowSprite.color = color;
        charGeneric.LumGlow.SetActive(true);

        StartCoroutine(Utilities.FadeVertexColor(charGeneric.lumGlowSprite, Accessor.SurvivalStageSettingsScript.LumGlowFadeTime, 0f, glowAlpha));

        Accessor.ParticleManagerScript.Activate_Lum_FX_Birth(transform.position);

        yield return new WaitForSeconds(Accessor.SurvivalStageSettingsScript.LumBirthTime);

        charGeneric.lumPrefab.SetActive(true);
    }

    /// <summary>
    /// Deactivating this object also stops every coroutine started on it, such as the timers and
    /// the fever countdown. The host enemy, if any, is hidden along with it.
    /// </summary>
    public void GameOver(bool isLumDead)
    {
        if (isLumDead)
        {
            Accessor.ParticleManagerScript.Activate_Lum_Death_Explode(transform.position);
        }

        if (_curParentEnemy != null)
        {
            _curParentEnemy.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }

        Accessor.JumpLineScript.ResetLineRenderer();

        StopTimer();
    }
		
    /// <summary>
    /// Decrements _getOutEnemytimer in real seconds while playing or in the tutorial and reports
    /// true once it reaches zero. It returns false whenever the timer is stopped.
    /// </summary>
    private bool ShouldEnemyGetOut()
    {
        if (isTimerActive)
        {
            if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
            {
                _getOutEnemytimer -= Time.deltaTime * 1f / Time.timeScale;
            }

            if (_getOutEnemytimer <= 0)
            {
                return true;
            }
        }

        return false;
    }

    public void StopTimer()
    {
        isTimerActive = false;
    }

    public void StartTimer()
    {
        isTimerActive = true;
    }

    /// <summary>
    /// Captures the speed before ResetSpeed, then sets it scaled by EnemySpeedDec; for example, 4
    /// with 0.5 gives 2.
    /// </summary>
    public void ExposeEnemyWLight(Enemy enemy)
    {
        var enemySpeed = enemy.moveSpeed;
        enemy.ResetSpeed();
        enemy.SetMoveSpeed(enemySpeed * EnemySpeedDec);
        // StartCoroutine can't run on an inactive object.
        if (gameObject.activeInHierarchy)
        {
            _canShakeEnemy = false;
            StartCoroutine(ShakeEnemy(enemy));
        }
    }

    //*** SHAKE EFFECT ***/

    bool _canShakeEnemy;

    /// <summary>
    /// Wobbles the host's child carriers, reading their scale and rotation from the first one. Each
    /// period alternates a random offset with one that returns to scale 1 and the starting x
    /// rotation. The loop ends when _canShakeEnemy is cleared or i reaches TotalGetOutTime. Because
    /// i grows by deltaTime/TotalGetOutTime, that takes TotalGetOutTime squared seconds, so 3 gives
    /// 9.
    /// </summary>
    private IEnumerator ShakeEnemy(Enemy enemy)
    {
        var i = 0.0f;
        var delta = 0.0f;
        var step = 1.0f / TotalGetOutTime;
        // delta grows by deltaTime/ShakeFrequency, and a period ends once it reaches
        // ShakeFrequency, so ShakeFrequency 0.5 gives periods of 0.25 s. delta/ShakeFrequency then
        // runs from 0 to 1 as the lerp factor.
        var stepDelta = (float)(1d / ShakeFrequency);

        var startScale = enemy.ChildCarrierList[0].localScale;
        var endScale = UnityEngine.Random.Range(ShakeRandomConstants.x, ShakeRandomConstants.y);

        var startRotation = enemy.ChildCarrierList[0].rotation.eulerAngles;
        var defaultRotation = enemy.ChildCarrierList[0].rotation.eulerAngles;
        var endRotation = UnityEngine.Random.Range(RotateRandomConstants.x, RotateRandomConstants.y);

        var isEndScaleRandom = true;
        var isEndRotationRandom = true;
        _canShakeEnemy = true;

        while (i < TotalGetOutTime && _canShakeEnemy)
        {
            i += step*Time.deltaTime;
            delta += stepDelta*Time.deltaTime;

            if (delta >= ShakeFrequency)
            {
                startScale = enemy.ChildCarrierList[0].localScale;
                startRotation = enemy.ChildCarrierList[0].rotation.eulerAngles;

                if (isEndScaleRandom)
                {
                    // This offset lands exactly on scale 1, since start x plus (1 - start x) is 1.
                    endScale = 1 - enemy.ChildCarrierList[0].localScale.x;
                    isEndScaleRandom = false;
                }
                else
                {
                    endScale = UnityEngine.Random.Range(ShakeRandomConstants.x, ShakeRandomConstants.y);
                    isEndScaleRandom = true;
                }

                if (isEndRotationRandom)
                {
                    // Offset back to the rotation recorded when the shake began.
                    endRotation = defaultRotation.x - enemy.ChildCarrierList[0].rotation.eulerAngles.x;
                    isEndRotationRandom = false;
                }
                else
                {
                    endRotation = UnityEngine.Random.Range(RotateRandomConstants.x, RotateRandomConstants.y);
                    isEndRotationRandom = true;
                }
                // Carries the overshoot into the next period instead of dropping it.
                delta %= ShakeFrequency; // reset delta
            }
            
            var nextScale = Mathf.Lerp(startScale.x, (startScale.x + endScale), ((1f/ShakeFrequency)*delta));
            enemy.ScaleChildCarriers(nextScale);

            var nextRotation = Mathf.Lerp(startRotation.x, (startRotation.x + endRotation), ((1f / ShakeFrequency) * delta));
            enemy.RotateChildCarriers(nextRotation);

            yield return null;
        }
    }

    /// <summary>
    /// Counts down _remGetOutOfTime, set by SetRemGetOutOfTime, in real seconds while playing or in
    /// the tutorial. It stops without acting if the timer is stopped or the character has already
    /// left. Otherwise, when time runs out, it forces an exit with KillType.ByTime.
    /// </summary>
    private IEnumerator CountEnemyTimer()
    {
        while (_remGetOutOfTime > 0 && isTimerActive && IsInEnemy)
        {
            if (Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring || Accessor.GameStateScript.CurGameState == GameStateEnum.Tutorial)
            {
                _remGetOutOfTime -= Time.deltaTime /Time.timeScale;
            }
            yield return null;
        }

        if (isTimerActive && IsInEnemy)
        {
            GetOutOfEnemy(KillType.ByTime);
        }
    }

    public void SetRemGetOutOfTime(float remTime)
    {
        _remGetOutOfTime = remTime;
    }

    #region  TIMER CODES

    private void ResetTimer()
    {
        _getOutEnemytimer = TotalGetOutTime;
    }

    private void TimerBonus()
    {
        _getOutEnemytimer += GetInTimerBonus;
    }


    #endregion

    /// <summary>
    /// Null when the character is outside every enemy.
    /// </summary>
    public IEnterable GetCurEnterable()
    {
        if (_curParentEnemy != null)
        {
            return _curParentEnemy.GetInterface();
        }

        return null;
    }

    public IEnterable GetPrevEnterable()
    {
        if (_prevEnemy != null)
        {
            return _prevEnemy.GetInterface();
        }

        return null;
    }

    public Vector3 GetCurParentPos()
    {
        return _curEnemyPos;
    }
}

/*
 * Frost bonus that raises a strip of ice tiles around the character and, for a fixed time, holds
 * still each enemy whose bounds fall within the strip's reach. StartBonusMode sets isActive,
 * starts the WaitForBonusFinish timer and calls UseBonus, which lays out the strip, eases it into
 * view and starts the per-frame UseFreeze loop. The tiles are pooled once in Awake under the
 * FreezeParent child of the bonus manager. FinishBonusMode stops the loop, releases frozen enemies
 * still in play and eases the strip back before hiding it; starting while already active goes
 * through RestartBonusMode instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
///     The concrete class that is derived from Bonus class
///     It is related to Freeze Bonus Type, it freezes the enemy.
/// </summary>
public class FreezeBonus : Bonus
{
    bool isActive;
    public float freezeTime;

    public GameObject freezeObjectPrefab;
    public GameObject freezeLeft;
    public GameObject freezeRight;

    public int maxFreezeObjectCount;
    public int freezeRadius;
    public int baseFreezeRadius = 5;

    public int extraRadiusPerLevel;

    Transform FreezeBonusParent;

    /// <summary>
    /// Enemies currently held by this bonus; filled and pruned by UseFreeze each frame and walked
    /// on finish or restart to release them.
    /// </summary>
    List<Enemy> frozenEnemies;
    Vector3 _spawnPos;
    Vector3 _targetPos;

    List<GameObject> _allFreezeObjects;
    List<GameObject> _activeFreezeObjects;


    float freezeobjectWidth;
    float freezeobjectHeight;
    float freezeEdgeWidthLeft;
    float freezeEdgeWidthRight;
    float effectRadius;
    /// <summary>
    /// Area around the character or its host enemy, fixed when the strip is laid out; it does not
    /// follow later movement.
    /// </summary>
    Bounds _freezeBounds;
    Vector3 _initPos;

    void Awake()
    {
        frozenEnemies = new List<Enemy>();
        bonusType = BonusTypeEnum.frost;
        InitFreezeObjects();
    }

    void InitFreezeObjects()
    {
        _allFreezeObjects = new List<GameObject>();
        _activeFreezeObjects = new List<GameObject>();
        FreezeBonusParent = Accessor.BonusManager.transform.FindChild("FreezeParent");
        freezeLeft = FreezeBonusParent.FindChild("FreezeObjectLeft").gameObject;
        freezeLeft.SetActive(false);
        freezeRight = FreezeBonusParent.FindChild("FreezeObjectRight").gameObject;
        freezeRight.SetActive(false);
        freezeEdgeWidthLeft = freezeLeft.renderer.bounds.size.x;
        freezeEdgeWidthRight = freezeRight.renderer.bounds.size.x;
        _initPos = FreezeBonusParent.transform.position;

        GameObject _temporaryObject;
        for (int i = 0; i < maxFreezeObjectCount; i++)
        {
            _temporaryObject = Instantiate(freezeObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            _temporaryObject.transform.parent = FreezeBonusParent;
            _temporaryObject.transform.localPosition = Vector3.zero;
            _temporaryObject.SetActive(false);
            _allFreezeObjects.Add(_temporaryObject);
            // Tile size is measured once from the first pooled copy and used for every tile's
            // spacing.
            if (i == 0)
            {
                freezeobjectWidth = _temporaryObject.renderer.bounds.size.x;
                freezeobjectHeight = _temporaryObject.renderer.bounds.size.y;
            }
        }
    }

    public override void SetPropertiesAcctoLvl()
    {
        BonusLevel = PlayerPrefs.GetInt("frost");
        // Level only widens the strip: freezeRadius is a tile count, e.g. 5 + 3 × 2 = 11 tiles,
        // and must not exceed maxFreezeObjectCount because it indexes the pool directly. Duration
        // stays at bonusBaseTime whatever the level.
        freezeRadius = baseFreezeRadius + (BonusLevel * extraRadiusPerLevel);
        bonusModeTime = bonusBaseTime;
    }

    public override void UseBonus()
    {
        SetFreezeObjects();
        StartCoroutine(Freeze());
        // Started by name so FinishBonusMode can stop it with StopCoroutine("UseFreeze").
        StartCoroutine("UseFreeze");
    }

    private IEnumerator UseFreeze()
    {
        frozenEnemies.Clear();
        while (isActive)
        {
            foreach (Enemy enemy in Accessor.EnemyCollector.enemiesInBounds)
            {
                if (!frozenEnemies.Contains(enemy))
                {
                    if (Accessor.CharacterScript.IsInEnemy)
                    {
                        // While the character rides inside an enemy, that host enemy is skipped so
                        // it keeps moving.
                        if (_freezeBounds.InAreaAccordingToBounds(effectRadius, enemy.bodyMeshRenderer.bounds) && enemy.gameObject.GetInstanceID() != Accessor.CharacterScript._curParentEnemy.gameObject.GetInstanceID())
                        {
                            enemy.isFrozen = true;
                            frozenEnemies.Add(enemy);
                        }
                    }
                    else
                    {
                        if (_freezeBounds.InAreaAccordingToBounds(effectRadius, enemy.bodyMeshRenderer.bounds))
                        {
                            enemy.isFrozen = true;
                            frozenEnemies.Add(enemy);
                        }
                    }
                }
            }
            // Freezing is reapplied every frame so newly added enemies stop and already frozen
            // ones stay stopped; then any enemy that has left the area is released and dropped
            // from the list.
            FreezeEnemies();
            CheckFrozenEnemies();
            yield return null;
        }
    }

    public override void SetShaker()
    {
    }

    public override void FinishBonusMode()
    {
        StopCoroutine("UseFreeze");
        Accessor.BonusManagerScript.FinishBonusMode(this);

        foreach (var enemy in frozenEnemies)
        {
            if (Accessor.EnemyCollector.enemiesInGame.Contains(enemy))
            {
                UnfreezeEnemy(enemy);
            }
        }
        StartCoroutine(UnFreeze());
    }

    void SetFreezeObjects()
    {
        Vector3 pos = FreezeBonusParent.position;
        pos.x = Accessor.Character.transform.position.x;
        pos.y = _initPos.y;
        FreezeBonusParent.position = pos;
        _spawnPos = pos;

        pos = Vector3.zero;
        // The strip starts one tile height below the parent so it can rise into view.
        pos.y -= freezeobjectHeight;
        // Tiles are centred on the parent: with freezeRadius 4, tile width 1 and edges 0.5 wide,
        // this edge sits at -2.25, tiles at -1.5, -0.5, 0.5 and 1.5, and the other edge ends at
        // 2.25.
        pos.x = -((freezeRadius / 2f * freezeobjectWidth) + (freezeEdgeWidthRight / 2f));
        freezeRight.transform.localPosition = pos;
        _activeFreezeObjects.Add(freezeRight);
        freezeRight.SetActive(true);

        pos.x += (freezeEdgeWidthRight + freezeobjectWidth) / 2f;

        for (int i = 0; i < freezeRadius; i++)
        {
            _allFreezeObjects[i].transform.localPosition = pos;
            pos.x += freezeobjectWidth;
            _allFreezeObjects[i].SetActive(true);
            _activeFreezeObjects.Add(_allFreezeObjects[i]);
        }

        pos.x -= (freezeobjectWidth / 2f);
        pos.x += freezeEdgeWidthLeft / 2f;
        freezeLeft.transform.localPosition = pos;
        _activeFreezeObjects.Add(freezeLeft);
        freezeLeft.SetActive(true);

        _targetPos = _spawnPos;
        // Freeze lifts the parent by one tile height less 0.4 above its spawn point.
        _targetPos.y += freezeobjectHeight - 0.4f;

        // Half the strip's width; with 4 tiles of width 1 this is 2.
        effectRadius = (freezeRadius * freezeobjectWidth) / 2f;
        Vector3 _center;
        Vector3 _size;
        if (Accessor.CharacterScript.IsInEnemy)
        {
            _center = Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.center;
            _size = Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds.size;
        }        
        else
        {
         _center = Accessor.CharacterGenericScript.transform.position;
         _size = Accessor.CharacterGenericScript.lumBounds.size;   
        }
        _freezeBounds = new Bounds(_center, _size);
    }

    IEnumerator Freeze()
    {
        var task = new Task(Utilities.EaseFuncPos(FreezeBonusParent.gameObject, _targetPos, 0, 1, 0f, freezeTime, Utilities.EaseOutCubic), true);
        yield return StartCoroutine(task.task.StartAndWait());
    }

    IEnumerator UnFreeze()
    {
        var task = new Task(Utilities.EaseFuncPos(FreezeBonusParent.gameObject, _spawnPos, 0, 1, 0f, freezeTime, Utilities.EaseOutCubic), true);
        yield return StartCoroutine(task.task.StartAndWait());

        // Iterates a copy because items are removed from the list inside the loop.
        foreach (var go in _activeFreezeObjects.ToList())
        {
            go.SetActive(false);
            _activeFreezeObjects.Remove(go);
        }
    }

    public override void StartBonusMode()
    {
        if(isActive)
        {
            RestartBonusMode();
        }
        else
        {
            isActive = true;
            StartCoroutine("WaitForBonusFinish");
            UseBonus();
        }
        Accessor.SoundManagerScript.PlayFreezeSound();
    }

    private IEnumerator WaitForBonusFinish()
    {
        // Uses the bonusModeTime set by SetPropertiesAcctoLvl, which must run first or the time
        // stays at its inspector value.
        yield return new WaitForSeconds(bonusModeTime);
        FinishBonusMode();
    }

    public override void RestartBonusMode()
    {
        // Stops the timer and UseFreeze; currently frozen enemies still in play are unfrozen here.
        StopAllCoroutines();
        foreach (var enemy in frozenEnemies)
        {
            if (Accessor.EnemyCollector.enemiesInGame.Contains(enemy))
            {
                UnfreezeEnemy(enemy);
            }
        }
        // Cleared so the StartBonusMode call below takes the fresh-start branch rather than
        // restarting again.
        isActive = false;
        StartBonusMode();
    }

    public void FreezeEnemies()
    {
        foreach (var enemy in frozenEnemies)
        {
            FreezeEnemy(enemy);
        }
    }
    public void CheckFrozenEnemies()
    {
        foreach(var enemy in frozenEnemies.ToList())
        {
            // Runs on a copy so enemies can be removed while iterating; a released enemy is picked
            // up again by UseFreeze if it re-enters the area.
            if (!_freezeBounds.InAreaAccordingToBounds(effectRadius, enemy.bodyMeshRenderer.bounds))
            {
                UnfreezeEnemy(enemy);
                frozenEnemies.Remove(enemy);
            }
        }
    }

    private void UnfreezeEnemy(Enemy enemy)
    {
        enemy.PlayAnimation();
        enemy.ResetSpeed();
        enemy.isFrozen = false;
    }

    private void FreezeEnemy(Enemy enemy)
    {
        enemy.isFrozen = true;
        enemy.StopAnimation();
        enemy.StopEnemy();
    }
}

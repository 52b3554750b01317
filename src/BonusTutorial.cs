/*
 * Runs a scripted bonus-collection tutorial as a chain of coroutines. BonusTutorialProgress spawns
 * enemyNumber enemies in a row and starts WaitForKillEnemy. The first enemy freezes the scene and
 * fades the UI in once it comes within enemyDistanceFromCharacter of the character. When the
 * player's success count changes, the remaining enemies leave the available list and an energize
 * bonus spawns at the character, watched by WaitForBonusToRise and WaitForPlayerBonusCollect.
 * After the bonus is collected, the enemies return, the hint drawing is removed and, four seconds
 * later, _playerPassedTutorial is set, which IsCompleted reports.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusTutorial : MonoBehaviour
{
    public float collectBonusTime;
    public float bonusDistanceFromTop;
    public float enemyDistanceFromCharacter;

    /// <summary>
    /// Set only at the end of WaitForPlayerBonusCollect; it ends the rise-wait loop and stops the
    /// hint from starting again.
    /// </summary>
    private bool _playerPassedTutorial;

    /// <summary>
    /// SpawnEnemy reads this to choose between the default spawn position with the pause-and-fade
    /// step and an offset position without it.
    /// </summary>
    private bool _isFirstEnemy;
    /// <summary>
    /// Position of the most recently spawned enemy; each later enemy is placed
    /// distanceBetwenCharacters further along x from it.
    /// </summary>
    private Vector3 _curSpawnPos;

    public float distanceBetwenCharacters;
    public int enemyNumber;

    private bool _isNewCollectable;
    private Vector3 _prevPos;

    /// <summary>
    /// Hint drawing created by ShowCollecting; its destruction ends one ShowCollecting cycle, and
    /// DeactivateShowCollecting destroys it.
    /// </summary>
    private GameObject tempDrawTutorialObject;

    private ICollectable _bonusCollectable;

    /// <summary>
    /// Enemies taken out of the available list after the first kill, and handed back to play by
    /// AddAllEnemiesToGame.
    /// </summary>
    private List<Enemy> _removedList;

    #region COLLECT BONUS TUTORIAL
    public IEnumerator BonusTutorialProgress()
    {
        _removedList = new List<Enemy>();
        _playerPassedTutorial = false;
        int characterEntered = 0;

        Accessor.CharacterScript.StopTimer();
        _isFirstEnemy = true;
        // Started before any spawn, so the kill count is sampled before an enemy can be killed.
        StartCoroutine(WaitForKillEnemy());

        for (int i = 0; i < enemyNumber; i++)
        {
            StartCoroutine(SpawnEnemy());
            // Spawn coroutines start 0.1 s apart, and later spawns use the offset position because
            // the flag is cleared after the first one. With enemyNumber 3, spawns start at 0, 0.1
            // and 0.2 s.
            yield return new WaitForSeconds(0.1f);
            _isFirstEnemy = false;
        }
    }

    public void RestartCollectBonusTutorial(bool isNewCollectable, Vector3 prevPos)
    {
        _isNewCollectable = isNewCollectable;
        _prevPos = prevPos;
        _bonusCollectable = Accessor.BonusManagerScript.ActiveBonusBubbleScript[0].GetInterface();
        DeactivateShowCollecting();
        // Started by name so that DeactivateShowCollecting can stop it with StopCoroutine(string).
        StartCoroutine("WaitForBonusToRise");
    }

    private IEnumerator SpawnEnemy()
    {
        if (_isFirstEnemy)
        {
            yield return StartCoroutine(
                Accessor.EnemyManagerScript.SpawnDefinedEnemy(
                    DirectionEnum.Right,
                    false,
                    false,
                    false,
                    Vector3.zero, false,
                    false,
                    BonusTypeEnum.blast)
            );
        }
        else
        {
            // Offsets from the last completed spawn: a previous x of 4 with
            // distanceBetwenCharacters 2 gives x 6.
            var nextSpawnPos = _curSpawnPos;
            nextSpawnPos.x += distanceBetwenCharacters;
            yield return StartCoroutine(
                Accessor.EnemyManagerScript.SpawnDefinedEnemy(
                    DirectionEnum.Right, 
                    false, 
                    false, 
                    false, 
                    nextSpawnPos, false, 
                    false, 
                    BonusTypeEnum.blast)
                );
        }
        // SpawnDefinedEnemy leaves the new enemy in lastSpawnedEnemy, which is read right after it
        // finishes.
        Enemy enemy = Accessor.EnemyManagerScript.lastSpawnedEnemy;
        _curSpawnPos = enemy.transform.position;

        // Moves the enemy's z in front of the UI fade layer so it stays visible when that layer
        // fades in.
        enemy.MoveInFrontOfUIFadeLayer();
        Accessor.EnemyManagerScript.AddToEnemiesInGame(enemy);

        if (_isFirstEnemy)
        {
            // First enemy only: pauses the player's life timer, then waits each frame until the
            // first enemy in bounds is within enemyDistanceFromCharacter.
            Accessor.PlayerScript.StopPlayerLifeTime();
            while (Accessor.EnemyCollector.enemiesInBounds.Count == 0 || Accessor.EnemyCollector.enemiesInBounds[0].distanceToCharacter > enemyDistanceFromCharacter)
            {
                yield return null;
            }
            // Skipped if the tutorial finished during the wait.
            if (!IsCompleted())
            {
                Accessor.CharacterGenericScript.MoveLumInFrontOfUIFadeLayer();
                enemy.StopEnemy();
                enemy.MoveInFrontOfUIFadeLayer();
                StopAllEnemies();
                StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.In, Accessor.TutorialManagerScript.fadeTime, FadeLayerReason.Tutorial));
                Accessor.TutorialManagerScript.ShowTutorialMessage(TutorialTextType.BonusTut);
            }
        }
        _isFirstEnemy = false;
    }

    private IEnumerator WaitForKillEnemy()
    {
        // Polls each frame until successCount differs from its value when this coroutine started.
        int prevKillCount = Accessor.PlayerScript.successCount;
        while (prevKillCount == Accessor.PlayerScript.successCount)
        {
            yield return null;
        }
        // Surviving enemies leave the available list and are remembered, so they can be restored
        // after the bonus is collected.
        RemoveAllEnemiesFromAvailableList();
        
        yield return new WaitForSeconds(1);
        Accessor.CharacterScript.GetOutOfEnemy(KillType.ByTime);
        Accessor.CharacterGenericScript.MoveLumInFrontOfUIFadeLayer();
        // The bonus is read back as the first active bubble after one fixed update, then brought
        // in front of the fade layer.
        Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.energize, Accessor.CharacterGenericScript.transform.position, true, Vector3.zero, Vector3.zero);
        yield return new WaitForFixedUpdate();
        _bonusCollectable = Accessor.BonusManagerScript.ActiveBonusBubbleScript[0].GetInterface();
        _bonusCollectable.MoveCollectableInFrontOfUIFadeLayer();
        // Both watchers run in parallel. One shows the hint once the bonus rises, and the other
        // ends the tutorial on collection.
        StartCoroutine("WaitForBonusToRise");
        StartCoroutine(WaitForPlayerBonusCollect());
        Accessor.PlayerScript.ResumePlayerLifeTime();
        Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.Character.transform);
    }

    private IEnumerator WaitForBonusToRise()
    {
        // Polls each frame until the bonus is within bonusDistanceFromTop of the top or the
        // tutorial is passed.
        while (_bonusCollectable.GetDistanceFromTop() > bonusDistanceFromTop && !_playerPassedTutorial)
        {
            yield return null;
        }
        if (!_playerPassedTutorial)
        {
            StartCoroutine("ActivateCollectBonusTutorial");
        }
    }

    private IEnumerator WaitForPlayerBonusCollect()
    {
        int prevBonusCount = Accessor.PlayerScript.bonusAmount;
        while (prevBonusCount == Accessor.PlayerScript.bonusAmount)
        {
            yield return null;
        }
        // Restores enemies, removes the hint and resets and resumes the life timer before the UI
        // fades back out.
        AddAllEnemiesToGame();
        DeactivateShowCollecting();
        Accessor.PlayerScript.ResetPlayerLifeTime();
        Accessor.PlayerScript.ResumePlayerLifeTime();
        StartCoroutine(Accessor.UIManagerScript.gameUIScript.screenBottomMessageScript.StopShowingMessage());
        StartCoroutine(Accessor.UIManagerScript.FadeUILayer(Fade.Out, Accessor.TutorialManagerScript.fadeTime, FadeLayerReason.Tutorial));
        Accessor.SmoothFollowScript.ChangeTargetTransform(Accessor.Character.transform);
        Accessor.CharacterGenericScript.MoveLumBack(true);
        // The tutorial counts as passed only four seconds after collection, so IsCompleted stays
        // false until then.
        yield return new WaitForSeconds(4);
        _playerPassedTutorial = true;
    }

    /// <summary>
    /// Stops all three hint coroutines by name. Only instances started with a string name are
    /// affected.
    /// </summary>
    public void DeactivateShowCollecting()
    {
        StopCoroutine("ActivateCollectBonusTutorial");
        StopCoroutine("ShowCollecting");
        StopCoroutine("WaitForBonusToRise");
        if (tempDrawTutorialObject != null)
        {
            Destroy(tempDrawTutorialObject);
        }
    }

    /// <summary>
    /// Freezes the bonus in place, then repeats ShowCollecting until this coroutine is stopped by
    /// name.
    /// </summary>
    private IEnumerator ActivateCollectBonusTutorial()
    {
        _bonusCollectable.SavePrevPos();
        _bonusCollectable.DisableRigidBody();
        while (true)
        {
            yield return StartCoroutine("ShowCollecting");
        }
    }

    private IEnumerator ShowCollecting()
    {
        // Each cycle creates the drawing at z drawingZ under this object; the loop below waits
        // until that object is destroyed.
        tempDrawTutorialObject = Instantiate(Accessor.TutorialManagerScript.DrawingTutorialObject, new Vector3(0, 0, Accessor.TutorialManagerScript.drawingZ), Quaternion.identity) as GameObject;
        tempDrawTutorialObject.transform.parent = transform;

        List<Vector2> posList = new List<Vector2>();
        posList.Add(_bonusCollectable.GetPosition());

        // Draw receives a single point, the bonus position, and collectBonusTime.
        tempDrawTutorialObject.GetComponent<ShowDrawingScript>().Draw(posList, collectBonusTime);

        while (tempDrawTutorialObject != null)
        {
            yield return null;
        }
    }

    private void StopAllEnemies()
    {
        foreach (Enemy enemyObj in Accessor.EnemyCollector.enemiesInBounds)
        {
            enemyObj.StopEnemy();
        }
    }

    private void RemoveAllEnemiesFromAvailableList()
    {
        foreach (Enemy enemyObj in Accessor.EnemyCollector.enemiesInBounds)
        {
            _removedList.Add(enemyObj);
            Accessor.EnemyManagerScript.RemoveEnemiesFromAvailableEnemies(enemyObj);
        }
    }

    private void AddAllEnemiesToGame()
    {
        // Iterates a ToList copy because each enemy is removed from _removedList inside the loop,
        // and changing a List while enumerating it throws.
        foreach (Enemy enemyObj in _removedList.ToList())
        {
            Accessor.EnemyManagerScript.AddToEnemiesInGame(enemyObj);
            // ResetSpeed restores defaultSpeed, undoing the StopEnemy from the tutorial pause.
            enemyObj.ResetSpeed();
            _removedList.Remove(enemyObj);
        }
    }

    public bool IsCompleted()
    {
        return _playerPassedTutorial;
    }
    #endregion
}

#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
/// Keeps a pool of enemy prefabs per family, runs the timed wave loop and starts spawn coroutines
/// while the wave time remains.
/// </summary>
public class EnemyManagerScript : MonoBehaviour
{
    public GameObject enemyPrefab;
    public List<EnemyPrefabScript> deactivatedEnemyPrefabs;
    private List<EnemyPrefabScript> activatedEnemyPrefabs;
    public List<Enemy> allEnemies;
    public Enemy lastSpawnedEnemy;
    private int newEnemyType;
    public List<EnemyNameEnum> availableMonomons;
    public List<EnemyNameEnum> availableMonomonsForCurMap;
    /// <summary>
    /// Also the pool size per family: GenerateEnemyPrefabs creates this many prefabs for each
    /// family, so it caps how many enemies of one map can be active at once.
    /// </summary>
    public int maxEnemyNumberOnScreen = 10;
    private int _curLeftSpawnCount;
    private int _curRightSpawnCount;

    public float defaultSpawnTime;
    public float curSpawnTime;
    public float avarageResponse;
    public float remSpawnTime;
    public float remWaveTime;
    public int extraEnemyCount;
    public int totalExtraEnemyCount;
    public float extraResponseTime;
    public int minDistanceFromBounds;
    public float minDistanceFromCamera;
    public int killCount;
    public int maxCountInOneDirection;
    private int curDirectionEnemyCount;
    private DirectionEnum curDirection;
    /// <summary>
    /// Set while a spawn coroutine is running, so the wave loop starts at most one spawn at a time.
    /// </summary>
    private bool isSpawnActive;

    public float totalGainedTime;

    private bool isSpawnPaused;

    #region MonoBehaviour Methods

    private void Awake()
    {
        deactivatedEnemyPrefabs = new List<EnemyPrefabScript>();
        activatedEnemyPrefabs = new List<EnemyPrefabScript>();
        allEnemies = new List<Enemy>();
        availableMonomons = new List<EnemyNameEnum>();
        availableMonomonsForCurMap = new List<EnemyNameEnum>();
    }

    // Use this for initialization
    private void Start()
    {
        GenerateEnemyPrefabs();
    }

    #endregion

	/// <summary>
	/// Runs in Start, after Awake has created the lists, so Add never hits a null list.
	/// </summary>
	private void GenerateEnemyPrefabs()
    {

        // Walks the enum range from Crawler to Winged, so any family declared outside that
        // range gets no prefabs and spawns nothing.
        for(int i = (int)EnemyFamilyEnum.Crawler; i <= (int)EnemyFamilyEnum.Winged; i++)
        {
            for(int j = 0; j < maxEnemyNumberOnScreen; j++)
            {
                // Instantiate a new enemy prefab.
                var tempPrefab = Instantiate(enemyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                // Set clones parent as EM. So that each enemy prefabs will be under EM object.
                tempPrefab.transform.parent = Accessor.Enemies.transform;
                // Set tempPrefab name as Enemy
                tempPrefab.name = "Enemy";
                var tempScript = tempPrefab.GetComponent<EnemyPrefabScript>();
                tempScript.enemyPrefabFamily = (EnemyFamilyEnum)i;
                tempScript.InitEnemyPrefab();
                deactivatedEnemyPrefabs.Add(tempScript);
            
            }
        }

    }

    // Called when game initialized
    public void InitNewGame()
    {
        isSpawnPaused = false;

        availableMonomons.Clear();

        // Only walking enemies are offered for waves, and the hero, mon_lum, is always left out.
        foreach (EnemyNameEnum enemyName in Accessor.UserScript.ownedMonomonsList)
        {
            if (enemyName != EnemyNameEnum.mon_lum)
            {
                var enemyType = EnemyXMLParser.GetEnemyType(enemyName);
                if (enemyType == (int)EnemyTypeEnum.WalkingEnemy)
                {
                    availableMonomons.Add(enemyName);
                }
            }
        }
    }
	
    // When game ends all variables was reset.
    public void FinishGameScene()
    {
        // Stopping coroutines first ends the wave loop and any pending spawn before the counters
        // are cleared, so nothing writes them back afterwards.
        StopAllCoroutines();
        defaultSpawnTime = 0;
        curSpawnTime = 0;
        avarageResponse = 0;
        remSpawnTime = 0;
        remWaveTime = 0;
        extraEnemyCount = 0;
        totalExtraEnemyCount = 0;
        extraResponseTime = 0;
        killCount = 0;
        // This stays zero until set again, so GenerateDirection rejects a repeated direction only
        // while its count exceeds zero.
        maxCountInOneDirection = 0;
        totalGainedTime = 0;
    }

    // Start new wave.
    // Player's previous response time and current spawn time are initiated to the default spawn time, so that game will start in default enemy spawn rate.
    // Wave's remaining time is taken from waveScript.waveTime.
    public void NewWave(bool isTutorial = false)
    {
        SetAvailableEnemiesForCurMap();

        remWaveTime = Accessor.WaveScript.waveTime;
        remSpawnTime = 0;
        isSpawnActive = false;

        // Spreads the minimum enemy count evenly over the wave, for example a 60 second wave with
        // 20 enemies gives one spawn every 3 seconds; a minEnemyCount of zero makes this infinite.
        defaultSpawnTime = remWaveTime/Accessor.WaveScript.minEnemyCount;

        // Seeding the previous response with the default spawn time makes the first wave spawn at
        // the default rate.
        Accessor.PlayerScript.prevResponseTime = defaultSpawnTime;
        Accessor.PlayerScript.totalResponseTimeInCurWave = 0;
        curSpawnTime = defaultSpawnTime;

        // Calling this again without StopAllCoroutines starts a second wave loop that shares
        // remWaveTime with the first.
        StartCoroutine(Wave());
    }

    // Waits for the end of tutorial. When tutorial ends a new Wave can be started.
    private IEnumerator WaitForEndOfTutorial()
    {
        yield return null;
        remSpawnTime = 0;
        NewWave();
    }

    // Actual wave function. Enemies are spawned until the wave's remaining time reaches zero.
    // After that it waits for the enemies on the screen, and WaveFinished function is called from Wavescript.
    public IEnumerator Wave()
    {
        // starts the game timer.
        var curTime = Time.time;
        var prevTime = curTime;
        extraEnemyCount = 0;
        // A random moment between 3 seconds and the full wave time; if the wave is 3 seconds or
        // shorter the range is empty or inverted.
        var screenShotTime = Utilities.NextFloat(3, remWaveTime);
        var screenShotTaken = false;
        var firstlevelssTaken = false;
        // Game starts
        while (remWaveTime > 0)
        {
            // While not paused
            if (!isSpawnPaused)
            {
                // Get time from Time class
                curTime = Time.time;
                // Decrease remaining wave time with this time delta
                remWaveTime -= (curTime - prevTime)*Time.timeScale;
				// Decrease remspawn time with this time delta
                remSpawnTime -= (curTime - prevTime)*Time.timeScale;
                // Take first level's screen shot
                if (Accessor.WaveScript.levelNumber == 1 && !firstlevelssTaken && remWaveTime < (Accessor.WaveScript.waveTime - 3))
                {
                    Accessor.UIManagerScript.gameUIScript.screenShotScript.TakeScreenShot(SceneEnum.GameScene);
                    firstlevelssTaken = true;
                }
                // Take screen shot at a random time of every third level
                if (Accessor.WaveScript.levelNumber%3 == 1 && Accessor.WaveScript.levelNumber != 1 && screenShotTime > remWaveTime && !screenShotTaken)
                {
                    Accessor.UIManagerScript.gameUIScript.screenShotScript.TakeScreenShot(SceneEnum.GameScene);
                    screenShotTaken = true;
                }
                // If remaining spawn time has run out and no spawn is in progress.
                if (remSpawnTime <= 0 && !isSpawnActive)
                {
                    // remSpawnTime is reset only when a spawn finishes, so while one is in
                    // progress the timer keeps going negative.
                    StartCoroutine(SpawnEnemy());
                }
                // Update prev time for further checks.
                prevTime = curTime;
                // Wait until next frame.
                yield return null;
            }
                // While paused the wave will not go further.
                // Only the previous time is updated so that elapsed time is measured correctly after resuming.
            else
            {
                // Resetting prevTime while paused stops the paused duration from being subtracted
                // all at once on resume.
                prevTime = Time.time;
                yield return null;
            }
        }
        // Waits until enemies on screen finishes.
        StartCoroutine(WaitForEndOfWave());


    }

    // Waits until player kills the enemy monomons on the screen or let them destroyed by out of camera.
    private IEnumerator WaitForEndOfWave()
    {
        
        // Counts only enemies already on screen, so an enemy still waiting to activate here does
        // not delay WaveFinished.
        while (Accessor.EnemyCollector.enemiesOnScreen.Count > 0)
        {
            yield return null;
        }

        Accessor.WaveScript.WaveFinished();
    }


    // Generates available enemy names according to current map.
    public void SetAvailableEnemiesForCurMap()
    {
        availableMonomonsForCurMap.Clear();
        foreach (EnemyNameEnum monomon in availableMonomons)
        {
            var enemyFamily = TypeIdentifier.IdentifyEnemyFamily(monomon);
            if ((MapEnum)enemyFamily == Accessor.MapManagerScript.curMap)
            {
                availableMonomonsForCurMap.Add(monomon);
            }
        }

        foreach (var enemyName in availableMonomonsForCurMap)
        {
        }
    }

    // Spawns enemy.
    // First enemy is selected for current map (enemies that has same family as map), and also direction is generated.
    // After that ordered for preactivation.
    // When preactivation done, spawn position is found from direction. After that target point calculated using direction again.
    // Target position's y and z are same as spawn position's.
    // After enemy activated, enemy is added to activated list, and removed from deactivated list. Also added to enemies "In game" list.
    public IEnumerator SpawnEnemy(bool isLifeSparkCertain = false, bool isSparkCertain = false, bool isTutorialEnemy = false, bool canRecoil = true, bool isBonusCertain = false, BonusTypeEnum certainBonusType = BonusTypeEnum.blast)
    {
		// Spawn is activated
        isSpawnActive = true;
		// Enemy prefabs are controlled if there are any enemy from selected map is available.
        var deactivatedCurMapEnemyPrefabs =
            deactivatedEnemyPrefabs.Where(val => (MapEnum)val.enemyPrefabFamily == Accessor.MapManagerScript.curMap).ToList();
		// Enemy prefab count is zero or the distance between character and camera is above 10.
        while (deactivatedCurMapEnemyPrefabs.Count == 0 || (Accessor.SmoothFollowScript.distanceBetweenCharacter > 10 && !isSpawnActive))
        {
            yield return null;
            deactivatedCurMapEnemyPrefabs =
                deactivatedEnemyPrefabs.Where(val => (MapEnum)val.enemyPrefabFamily == Accessor.MapManagerScript.curMap).ToList();;
        }

        // Waiting one frame before selecting the enemy lets the current frame finish first.
        yield return new WaitForEndOfFrame();

        // Select next enemy from available map family enemies.
        var nextEnemy = SelectEnemy(deactivatedCurMapEnemyPrefabs);
        // Generate enemy spawn direction.
        var enemyDirection = GenerateDirection();
        // Preactivates enemy with its direction, sparks, tutorial, recoil and bonus settings.
        
        var preActivated = StartCoroutine(deactivatedCurMapEnemyPrefabs[0].PreActivateEnemy(nextEnemy, curDirection, isLifeSparkCertain, isSparkCertain, isTutorialEnemy, canRecoil, isBonusCertain, certainBonusType));
        yield return preActivated;

        // Generate spawn position.
        var spawnPos = GenerateSpawnPoint(nextEnemy, curDirection);
        // Generate target position.
        var targetPos = GenerateTargetPoint(spawnPos, curDirection);
        
		// Wait until game is not paused and spawn is active.
        while (!isSpawnActive || isSpawnPaused)
        {
            yield return null;
        }
		
        // Activate enemy monomon.
        deactivatedCurMapEnemyPrefabs[0].ActivateEnemy(nextEnemy, spawnPos, targetPos);
        // Add enemy to activated list.
        activatedEnemyPrefabs.Add(deactivatedCurMapEnemyPrefabs[0]);
        // Remove enemy from deactivated one.
        deactivatedEnemyPrefabs.Remove(deactivatedCurMapEnemyPrefabs[0]);
        // Add enemy to "In Game" enemy list.
        AddToEnemiesInGame(nextEnemy);

        lastSpawnedEnemy = nextEnemy;

        // The next spawn is delayed by the current, adaptive spawn time, counted from this
        // activation.
        remSpawnTime = curSpawnTime;
        isSpawnActive = false;
    }

    // Spawns specific enemy. When we have star or life star object, we do not want to spawn new one from screen. Instead of that we need spawn from exact point.
    public IEnumerator SpawnDefinedEnemy(DirectionEnum direction, bool isStarCertain, bool isBigStarCertain, bool restartStarsWhenMissed, Vector3 definedSpawnPos, bool canRecoil = true, bool isBonusCertain = false, BonusTypeEnum bonusTypeEnum = BonusTypeEnum.blast)
    {
        // Wait until any spawn in progress has finished before taking a prefab from the pool.
        while (isSpawnActive)
        {
            yield return null;
        }
        isSpawnActive = true;
        var deactivatedCurMapEnemyPrefabs =
            deactivatedEnemyPrefabs.Where(val => (MapEnum)val.enemyPrefabFamily == Accessor.MapManagerScript.curMap).ToList();
        // Takes the pool snapshot before the frame wait, with no loop that waits for a free
        // prefab; an empty pool makes the index below throw.
        yield return new WaitForEndOfFrame();

        // Enemy is selected from current prefab list.
        var nextEnemy = SelectEnemy(deactivatedCurMapEnemyPrefabs);
        // Enemy is made ready with the given direction and star/life star settings.
        yield return StartCoroutine(deactivatedCurMapEnemyPrefabs[0].PreActivateEnemy(nextEnemy, direction, isBigStarCertain, isStarCertain, restartStarsWhenMissed, canRecoil, isBonusCertain, bonusTypeEnum));

        curDirection = direction;
        Vector3 spawnPos;
        // Use defined spawn position if given, otherwise generate one.
        if(definedSpawnPos == Vector3.zero)
        {
            spawnPos = GenerateSpawnPoint(nextEnemy, curDirection);
        }
        else
        {
            spawnPos = definedSpawnPos;
        }
        var targetPos = GenerateTargetPoint(spawnPos, curDirection);
        
        while (!isSpawnActive || isSpawnPaused)
        {
            yield return null;
        }
        deactivatedCurMapEnemyPrefabs[0].ActivateEnemy(nextEnemy, spawnPos, targetPos);
        activatedEnemyPrefabs.Add(deactivatedCurMapEnemyPrefabs[0]);
        // Unlike SpawnEnemy, this neither adds the enemy to the in game list nor resets
        // remSpawnTime.
        deactivatedEnemyPrefabs.Remove(deactivatedCurMapEnemyPrefabs[0]);
        lastSpawnedEnemy = nextEnemy;
        isSpawnActive = false;
    }


    // Generate Gesture/Enemy sign
    // Collects the enemy sign

    public KeyValuePair<int, GestureTypeEnum> SelectGesture()
    {
        var deactivatedCurMapEnemyPrefabs =
            deactivatedEnemyPrefabs.Where(val => (MapEnum)val.enemyPrefabFamily == Accessor.MapManagerScript.curMap).ToList();
        // Uses the first free prefab of the current map; throws when none is free or no name is
        // available for the map.
        var tempEnemy = SelectEnemy(deactivatedCurMapEnemyPrefabs);
        var tempSprite = tempEnemy.enemyPartsList.First(val => val.isSign == true).spriteScript;
        return new KeyValuePair<int, GestureTypeEnum>(tempSprite.spriteId, tempEnemy.enemySign);
    }


    public KeyValuePair<int, GestureTypeEnum> SelectGestureFromAll()
    {
        var tempList = allEnemies.Where(val => (MapEnum)val.enemyFamily == Accessor.MapManagerScript.curMap).ToList();
        // Throws when the current map has no enemies, since the range from 0 to 0 is empty.
        var id = Utilities.NextInt(0, tempList.Count);
        var tempEnemy = tempList[id];
        var tempSprite = tempEnemy.enemyPartsList.First(val => val.isSign == true).spriteScript;
        return new KeyValuePair<int, GestureTypeEnum>(tempSprite.spriteId, tempEnemy.enemySign);
    }

    // If player is response are higher then default, spawn time is increased vice versa.
    public void AdjustSpawnTime()
    {
        var totalTime = Accessor.PlayerScript.totalResponseTimeInCurWave;
        var killCount = Accessor.WaveScript.GetKilledEnemyThisWaveCount();
        // Throws DivideByZeroException? No: float divided by int zero gives Infinity or NaN, which
        // the clamp below turns into twice the default for Infinity; a NaN passes both checks
        // unchanged.
        avarageResponse = totalTime/killCount;

        curSpawnTime = avarageResponse;
        // Clamped to between half and twice the default; for example with a default of 3 seconds,
        // an average of 10 becomes 6 and an average of 1 becomes 1.5.
        if(curSpawnTime > defaultSpawnTime * 2)
        {
            curSpawnTime = defaultSpawnTime * 2;
        }
        if(curSpawnTime < defaultSpawnTime/2)
        {
            curSpawnTime = defaultSpawnTime/2f;
        }
    }

    // Enemy spawn direction is randomized but it is plugged into some constraints.
    public DirectionEnum GenerateDirection()
    {
        var newDirection = DirectionEnum.Left;
        var distance = 0f;
        do
        {
            // Picks 0 or 1 at random and retries while the pick repeats a direction used more than
            // maxCountInOneDirection times in a row.
            newDirection = (DirectionEnum) Utilities.NextInt(0, 2);
        } while (newDirection == curDirection && curDirectionEnemyCount > maxCountInOneDirection);
        distance = Accessor.CharacterGenericScript.GetDistanceFromBounds(newDirection);
        // Too close to the bound on that side flips the direction, which can override the repeat
        // limit above.
        if (distance < minDistanceFromBounds)
        {
            if(newDirection == DirectionEnum.Left)
            {
                newDirection = DirectionEnum.Right;
            }
            else
            {
                newDirection = DirectionEnum.Left;
            }
        }

        if (newDirection == curDirection)
        {
            curDirectionEnemyCount++;
        }
        else
        {
            curDirectionEnemyCount = 0;
        }
        curDirection = newDirection;
        return newDirection;
    }

    // Describes enemy spawn position.

    private Vector3 GenerateSpawnPoint(Enemy nextEnemy, DirectionEnum enemyDirection)
    {
        // Absolute depth and height differences between the left back and left front spawn points
        var uzun = Mathf.Abs(Accessor.SpawnPointLeftBack.transform.position.z -
                             Accessor.SpawnPointLeftFront.transform.position.z);
        var kisa = Mathf.Abs(Accessor.SpawnPointLeftBack.transform.position.y -
                             Accessor.SpawnPointLeftFront.transform.position.y);

        // Define vector3 spawnPosition
        var spawnPosition = new Vector3();
        // If the direction is left,
        if (enemyDirection == DirectionEnum.Left)
        {
            // Left moving enemies start near the right bound, pushed inward by their own camera
            // distance plus the margin, and walk toward the left bound.
            spawnPosition.x = Accessor.SpawnPointRightBack.transform.position.x - nextEnemy.distanceFromCamera -
                              minDistanceFromCamera;
        }
        else
        {
            spawnPosition.x = Accessor.SpawnPointLeftBack.transform.position.x + nextEnemy.distanceFromCamera +
                              minDistanceFromCamera;
        }
        spawnPosition.z = Utilities.NextFloat(Accessor.SpawnPointRightBack.transform.position.z,
                                              Accessor.SpawnPointRightFront.transform.position.z);
        // Maps depth onto height along the slope measured between the left spawn points; equal
        // back and front z makes uzun zero and y undefined.
        spawnPosition.y = (spawnPosition.z - Accessor.SpawnPointRightFront.transform.position.z)/uzun;

        // For example, if z is halfway from front to back and kisa is 2, y ends up 1 below the
        // right front point's height.
        spawnPosition.y = Accessor.SpawnPointRightFront.transform.position.y - (spawnPosition.y*kisa);

        return spawnPosition;


    }
	
    public Vector3 GenerateTargetPoint(Vector3 spawnPos, DirectionEnum enemyDirection)
    {
        var targetPosition = new Vector3();
        if (enemyDirection == DirectionEnum.Left)
        {
            targetPosition.x = Accessor.SpawnPointLeftBack.transform.position.x;
        }
        else
        {
            targetPosition.x = Accessor.SpawnPointRightBack.transform.position.x;
        }
        targetPosition.y = spawnPos.y;
        targetPosition.z = spawnPos.z;

        return targetPosition;
    }

    // Enemy is selected from available enemies for current map.
    private Enemy SelectEnemy(List<EnemyPrefabScript> deactivatedCurMapEnemyPrefabs)
    {
            
        var availableEnemyCount = availableMonomonsForCurMap.Count;

        Enemy tempPrefab = null;

        newEnemyType = Utilities.NextInt(0, availableEnemyCount);
        if(deactivatedEnemyPrefabs.Count == 0)
        {
            Debug.Log("deactive 0");
        }
        
        // Throws if no free prefab is passed in or the list of names for the map is empty.
        tempPrefab = deactivatedCurMapEnemyPrefabs[0].enemyList.First(val => val.enemyName == availableMonomonsForCurMap[newEnemyType]);

        return tempPrefab;
    }

    // Stops all enemies.
    public void FreezeAllEnemies()
    {
        foreach (var enemy in Accessor.EnemyCollector.enemiesInGame)
        {
            enemy.StopEnemy();
        }
    }

    // Resumes all enemies.
    public void UnFreezeAllEnemies()
    {
        foreach (var enemy in Accessor.EnemyCollector.enemiesInGame)
        {
            enemy.ResumeEnemy();
        }
    }

    // Deactivates enemies.
    public void DeactivateEnemy(Enemy enemy)
    {
        enemy.DeactivateEnemy();
        // Puts the prefab back in the pool; an enemy without a parent prefab would add null here.
        deactivatedEnemyPrefabs.Add(enemy.parentEnemyPrefab);
        activatedEnemyPrefabs.Remove(enemy.parentEnemyPrefab);
    }

    public void AddToEnemiesInGame(Enemy enemy)
    {
        Accessor.EnemyCollector.AddNewEnemyInGame(enemy);
    }

    // Removes enemy from available enemies.
    public void RemoveEnemiesFromAvailableEnemies(Enemy enemy)
    {
        Accessor.EnemyCollector.RemoveEnemyFromAvailableEnemies(enemy);
    }

    // Adds enemy to available enemy list. Checks if the enemy is already in the list.
    public void AddEnemiesToAvailableMonomonList(EnemyNameEnum enemy)
    {
        if(!availableMonomons.Contains(enemy))
        {
            availableMonomons.Add(enemy);
        }
    }

    // When game over is occured operations that should be occured.
    // Spawning can paused or stopped.
    public void GameOver(bool declinedRevive = true)
    {
        if(declinedRevive)
        {
            // A declined revive ends the wave and spawn coroutines for good; otherwise the wave
            // waits paused for Revive.
            StopSpawningEnemies();
        }
        else
        {
            PauseSpawningEnemies();
        }
    }

    // Player taken a revive, spawn time is reset, and waves continues to spawn new enemies.
    public void Revive()
    {
        // After a revive the adaptive pace starts again from the default.
        curSpawnTime = defaultSpawnTime;
        ResumeSpawningEnemies();
    }

    // Pauses spawning.
    public void PauseSpawningEnemies()
    {
        isSpawnPaused = true;
    }

    // Resumes spawning.
    public void ResumeSpawningEnemies()
    {
        isSpawnPaused = false;
    }

    // Stops all enemy spawning coroutines.
    public void StopSpawningEnemies()
    {
        StopAllCoroutines();
    }
}

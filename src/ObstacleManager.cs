/*
 * Pools obstacle objects and spawns them at random during survival stages. Awake creates
 * maxObstacleInGame pooled prefabs per enemy family, all starting in the deactivated list.
 * InitNewGame pops live obstacles, reloads the unlocked types and starts a cycle. The cycle waits
 * for GameDuring, waits delayTimeInterval, makes five rolls oneLotteryInterval apart, then starts
 * over. A roll spawns only when NewWave has filled the per-map type list and all game-state gates
 * pass. Pooled prefabs move between the deactivated and activated lists, while obstaclesInGame
 * holds the live IObstacle instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ObstacleManager : MonoBehaviour 
{
    #region PROPERTIES
    /// <summary>
    /// Instances created per family, so the pool size is the family count times this value.
    /// </summary>
    public int maxObstacleInGame;
    public float delayTimeInterval;
    public float oneLotteryInterval;
    /// <summary>
    /// A roll from Utilities.NextInt(0, 101) passes when it is below this. With 30, rolls 0 to 29
    /// spawn.
    /// </summary>
    public float obstaclePossibility;
    public int obstacleStartLevel;

    public List<ObstacleType> availableObstacles;
    public List<ObstacleType> availableObstaclesForCurMap;

    public GameObject obstaclePrefab;
    #endregion

    #region CALLED
    void Awake()
    {
        // Both type lists are replaced here, so any values set in the inspector are discarded.
        availableObstacles = new List<ObstacleType>();
        availableObstaclesForCurMap = new List<ObstacleType>();

        allObstaclesList = new List<ObstaclePrefabScript>();

        deactivatedObstaclesList = new List<ObstaclePrefabScript>();
        activatedObstaclesList = new List<ObstaclePrefabScript>();

        obstaclesInGame = new List<IObstacle>();

        GenerateObstaclePrefab();
    }

    void Start()
    {        
        InitAvailableObstacles();
    }
    #endregion

    #region PRIVATE USE
    private void GenerateObstaclePrefab()
    {
        // Families are taken by enum value from Crawler through Winged, so those values
        // must be contiguous. For example, maxObstacleInGame 4 across three maps gives 12
        // instances.
        int lastIndex = (int)EnemyFamilyEnum.Winged;

        for (int j = (int)EnemyFamilyEnum.Crawler; j <= lastIndex; j++)
        {
            for (int i = 0; i < maxObstacleInGame; i++)
            {
                GameObject obstacle = Instantiate(obstaclePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                obstacle.transform.parent = transform;
                obstacle.name = "Obstacle";

                ObstaclePrefabScript obstaclePrefabScript = obstacle.GetComponent<ObstaclePrefabScript>();

                obstaclePrefabScript.obstaclePrefabFamily = (EnemyFamilyEnum)j;

                obstaclePrefabScript.InitObstaclePrefab();

                allObstaclesList.Add(obstaclePrefabScript);
                deactivatedObstaclesList.Add(obstaclePrefabScript);

                obstacle.SetActiveImmediateChildren(false);
            }
        }
    }
    #endregion

    public void InitNewGame()
    {
        // Stopping first cancels any running delay or lottery chain, so two cycles never run
        // together.
        StopAllCoroutines();

        // Popping runs over several fixed steps while the new cycle is being set up.
        StartCoroutine(PopAllObstaclesInGame());

        InitAvailableObstacles();

        SetCanSpawnObstacle(true);
        StartCoroutine(WaitForStartGame());
    }

    private void InitAvailableObstacles()
    {
        availableObstacles.Clear();

        foreach (ObstacleType obstacleType in Accessor.UserScript.unlockedObstacles)
        {
            availableObstacles.Add(obstacleType);
        }
    }

    private IEnumerator WaitForStartGame()
    {
        // Polls once per frame until the game state becomes GameDuring.
        while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring)
        {
            yield return null;
        }
        StartDelayMode();
    }

    public void NewWave()
    {
        SetAvailableObstaclesForCurMap();
    }

    public void SetAvailableObstaclesForCurMap()
    {
        availableObstaclesForCurMap.Clear();
        foreach (var item in availableObstacles)
        {
            // The family value is cast to MapEnum, so family and map enums must share numeric
            // values.
            if ((MapEnum)TypeIdentifier.IdentifyEnemyFamily(item) == Accessor.MapManagerScript.curMap)
            {
                availableObstaclesForCurMap.Add(item);
            }
        }
    }

    private IEnumerator WaitForDelayMode()
    {
        yield return StartCoroutine(WaitForSeconds(delayTimeInterval));
        EnterLotteryMode();
    }

    private void StartDelayMode()
    {
        // Resets the roll counter that ThrowDice counts up to 5.
        tempCounter = 0;
        StartCoroutine(WaitForDelayMode());
    }

    private void EnterLotteryMode()
    {
        StartCoroutine(WaitForLotteryInterval());
    }

    private IEnumerator WaitForLotteryInterval()
    {
        yield return StartCoroutine(WaitForSeconds(oneLotteryInterval));
        ThrowDice();
    }

    private void ThrowDice()
    {
        tempCounter++;
        int tempPossibility = Utilities.NextInt(0, 101);
        // A spawn needs the roll to pass, the GameDuring state, a survival stage, a reached start
        // level, and spawning to be enabled.
        if (tempPossibility < obstaclePossibility && Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring &&
            Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage &&
            Accessor.WaveScript.levelNumber >= obstacleStartLevel &&
            _canSpawnObstacle)
        {
            SpawnObstacle();
        }

        // Rolls 1 to 4 schedule another roll. After the fifth, the cycle returns to
        // WaitForStartGame, which goes straight back to the delay when the game is already
        // running.
        if (tempCounter < 5)
        {
            StartCoroutine(WaitForLotteryInterval());
        }
        else
        {
            StartCoroutine(WaitForStartGame());
        }
    }

    private IEnumerator WaitForSeconds(float time)
    {
        // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the real wait
        // fixed. A 2 s wait at timeScale 0.5 waits 1 scaled second, which is 2 real seconds.
        yield return new WaitForSeconds(time * Time.timeScale);
    }

    private void SpawnObstacle()
    {
        // Only free prefabs whose family value matches the current map are considered.
        List<ObstaclePrefabScript> deactivatedCurMapObstaclePrefabs = deactivatedObstaclesList.Where(val => (MapEnum)val.obstaclePrefabFamily == Accessor.MapManagerScript.curMap).ToList();

        IObstacle newObstacle = SelectNewObstacle(deactivatedCurMapObstaclePrefabs);
        
        if (newObstacle != null)
        {
            newObstacle.Activate();

            // SelectNewObstacle always takes its interface from element 0, so that same prefab is
            // the one moved to the activated list.
            activatedObstaclesList.Add(deactivatedCurMapObstaclePrefabs[0]);
            deactivatedObstaclesList.Remove(deactivatedCurMapObstaclePrefabs[0]);

            obstaclesInGame.Add(newObstacle);
        }
    }

    private IObstacle SelectNewObstacle(List<ObstaclePrefabScript> deactivatedCurMapObstaclePrefabs)
    {
        int length = availableObstaclesForCurMap.Count;
        // Returns null, and nothing spawns, when the map has no available types or no free prefab.
        if (availableObstaclesForCurMap.Count == 0 || deactivatedCurMapObstaclePrefabs.Count == 0)
        {
            return null;
        }

        IObstacle newObstacle;

        int number = Utilities.NextInt(0, length);
        ObstacleType obstacleType = availableObstaclesForCurMap[number];

        // First throws if element 0 holds no obstacle of the chosen type.
        newObstacle = deactivatedCurMapObstaclePrefabs[0].obstacleInterfaceList.First(val => val.GetObstacleType() == obstacleType);

        return newObstacle;
    }

    /// <summary>
    /// Reverses the bookkeeping of SpawnObstacle, then calls Deactivate on the obstacle.
    /// </summary>
    public void DeactivateObstacle(ObstaclePrefabScript obstaclePrefab, IObstacle obstacle)
    {
        activatedObstaclesList.Remove(obstaclePrefab);
        deactivatedObstaclesList.Add(obstaclePrefab);
        obstaclesInGame.Remove(obstacle);

        obstacle.Deactivate();
    }


    public IEnumerator PopAllObstaclesInGame()
    {
        // A copy is iterated so that changes to obstaclesInGame during the waits do not break
        // enumeration. One obstacle explodes per fixed update step.
        foreach (var obstacle in obstaclesInGame.ToList())
        {
            obstacle.ExplodeObstacle();
            yield return new WaitForFixedUpdate();            
        }
    }

    private void CheckIntersectionWithCharacter()
    {
        foreach (var item in obstaclesInGame)
        {
            Bounds obstacleBounds = item.GetRenderer().bounds;
            // Both bounds are moved to z 0, so only overlap in x and y counts.
            obstacleBounds.center = new Vector3(obstacleBounds.center.x, obstacleBounds.center.y, 0);

            if (Accessor.CharacterScript.IsInEnemy)
            {
                Bounds charBounds = Accessor.CharacterScript._curParentEnemy.bodyMeshRenderer.bounds;
                charBounds.center = new Vector3(charBounds.center.x, charBounds.center.y, 0);
                if (charBounds.Intersects(obstacleBounds))
                {
                }
            }
            else
            {
                Bounds charBounds = Accessor.CharacterGenericScript.lumBodyRenderer.bounds;
                charBounds.center = new Vector3(charBounds.center.x, charBounds.center.y, 0);
                if (charBounds.Intersects(obstacleBounds))
                {
                }
            }
        }
    }

    #region MAP REWARD
    public void AddObstaclesToAvailableList(ObstacleType obstacleType)
    {
        availableObstacles.Add(obstacleType);
    }
    #endregion

    public void GameOver()
    {
        // Stops the spawn cycle but leaves live obstacles in place. FinishGameScene also pops
        // them.
        StopAllCoroutines();
    }

    public void FinishGameScene()
    {
        StopAllCoroutines();

        StartCoroutine(PopAllObstaclesInGame());
    }

    public void SetCanSpawnObstacle(bool canSpawn)
    {
        _canSpawnObstacle = canSpawn;
    }

    /// <summary>
    /// The planes are camera frustum planes, passed with the obstacle's renderer to
    /// Utilities.IsVisibleFrom.
    /// </summary>
    public bool IsObstacleVisible(IObstacle obstacle, Plane [] planes)
    {
        return Utilities.IsVisibleFrom(obstacle.GetRenderer(), planes);
    }

    public void FreezeAllObstacles()
    {
        foreach(IObstacle obstacle in obstaclesInGame)
        {
            obstacle.StopObstacle();
        }
    }

    public void UnFreezeAllObstacles()
    {
        foreach (IObstacle obstacle in obstaclesInGame)
        {
            obstacle.ResumeObstacle();
        }
    } 

    #region PRIVATE USE
    private List<ObstaclePrefabScript> allObstaclesList;
    private List<ObstaclePrefabScript> deactivatedObstaclesList;
    private List<ObstaclePrefabScript> activatedObstaclesList;
    public List<IObstacle> obstaclesInGame;


    private int tempCounter;

    private bool _canSpawnObstacle;


        #endregion
}

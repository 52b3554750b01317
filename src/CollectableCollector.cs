/*
 * Tracks every collectable in play and, each frame, works out which ones are in the main camera's
 * view and which of those touch an obstacle. Spawners add and remove entries through
 * AddNewCollectableInGame and RemoveCollectableFromGame. Freeze, unfreeze and game over act on
 * these lists, while round setup and teardown go to the spark and bonus managers instead.
 */
#region
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

#endregion

public class CollectableCollector : MonoBehaviour
{
    public float StarStayInGroupTreshold = 0.7f;

    public List<ICollectable> allCollectablesInGame;
    public List<ICollectable> allCollectablesOnScreen;
    
    public float MinDampingChangePercentage;
    public float MaxDampingChangePercentage;

    public float MinScaleChangePercentage;
    public float MaxScaleChangePercentage;

    /// <summary>
    /// Camera frustum planes, refreshed at the start of each UpdateFrame and reused for the
    /// obstacle visibility test.
    /// </summary>
    public Plane[] planes;

    private void Awake()
    {
        allCollectablesInGame = new List<ICollectable>();
        allCollectablesOnScreen = new List<ICollectable>();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Order matters: the planes come first, then the on-screen list, because the obstacle checks
    /// look only at collectables that passed this frame's view test.
    /// </summary>
    public void UpdateFrame()
    {
        planes = GeometryUtility.CalculateFrustumPlanes(Accessor.SceneManagerScript.MainCamera);

        CheckCollectablesOnScreen();
        CheckIntersectionWithObstacles();
    }

    private void CheckCollectablesOnScreen()
    {
        allCollectablesOnScreen.Clear();
        if (allCollectablesInGame.Count != 0)
        {
            foreach (var collectable in allCollectablesInGame)
            {
                if (collectable.IsVisibleFrom(planes))
                {
                    allCollectablesOnScreen.Add(collectable);
                }
            }
        }
    }

    private void CheckIntersectionWithObstacles()
    {
        // Iterating a copy lets calls made inside the loop change allCollectablesOnScreen without
        // breaking the enumeration.
        foreach (var collectable in allCollectablesOnScreen.ToList())
        {
            foreach (var obstacle in Accessor.ObstacleManagerScript.obstaclesInGame)
            {
                if (Utilities.SparkIntersects(obstacle.GetBodyBounds(), collectable.GetBounds()))
                {
                    collectable.Missed();
                    // A life spark hitting an obstacle counts toward the feeding objective only if
                    // that obstacle is in view. The objective manager is told only on the
                    // obstacle's first such hit.
                    if (collectable.GetCollectableType() == CollectableTypeEnum.LifeSpark)
                    {
                        //Send feeding objective
                        if (Accessor.ObstacleManagerScript.IsObstacleVisible(obstacle,planes))
                        {
                            obstacle.HitToLifeSpark();
                            if (obstacle.IsFirstHitToLifeSpark())
                            {
                                SendMessageToObjectiveManager(null,ObjectiveCategoryEnum.Feed_X_Flying_Monomons);
                            }
                        }
                    }
                }
            }
        }
    }

    public void FreezeAllCollectables()
    {
        foreach (var collectable in allCollectablesInGame)
        {
            collectable.DisableRigidBody();
        }
    }

    public void UnFreezeAllCollectables()
    {
        foreach (var collectable in allCollectablesInGame)
        {
            collectable.WakeUpRigidBody();
        }
    }

    public void AddNewCollectableInGame(ICollectable newCollectable)
    {
        allCollectablesInGame.Add(newCollectable);
    }

    public void RemoveCollectableFromGame(ICollectable collectable)
    {
        allCollectablesInGame.Remove(collectable);
    }

    public void InitNewGame()
    {
        Accessor.SpawnSparkScript.DeactivateAll();
        Accessor.LifeSparkManagerScript.DeactiveteAll();
        Accessor.BonusManagerScript.DeactivateAll();
    }

    public void FinishGameScene()
    {
        Accessor.SpawnSparkScript.DeactivateAll();
        Accessor.LifeSparkManagerScript.DeactiveteAll();
        Accessor.BonusManagerScript.DeactivateAll();
    }

    public void SendMessageToObjectiveManager(object obj, ObjectiveCategoryEnum category)
    {
        Accessor.ObjectiveManagerScript.CheckObjectives(category, obj);
    }

    /// <summary>
    /// Only collectables that were on screen at the last UpdateFrame receive the game-over call.
    /// </summary>
    public void GameOver()
    {
        foreach (var collectable in allCollectablesOnScreen.ToList())
        {
            collectable.GameOver();
        }
    }
}

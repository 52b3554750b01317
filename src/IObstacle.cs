/*
 * Declares what an obstacle exposes: type, family and unlock level, which it both sets and reads
 * back, activation, stopping and resuming, an explosion, and a first-hit check against a life
 * spark.
 */
using UnityEngine;
public interface IObstacle
{
    #region GETTERS AND SETTERS
    void ExplodeObstacle();
    Bounds GetBodyBounds();
    void SetObstacleType(ObstacleType type);
    void SetObstacleFamily(EnemyFamilyEnum family);
    void SetUnlockLevel(int unlockLevel);
    int GetUnlockLevel();
    ObstacleType GetObstacleType();
    EnemyFamilyEnum GetEnemyFamily();
    void Activate();
    void Deactivate();
    GameObject GetGameObject();
    Renderer GetRenderer();
    bool IsFirstHitToLifeSpark();
    void HitToLifeSpark();
    void StopObstacle();
    void ResumeObstacle();
    #endregion
}

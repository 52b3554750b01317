/*
 * Declares what a collectable exposes in a Unity scene: position, bounds, collider, rigid body and
 * explode force access, plus collection, miss, reset and game-over hooks.
 */
using UnityEngine;

public interface ICollectable
{
    #region GETTERS AND SETTERS
    ICollectable GetInterface();
    Bounds GetBounds();
    bool IsVisibleFrom(Plane[] planes);
    SphereCollider GetCollider();
    /// <summary>
    /// Omitting isSwipe makes it true, so a call passing only dampTime and fingerId is treated as a
    /// swipe.
    /// </summary>
    void Collected(float dampTime,int fingerId,bool isSwipe=true);
    void Collected();
    void Missed();
    Vector3 GetPosition();
    CollectableTypeEnum GetCollectableType();
    void SetHeadCollectable();
    void StartAutoCollect(ICollectable former);
    GameObject GetGameObject();
    Vector3 GetExplodeForce();
    void ResetAll();
    float GetDistanceFromTop();
    void DisableRigidBody();
    void WakeUpRigidBody();
    void SavePrevPos();
    void SaveExplodeForce(Vector3 force);
    void MoveCollectableInFrontOfUIFadeLayer();
    void GameOver();
    #endregion
}

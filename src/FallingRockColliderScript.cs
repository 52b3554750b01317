/*
 * Passes trigger contacts from a rock's collider to the FallingRockScript two levels up the
 * hierarchy: a collider on layer 20 reports a boss hit and moves every listed rock part to layer
 * 26.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallingRockColliderScript : MonoBehaviour
{
    private FallingRockScript _fallingRockScript;

    public List<GameObject> rockParts;

    // Use this for initialization
    void Awake()
    {
        // Expects this object to sit exactly two transforms below the FallingRockScript owner; a
        // missing parent throws here.
        _fallingRockScript = transform.parent.parent.GetComponent<FallingRockScript>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == 20)
        {
            _fallingRockScript.HitBoss();
            SetLayer(26); //BulletDisappear
        }
    }

    public void InitSmallRockPieceLayers()
    {
        SetLayer(27);
    }

    private void SetLayer(int layer)
    {
        foreach (GameObject go in rockParts)
        {
            go.layer = layer;
        }
    }
}

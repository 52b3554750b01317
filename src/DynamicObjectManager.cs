/*
 * Gathers the DynamicObjectScript of each object tagged "DynamicObject" once, in Start, then
 * applies map changes to all of them together. Objects tagged after Start are not picked up.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicObjectManager : MonoBehaviour
{
    private List<DynamicObjectScript> _dynamicObjectList;

    void Awake()
    {
        _dynamicObjectList = new List<DynamicObjectScript>();
    }

    void Start()
    {
        GameObject[] allDynamicObjects = GameObject.FindGameObjectsWithTag("DynamicObject");

        foreach (GameObject item in allDynamicObjects)
        {
            // A tagged object without a DynamicObjectScript adds null here, and the loops below
            // would then throw on it.
            _dynamicObjectList.Add(item.GetComponent<DynamicObjectScript>());
        }

        SetDynamicObjectsForCurMap();
    }

    public void SetDynamicObjectsForCurMap()
    {
        // Called from Start and from MapManager.SetNewMap; before Start the list is empty and
        // nothing happens.
        foreach (DynamicObjectScript item in _dynamicObjectList)
        {
            item.SetActiveDynamicObjects();
        }
    }

    public void DeactivateActiveDynamicObjects()
    {
        foreach (DynamicObjectScript item in _dynamicObjectList)
        {
            item.DeactivateDynamicObjects();
        }
    }
}

/*
 * Hides every child tagged "ForestCreature" at startup and records it under the Forest map.
 * SetActiveDynamicObjects then shows the ones whose map equals the current map and remembers them,
 * and DeactivateDynamicObjects hides that remembered set.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public struct DynamicObject{
    public MapEnum map;
    public GameObject gameObject;

    public DynamicObject(MapEnum map, GameObject go){
        this.map = map;
        this.gameObject = go;
    }
}
public class DynamicObjectScript : MonoBehaviour {
    private List<DynamicObject> _dynamicObjectList;
    /// <summary>
    /// Holds only the set from the latest SetActiveDynamicObjects call. It is replaced rather than
    /// merged, so objects shown earlier stay visible unless they were deactivated first.
    /// </summary>
    private List<DynamicObject> _activeDynamicObjectList;

    private void Awake () {
        _dynamicObjectList = new List<DynamicObject> ();
        _activeDynamicObjectList = new List<DynamicObject> ();
        InitObjectList ();
    }

    void InitObjectList(){
        GameObject go;
        // Only direct children are scanned; deeper descendants are never registered.
        for(int i=0; i<transform.childCount; i++){
            go = transform.GetChild(i).gameObject;
            if(go.tag == "ForestCreature"){
                _dynamicObjectList.Add(new DynamicObject(MapEnum.Forest, go));
                go.SetActive(false);
            }
        }
    }

    public void SetActiveDynamicObjects(){
        _activeDynamicObjectList = _dynamicObjectList
            .Where (val => val.map == Accessor.MapManagerScript.curMap)
                .ToList ();
        foreach(var obj in _activeDynamicObjectList){
            obj.gameObject.SetActive(true);
        }
    }

    public void DeactivateDynamicObjects(){
        foreach (var obj in _activeDynamicObjectList) {
            obj.gameObject.SetActive(false);
        }

    }


}

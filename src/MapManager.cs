/*
 * Tracks the current map, restores it from PlayerPrefs in Awake and applies it in Start. SetNewMap
 * either sets a given map or moves on to the next one, wrapping back to index 1. It then updates
 * the dynamic objects and gestures, and optionally the layers. SaveCurMap writes the map back
 * under "CurMap".
 */
using UnityEngine;
using System.Collections;

public class MapManager : MonoBehaviour
{
    public MapEnum curMap;
    public int maxMapIndex;

    void Awake()
    {
        // Hard-coded maximum; SetNewMap wraps at it.
        maxMapIndex = 3;
        LoadMapFromPlayerPrefs();
    }

    void Start()
    {
        SetNewMap(true, curMap);
    }

    public IEnumerator InitNewGame()
    {
        // Reapplies the current map without changing layers.
        SetNewMap(false, curMap);

        yield return null;
    }

    /// <summary>
    /// With MapEnum.None, the map advances by index: 2 becomes 3, while 3, or any value above
    /// maxMapIndex, becomes 1.
    /// </summary>
    public void SetNewMap(bool changeLayers = true, MapEnum mapEnum = MapEnum.None)
    {
        if (mapEnum != MapEnum.None)
        {
            curMap = mapEnum;
        }
        else
        {
            int curMapIndex = (int)curMap;

            if (curMapIndex < maxMapIndex)
            {
                curMapIndex++;
            }
            else
            {
                curMapIndex = 1;
            }
            curMap = (MapEnum)curMapIndex;
        }
        Accessor.DynamicObjectManagerScript.SetDynamicObjectsForCurMap();
        Accessor.GestureComparer.SetCurMapGestures(curMap);
        if (changeLayers)
        {
            Accessor.LayerManagerScript.SetNewMapLayers();
        }
    }

    private void LoadMapFromPlayerPrefs()
    {
        if (!PlayerPrefs.HasKey("CurMap"))
        {
            // On first run, the value 1 is written to the key and curMap is set to Forest.
            Accessor.PlayerPrefsManagerScript.SetPlayerPref("CurMap", 1);
            curMap = MapEnum.Forest;
        }
        else
        {
            // The stored int is cast without a range check.
            curMap = (MapEnum)PlayerPrefs.GetInt("CurMap");
        }
    }

    public void SaveCurMap()
    {
        Accessor.PlayerPrefsManagerScript.SetPlayerPref("CurMap", (int)curMap);
    }
}

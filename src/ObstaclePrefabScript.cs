/*
 * Holds one enemy family's obstacle instances for the pool in ObstacleManager. InitObstaclePrefab
 * instantiates each prefab in obstacleList whose XML family matches obstaclePrefabFamily. It sets
 * the family, type and unlock kill count on the new object's IObstacle, parents the object under
 * this one and leaves it inactive. ObstacleManager then picks a type from obstacleInterfaceList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstaclePrefabScript : MonoBehaviour 
{
    #region PROPERTIES
    public List<IObstacle> obstacleInterfaceList;
    public GameObject [] obstacleList;

    public EnemyFamilyEnum obstaclePrefabFamily;
    #endregion

    #region CALLED
    void Awake()
    {
        // Created in Awake, so InitObstaclePrefab must run after Awake.
        obstacleInterfaceList = new List<IObstacle>();
    }
    #endregion

    #region PUBLIC USE
    public void InitObstaclePrefab()
    {
        foreach (var item in obstacleList)
        {
            EnemyFamilyEnum tempFamily = EnemyXMLParser.ReadFamilyFromXML(item.name, true);
            // Prefabs of other families are skipped, so a family with no matching prefab leaves
            // this list empty.
            if (obstaclePrefabFamily == tempFamily)
            {
                GameObject enemyObj = Instantiate(item, Vector3.zero, Quaternion.identity) as GameObject;
                IObstacle interfaceObj = enemyObj.GetInterface<IObstacle>();

                interfaceObj.SetObstacleFamily(tempFamily);
                interfaceObj.SetObstacleType(TypeIdentifier.IdentifyObstacleName(item.name));
                interfaceObj.SetUnlockLevel(EnemyXMLParser.ReadUnlockKillCountFromXML(item.name, EnemyTypeEnum.Obstacle));

                obstacleInterfaceList.Add(interfaceObj);

                enemyObj.transform.parent = transform;
                enemyObj.SetActive(false);
            }
        }
    }
    #endregion

    #region PRIVATE USE
    #endregion
}

/*
 * Splits MonPrefabList in order across the child shelf floors. Each floor takes up to its entry in
 * _objectPerShelfFloorList, so the last prefab lands on the last floor reached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonShelfScript : ShelfScript
{
	public MonShelfScript()
	{
        
    }

	//game-play y繹netiyor.EnemyManger mant覺奴覺nda kodlad覺m.
	public override void InitShelfObjects (float distanceFromEdges)
	{
		shelfFloorList = GetComponentsInChildren<ShelfFloorScript>().ToList();//her raf bas覺r覺l覺yor
		shelfObjectScriptList = new List<ShelfObjectScript>();
		createdMonList =  new List<GameObject>();
		this.distanceFromEdges = distanceFromEdges;
		
		List<GameObject> floorPrefabs = new List<GameObject>();
		int count = 0;
		int shelfFloorCount = 0;
		foreach(ShelfFloorScript script in shelfFloorList)
		{
			//do sonraki shelf floorunda farkl覺 sayida(perShelfFloor){monster} basilacak. ona gore ayarlama yapiyoruz.
			floorPrefabs.Clear();
			for(int i = 0; i < _objectPerShelfFloorList[shelfFloorCount]; i++)
			{
				// E.g. 5 prefabs with counts [2,2,2] give floors of 2, 2 and 1.
				if(count < MonPrefabList.Count)
				{
					floorPrefabs.Add(MonPrefabList[count]);
					count++;
				}
			}
			shelfFloorCount++;
			
			// No item info is passed; the monster floor ignores it.
			script.InitShelf(floorPrefabs, null);
		}
	}
}

/*
 * Spreads the store's "costumes" items over the child shelf floors in order. Each floor takes up
 * to its entry in _objectPerShelfFloorList, and every slot uses MonPrefabList[0] as its prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LumShelfScript : ShelfScript
{
	List<ItemInfo> _lumInfoList;

	public LumShelfScript()
	{
        
    }
	//game-play yönetiyor.EnemyManger mantýðýnda kodladým.
	public override void InitShelfObjects (float distanceFromEdges)
	{
		_lumInfoList = Accessor.StoreScript.itemInfoList.Where(val => val.CategoryType == "costumes").ToList();

		shelfFloorList = GetComponentsInChildren<ShelfFloorScript>().ToList();//her raf bas覺r覺l覺yor
		shelfObjectScriptList = new List<ShelfObjectScript>();
		createdMonList =  new List<GameObject>();
		this.distanceFromEdges = distanceFromEdges;
		
		List<GameObject> floorPrefabs = new List<GameObject>();
		List<ItemInfo> _itemInfoList = new List<ItemInfo>(); 
		
		int count = 0;
		int shelfFloorCount = 0;
		foreach(ShelfFloorScript script in shelfFloorList)
		{
			//do sonraki shelf floorunda farkl覺 sayida(perShelfFloor){monster} basilacak. ona gore ayarlama yapiyoruz.
			floorPrefabs.Clear();
			_itemInfoList.Clear();
			// _objectPerShelfFloorList needs an entry for every floor; e.g. counts [3,3] with 4
			// costumes give floor 0 three items and floor 1 one.
			for(int i = 0; i < _objectPerShelfFloorList[shelfFloorCount]; i++)
			{
				// Once the costumes run out, later floors receive empty lists.
				if(count < _lumInfoList.Count)
                {
					_itemInfoList.Add(_lumInfoList[count]);
					floorPrefabs.Add(MonPrefabList[0]);
					count++;
				}
			}
			shelfFloorCount++;
			
			script.InitShelf(floorPrefabs, _itemInfoList);
		}
	}
}

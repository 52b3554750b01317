/*
 * Fills one shelf floor with monster instances and their signs, using the parent shelf's family.
 * Each sign is added to the parent's list and then initialized from the last entry. The prefab
 * equal to the parent's last MonPrefabList entry is set up as the boss and all others as regular
 * monsters.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonShelfFloorScript : ShelfFloorScript 
{
	public MonShelfFloorScript()
	{
        
    }
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}
	
	public override void InitShelf(List<GameObject> objectList,  List<ItemInfo> itemInfoList)
	{
		base.InitShelf(objectList, null);
		
		_family = _parentShelfScript.family;
		
		GameObject shelfObject;
		GameObject monInstance;
		Vector3 objectPos;
		int round = 0;
		foreach(var obj in objectList)
		{
			//monsterlarýn önüne basýlacak tabelalar
			shelfObject = Instantiate(_shelfObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			shelfObject.transform.parent = this.transform;
			_parentShelfScript.shelfObjectScriptList.Add(shelfObject.GetComponent<ShelfObjectScript>());
			if(round == 0)
			{
				_nameTagSizeX = shelfObject.transform.FindChild("ObjectNameTag").renderer.bounds.extents.x;
			}
			//monsterlar
			monInstance = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			_parentShelfScript.createdMonList.Add(monInstance);
			
			//raf objelerinin pozisyonunu ayarlýyoruz
			objectPos = CalculateObjectPosition(round);
			
			// Reference comparison with the prefab asset: with prefabs [A, B, C], the instance of
			// C goes through InitShelfObjectForBoss.
			if(obj != _parentShelfScript.MonPrefabList[_parentShelfScript.MonPrefabList.Count - 1])
				_parentShelfScript.shelfObjectScriptList[_parentShelfScript.shelfObjectScriptList.Count - 1].InitShelfObjectForMons(monInstance, objectPos, _yDistanceFromGround, _family);
			else
				_parentShelfScript.shelfObjectScriptList[_parentShelfScript.shelfObjectScriptList.Count - 1].InitShelfObjectForBoss(monInstance, objectPos, _yDistanceFromGround, _family);

			round ++;
		}
	}
}

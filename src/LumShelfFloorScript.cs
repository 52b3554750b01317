/*
 * Fills one shelf floor with costume items. For each prefab it creates a sign object under this
 * floor and an instance of the prefab, and adds both to the parent shelf's lists. It then passes
 * the instance, the matching ItemInfo and the computed slot position to that sign's
 * InitShelfObjectForLum.
 */
using UnityEngine;
using System.Collections.Generic;

public class LumShelfFloorScript : ShelfFloorScript 
{

	public LumShelfFloorScript()
	{
        
    }
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}
	
	/// <summary>
	/// objectList and itemInfoList are read by the same index, so itemInfoList needs at least as
	/// many entries as objectList.
	/// </summary>
	public override void InitShelf(List<GameObject> objectList, List<ItemInfo> itemInfoList)
	{
		base.InitShelf(objectList, null);
		
		GameObject shelfObject;
		GameObject monInstance;
		Vector3 objectPos;
		int itemInfoCount = 0;
		
		for(int i = 0; i < objectList.Count ; i++)
		{
			//monsterlarýn önüne basýlacak tabelalar
			shelfObject = Instantiate(_shelfObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			// Only the first sign is measured; _nameTagSizeX is set before the first
			// CalculateObjectPosition call.
			if(i == 0)
			{
				_nameTagSizeX = shelfObject.transform.FindChild("ObjectNameTag").renderer.bounds.extents.x;
			}
			shelfObject.transform.parent = this.transform;
			_parentShelfScript.shelfObjectScriptList.Add(shelfObject.GetComponent<ShelfObjectScript>());
			//monsterlar
			monInstance = Instantiate(objectList[i], Vector3.zero, Quaternion.identity) as GameObject;
			_parentShelfScript.createdMonList.Add(monInstance);
			
			//raf objelerinin pozisyonunu ayarlýyoruz
			objectPos = CalculateObjectPosition(itemInfoCount);
			
			//(_parentShelfScript.shelfObjectScriptList[_parentShelfScript.shelfObjectScriptList.Count - 1] shelfobjectscript'lerden en son elemaný alýyoruz)
			//itemInfoList parametresini case koduna alabiliyoruz.
			_parentShelfScript.shelfObjectScriptList[_parentShelfScript.shelfObjectScriptList.Count - 1].InitShelfObjectForLum(monInstance, itemInfoList[i], objectPos, _yDistanceFromGround);
			itemInfoCount++;
		}
	}
}

/*
 * Abstract base holding a shelf's inspector settings and created lists. ShelfFloorScript reads its
 * prefab, edge distance and ground height, and each subclass fills the shelves through
 * InitShelfObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ShelfScript : MonoBehaviour {

	public GameObject ShelfObjectPrefab;
	public List<GameObject> MonPrefabList;
	public float yDistanceFromGround;
	public EnemyFamilyEnum family;
	public List<ShelfFloorScript> shelfFloorList;
	public List<ShelfObjectScript> shelfObjectScriptList;
	public List<GameObject> createdMonList;
	
	public float distanceFromEdges;
	public float distanceBetweenOjects;
	public float totalDistance;
	public float leftEdgePosX;
	public float nameTagSizeX;
	public float initPosX;
	public int[] _objectPerShelfFloorList = new int[3];

	public abstract void InitShelfObjects(float distanceFromEdges);
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for one shelf floor; subclasses fill it with objects and space them evenly between the two
/// edge margins.
/// </summary>
public abstract class ShelfFloorScript : MonoBehaviour {

	// parents
	protected ShelfScript _parentShelfScript;
	
	// prefabs
	protected GameObject _shelfObjectPrefab;
	
	// objectPositionInformation
	protected float _distancBetweenObjects;
	protected float _totalDistance;
	protected float _leftEdgePos;
	protected float _distanceFromEdges;
	protected float extraDistance = 0.001f;
	protected float _nameTagSizeX;
	protected float _yDistanceFromGround;
	
	// etc
	protected EnemyFamilyEnum _family;
	
	// shelf objects
	protected tk2dSprite _shelfLeft;
	protected tk2dSprite _shelfRight;
	protected GameObject _shelfMidParent;
	protected GameObject _shelfMidPrefab;
	
	// variables
	protected int objectCount;
	
	/// <summary>
	/// The parent must carry a ShelfScript and a child named ShelfMid must exist, or InitShelf
	/// fails.
	/// </summary>
	virtual protected void Start() {
		_parentShelfScript = transform.parent.GetComponent<ShelfScript>();
		_shelfMidParent = transform.FindChild("ShelfMid").gameObject;
	}
	
	
	/// <summary>
	/// Reads the parent script and the ShelfMid renderer, so it finds them itself when called before Start.
	/// </summary>
	virtual public void InitShelf(List<GameObject> objectList, List<ItemInfo> itemInfoList = null) {
		Start();
		objectCount = objectList.Count;
		
		float shelfSizeX = _shelfMidParent.renderer.bounds.size.x;
		_leftEdgePos = transform.position.x + (shelfSizeX / 2);
		
		_shelfObjectPrefab = _parentShelfScript.ShelfObjectPrefab;
		_distanceFromEdges = _parentShelfScript.distanceFromEdges;
		_totalDistance = shelfSizeX - (2 * _distanceFromEdges);
		_yDistanceFromGround = _parentShelfScript.yDistanceFromGround;
	}
	
	protected Vector3 CalculateObjectPosition(int index) {
		Vector3 objectTransform = Vector3.zero;
		
		if(index == 0) {
			// Runs once, on the first index, so callers must ask for index 0 before any other;
			// repeating index 0 shrinks the width again.
			_totalDistance -= (2 * _nameTagSizeX * Accessor.SpeciesContainerScript.ShelfObjectScale);
			// With a single object the gap is zero. Example:
			// width 10, count 5 gives a gap of 2.5.
			_distancBetweenObjects = objectCount > 1 ? _totalDistance / (objectCount - 1) : 0.0f;
		}
		// Result is local to the floor: the offset from the edge, plus the scaled name tag width
		// and margin, plus index times the gap.
		objectTransform.x = this.transform.position.x - _leftEdgePos + (_nameTagSizeX * Accessor.SpeciesContainerScript.ShelfObjectScale) + _distanceFromEdges + (index * _distancBetweenObjects);
		objectTransform.y = 0.0f;
		objectTransform.z = -0.5f;
		return objectTransform;
	}
}

/*
 * Builds and drives a horizontal carousel of monster species for one enemy family, and shows the
 * name and info of the one at the front. Start reads the family's entries from the CharacterInfo
 * XML resource, matches them to prefabs, and builds twice MonstiezInStageCount slots, each a
 * carrier holding a shadow plus one hidden instance per species. Drag or fling input rotates this
 * transform through RotateTransformCarousel. MoveCarousel counts how many slot widths have passed
 * an edge and swaps the next species, from a right or left order list, into the slot at that edge.
 * RotateMonsters then moves the carriers to follow their slots and focuses whichever one sits at
 * the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class SpeciesBrowseActiveScript : MonoBehaviour
{
	/// <summary>
	/// Display fields for one XML character entry, all lowercased except Family, which is resolved
	/// from the raw family string.
	/// </summary>
	public struct MonstiezInfo
	{
		public string Name;
		public string Display;
		public string Info;
		public string UnlockLevel;
		public EnemyFamilyEnum Family;
		public MonstiezInfo (string name, string display, string info, string unlockLevel, string family)
		{
			this.Name = name;
			this.Display = display;
			this.Info = info;
			this.UnlockLevel = unlockLevel;
			this.Family = TypeIdentifier.IdentifyEnemyFamily(family);
		}
	}

	/// <summary>
	/// Minimum speed, in world x units per second over the stored samples, at which a release
	/// counts as a fling instead of a snap.
	/// </summary>
	private const float MinDistance = 10.5f;
	/// <summary>
	/// Multiplier on the fling distance after it is damped by log10 of the speed.
	/// </summary>
	private const float SpeedCoeff = 2.5f;

	public float InitScale = 0.8f;
	public float FocusScale = 1.2f;

	public int MonstiezInStageCount = 9;
	public EnemyFamilyEnum enemyFamily;
	public Collider ButtonCollider;
	public GameObject CenterObjPrefab;
	public GameObject PreviousScaledMonsty;
	public Transform LockedCharacter;
	public Transform ShadowPrefab;
	private List < GameObject > _centerObjects;
	public List <Transform> AllMonstiez;
	public tk2dTextMesh MonstyInfo;
	public tk2dTextMesh MonstyName;

	private Vector3 _currentMousePos;
	private Vector3 _prevMousePos;
	private Vector3 _currentPos;
	private Vector3 _prevPos;

	/// <summary>
	/// Offset added to each slot index so the slots are spread a quarter turn round from slot zero.
	/// </summary>
	private double _startIndexConst;

	private CurActionEnum _curAction;
	private ShopCurSideEnum _curMovement;
	/// <summary>
	/// Up to five recent pointer samples as (world x, Time.time), used to work out the speed on
	/// release.
	/// </summary>
	private List <KeyValuePair <float, float>> _lastFiveMovement;
	private GameObject _placeObject;
	private float _degreePerItem;
	private int _monstiezCount;
	private List <Transform> _monstiezCarriers;
	/// <summary>
	/// Species names in carousel order, filled from the XML position; slots 0 to
	/// MonstiezInStageCount-1 start out showing entries 0 to MonstiezInStageCount-1.
	/// </summary>
	public string[] _monstiezRightOrderArr;
	/// <summary>
	/// Reversed copy of the right order, read when the drag moves left to right.
	/// </summary>
	public string[] _monstiezLeftOrderArr;
	/// <summary>
	/// Degrees the edge slot still has to turn before the first swap of the current movement.
	/// </summary>
	private float _gap;
	private float _rotateEndPreviousValue;
	/// <summary>
	/// True once the gap has been used up, so later swaps each cost one full _degreePerItem.
	/// </summary>
	private bool _isCarouselStarted;
	/// <summary>
	/// Set by OnRotateEnds and cleared by the first nonzero RotateEndUpdate step; while set,
	/// MoveCarousel recomputes the gap.
	/// </summary>
	private bool _onRotateEndsStarted;
	/// <summary>
	/// Degrees turned since the last swap, per direction and indexed by (int)_curMovement; slot 0
	/// is filled by negative amounts and slot 1 by positive ones.
	/// </summary>
	private float[] _rotateTotals;
	/// <summary>
	/// Totals per direction that ClearRotateTotals does not reset.
	/// </summary>
	private float[] _rotateTotalsFromStart;
	/// <summary>
	/// Carrier indexes that receive the next species, per direction; they start at the last slot
	/// and at MonstiezInStageCount.
	/// </summary>
	public int[] _curMonstieIndexes;
	/// <summary>
	/// Read positions in the left and right order arrays; each swap moves both, one up and one
	/// down, modulo the species count.
	/// </summary>
	public int[] _monstieOrderIndexes;
	private int _rotateDirection;


	public float PlaceRadius;
	public float ShadowScaleConstant;
	public int maxTouchCount = 5;
	/// <summary>
	/// Body width per species name, times ShadowScaleConstant, gives the x scale of the shadow
	/// under that species.
	/// </summary>
	private Dictionary<string, float> _monstyBodySizeForShadow;
	/// <summary>
	/// Species name to its position among the XML character elements.
	/// </summary>
	public Dictionary<string, int> _monstyRightOrderDict;
	/// <summary>
	/// Maps each spawned instance to its SpeciesMonsterScript; OriginalName keeps the species name
	/// even on locked placeholders, which carry LockedCharacter's name.
	/// </summary>
	private Dictionary<GameObject,SpeciesMonsterScript> _monstyAndScript;
	private int touchCount;


	// SIGN CHANGE
	public float SignChangeFrequency;
	public GameObject SignChangeParticle;
	public Dictionary<string,GameObject> SignChangeParticles;
	private Quaternion _originalRotation;
	private List<EnemyNameEnum> _openMonsterList;
	
	public List<MonstiezInfo> MonstiezinfoList;
	public string LockedCharacterDisplay = "Locked";
	public string LockedCharacterPrefix;
	public string LockedCharacterPostfix;
	/// <summary>
	/// Creates the collections that LoadCharacterInfosFromXML and InstantiateSpecies add to during
	/// Start, and keeps the starting rotation for InitSpeciesScene.
	/// </summary>
	private void Awake()
	{
		_openMonsterList = new List<EnemyNameEnum>();
		_originalRotation = transform.rotation;
		MonstiezinfoList = new List<MonstiezInfo>();
		_monstyRightOrderDict = new Dictionary<string, int>();
	}

	/// <summary>
	/// The order is required: the XML fills MonstiezinfoList and the order dictionary, which
	/// InitVariables and InstantiateSpecies then read.
	/// </summary>
	private void Start ()
	{
		LoadCharacterInfosFromXML();
		InitVariables();
		InstantiateSpecies();
	}

	private void InitVariables()
	{
		// Each match is an exact name comparison against the lowercased XML name; First throws if
		// no prefab in the list has that name.
		foreach(var info in MonstiezinfoList)
			AllMonstiez.Add(Accessor.UserScript.allMonomonsList.First(val => val.name == info.Name));

		// Degrees per slot; with MonstiezInStageCount 9 there are 18 slots of 20 degrees each.
		_degreePerItem = (360f / (MonstiezInStageCount*2));
		_centerObjects = new List<GameObject>();
		_curAction = CurActionEnum.Idle;
		_lastFiveMovement = new List<KeyValuePair<float, float>>();
		_monstiezCount = MonstiezInStageCount*2;
		_curMonstieIndexes = new int[2];	
		_curMonstieIndexes[0] = _monstiezCount - 1;
		_curMonstieIndexes[1] = MonstiezInStageCount;
		_monstieOrderIndexes = new int[]{0, MonstiezInStageCount};
		_monstiezCarriers = new List<Transform>();
		_rotateTotals = new float[2];
		_rotateTotalsFromStart = new float[2];
		// Moves the prefab's first child PlaceRadius out along z before any clone is made, so
		// every slot clone carries that offset.
		_placeObject = CenterObjPrefab.transform.GetChild(0).gameObject;
		_placeObject.transform.position = new Vector3(0, 0 , PlaceRadius);		
		_monstyBodySizeForShadow = new Dictionary<string, float>();
		_monstiezRightOrderArr = new string[AllMonstiez.Count];
		_monstiezLeftOrderArr = new string[AllMonstiez.Count];
		_monstyAndScript = new Dictionary<GameObject, SpeciesMonsterScript>();
		SignChangeParticles = new Dictionary<string, GameObject>();
	}

	/// <summary>
	/// For each slot, clones a centre object turned to its angle and creates a carrier parented
	/// outside this transform, so the carrier follows the slot position without spinning. Shadow is
	/// the first child, and every species is added to the carrier inactive.
	/// </summary>
	private void InstantiateSpecies()
	{
		// With 18 slots: 360/18 = 20, 90/20 = 4.5, floor 4, so the constant is 14.
		_startIndexConst = _monstiezCount - Math.Floor(90d / (360d/_monstiezCount));		
		for (int i = 0; i < _monstiezCount; i++)
		{
			var tempObj = Instantiate(CenterObjPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			_centerObjects.Add(tempObj);
			tempObj.transform.parent = transform;			
			
			// Slot 0 gets index (0+14)%18 = 14, giving a local y angle of -280 degrees.
			double index = ((i + _startIndexConst) % (MonstiezInStageCount*2));			
			tempObj.transform.localEulerAngles = new Vector3(0, (float)(-index*_degreePerItem), 0);
			
			tempObj.transform.localPosition = Vector3.zero;
			
			
			var tempCarrier = new GameObject("MonstiezCarrier" +  i);
			tempCarrier.transform.parent = Accessor.SpeciesScenePrefab.transform;
			tempCarrier.transform.parent = transform.parent;
			// The shadow is added before any monster, so GetChild(0) on a carrier is always its
			// shadow, as the code further down relies on.
			Transform shadow = Instantiate(ShadowPrefab, new Vector3(0,0,-0.01f), Quaternion.identity) as Transform;
			shadow.name = "_Shadow";
			shadow.parent = tempCarrier.transform;
			
			for(int k = 0;k<AllMonstiez.Count;k++)
			{
				// Owned species get a real animated clone; others get a LockedCharacter clone
				// whose OriginalName still records the species.
				var identifiedName = TypeIdentifier.IdentifyEnemyName(AllMonstiez[k].name);
				Transform tempMonster;
				if(Accessor.UserScript.GetOwnedMonomonListForSpecies().Contains(identifiedName))
				{
					if(i == 0 )
						_openMonsterList.Add(identifiedName);
					tempMonster = Instantiate(AllMonstiez[k],Vector3.zero,Quaternion.identity) as Transform;
					tempMonster.name = AllMonstiez[k].name;
					tempMonster.animation.playAutomatically = true;

				}
				else
				{
					tempMonster = Instantiate(LockedCharacter,Vector3.zero,Quaternion.identity) as Transform;
					tempMonster.name = LockedCharacter.name;
				}
				// The extra 0.001 on y matches the scale that SetScaleTo and the focus scale use
				// elsewhere.
				tempMonster.transform.localScale = new Vector3(InitScale,InitScale+0.001f,InitScale);			
				
				tempMonster.gameObject.AddComponent<SpeciesMonsterScript>();
				tempMonster.parent = tempCarrier.transform;
				tempMonster.gameObject.SetActive(false);
				_monstyAndScript.Add(tempMonster.gameObject,tempMonster.gameObject.GetComponent<SpeciesMonsterScript>());
				_monstyAndScript[tempMonster.gameObject].OriginalName = AllMonstiez[k].name;

				// Only during the first carrier are the order array and body widths filled, since
				// every carrier holds the same species.
				if(i == 0)
				{
					string tempName = _monstyAndScript[tempMonster.gameObject].OriginalName + "_body";					
					// The name is stored at (XML position + MonstiezInStageCount/2) modulo the
					// species count.
					_monstiezRightOrderArr[(_monstyRightOrderDict[_monstyAndScript[tempMonster.gameObject].OriginalName]+MonstiezInStageCount/2)%_monstiezRightOrderArr.Count()] = AllMonstiez[k].name;
					// Owned models are measured on their named body renderer, and placeholders on
					// their first child's renderer.
					if(tempMonster.name != LockedCharacter.name)
						_monstyBodySizeForShadow.Add(_monstyAndScript[tempMonster.gameObject].OriginalName,tempMonster.FindChild(tempName + "_carrier").FindChild(tempName).renderer.bounds.size.x);
					else 
						_monstyBodySizeForShadow.Add(_monstyAndScript[tempMonster.gameObject].OriginalName, tempMonster.GetChild(0).gameObject.renderer.bounds.size.x);
				}			
				
				if(tempMonster.name != LockedCharacter.name)
					tempMonster.animation.enabled = false;

				// Only the first MonstiezInStageCount carriers start with a visible species; the
				// others stay empty until a swap fills them.
				if(i < MonstiezInStageCount)
				{
					if(tempMonster.name == _monstiezRightOrderArr[i] || _monstyAndScript[tempMonster.gameObject].OriginalName == _monstiezRightOrderArr[i])															
					{
						tempMonster.gameObject.SetActive(true);
						// Sizes the shadow to the species just shown, then focuses it with no
						// animation if its slot is at the front.
						tempCarrier.transform.GetChild(0).localScale = new Vector3(_monstyBodySizeForShadow[AllMonstiez[k].name] * ShadowScaleConstant, tempMonster.localScale.y,tempMonster.localScale.z);
						
						CheckMiddle(_centerObjects[i].transform.rotation.eulerAngles.y, tempMonster, true);
					}				
				}
			}
			_monstiezCarriers.Add(tempCarrier.transform);
			// Carriers are placed at the world position of the slot's offset child, because they
			// are not children of the rotating transform.
			tempCarrier.transform.position = _centerObjects[i].transform.GetChild(0).position;
		}
		// The left order is the right order reversed, so both directions walk the same cycle.
		Array.Copy(_monstiezRightOrderArr, _monstiezLeftOrderArr,_monstiezRightOrderArr.Length);
		Array.Reverse(_monstiezLeftOrderArr);
	}

	public void StartScene()
	{
		InitSpeciesScene();
	}

	/// <summary>
	/// Resets the rotation and the swap indexes to their starting values, upgrades placeholders for
	/// species owned since the last build, then re-shows the first MonstiezInStageCount order
	/// entries.
	/// </summary>
	private void InitSpeciesScene()
	{
		transform.rotation = _originalRotation;
		_curMonstieIndexes[0] = _monstiezCount - 1;
		_curMonstieIndexes[1] = MonstiezInStageCount;
		_monstieOrderIndexes[0] = 0;
		_monstieOrderIndexes[1] = MonstiezInStageCount;
		foreach (Transform monst in AllMonstiez)
		{
			EnemyNameEnum identifiedName = TypeIdentifier.IdentifyEnemyName(monst.name);
			// Only species that are owned now but not yet in _openMonsterList are rebuilt.
			if(!_openMonsterList.Contains(identifiedName) && Accessor.UserScript.GetOwnedMonomonListForSpecies().Contains(identifiedName))
			{
				_openMonsterList.Add(identifiedName);
				for(int i = 0;i<_monstyAndScript.Count;i++)
				{
					var tempMost = _monstyAndScript.ElementAt(i);
					if(TypeIdentifier.IdentifyEnemyName(tempMost.Value.OriginalName) != identifiedName)
						continue;
					// Every carrier's instance of this species is replaced by a fresh owned clone
					// under the same carrier, and the dictionary entry is swapped to it.
					var tempMonst = Instantiate(monst,Vector3.zero,Quaternion.identity) as Transform;
					tempMonst.name = monst.name;
					tempMonst.animation.playAutomatically = true;
					tempMonst.transform.localScale = new Vector3(InitScale,InitScale+0.001f,InitScale);		
					var monsterScr =  tempMonst.gameObject.AddComponent<SpeciesMonsterScript>();
					tempMonst.gameObject.SetActive(false);
					tempMonst.parent = _monstyAndScript.ElementAt(i).Key.transform.parent;
					tempMonst.transform.position = Vector3.zero;
					tempMonst.transform.rotation = Quaternion.identity;
					if(tempMonst.name != LockedCharacter.name)
						tempMonst.animation.enabled = false;
					monsterScr.OriginalName = monst.name;
					DestroyImmediate(_monstyAndScript.ElementAt(i).Key);
					_monstyAndScript.Remove(_monstyAndScript.ElementAt(i).Key);
					_monstyAndScript.Add(tempMonst.gameObject,monsterScr);
					tempMonst.transform.localPosition = Vector3.zero;
					tempMonst.transform.localRotation = Quaternion.identity;
					// The shadow is first sized with the stored placeholder width; the real body
					// width is recorded just below for later swaps.
					var emptyShadow = tempMonst.parent.transform.GetChild(0);
					emptyShadow.localScale = new Vector3(_monstyBodySizeForShadow[monst.name] * ShadowScaleConstant, tempMonst.localScale.y,tempMonst.localScale.z); 
					
					
					
					string tempName = _monstyAndScript[tempMonst.gameObject].OriginalName + "_body";
					_monstyBodySizeForShadow[monst.name] = tempMonst.FindChild(tempName + "_carrier").FindChild(tempName).renderer.bounds.size.x;
				}
			}
		}

		for(int i = 0;i<MonstiezInStageCount;i++)
		{
			var temp = _monstiezRightOrderArr[i];
			foreach(Transform child in _monstiezCarriers[i])
			{
				ActivateSelectedMonsters(temp, child);

			}
		}
		// Re-runs the front check so the name, info and focus match the reset rotation.
		RotateMonsters();
	}

	/// <summary>
	/// The loop starts at 1, so the first character element is never read. Name, display, info and
	/// unlock level are lowercased, and duplicate names make Dictionary.Add throw.
	/// </summary>
	private void LoadCharacterInfosFromXML()
	{
		UnityEngine.Object xmlData = Resources.Load("CharacterInfo", typeof(TextAsset));
		XDocument xdoc = XDocument.Parse(xmlData.ToString());
		for (int i = 1; i < xdoc.Descendants("character").Count(); i++)
		{
			var character = xdoc.Descendants("character").ElementAt(i);
			var name = character.Attribute("name").Value;
			var display = character.Attribute("display").Value;
		    var info = character.Value;
		    var unlocklevel = character.Attribute("unlocklevel").Value;
		    var family = character.Attribute("family").Value;
			name = name.ToLower();
			display = display.ToLower();
		    info = info.ToLower();
		    unlocklevel = unlocklevel.ToLower();
		    if (TypeIdentifier.IdentifyEnemyFamily(family) == enemyFamily)
            {
                MonstiezinfoList.Add(new MonstiezInfo(name, display, info, unlocklevel, family));
		        _monstyRightOrderDict.Add(name, (i));
		    }
		}
	}

	public void UpdateFrame()
	{
		CheckMouseInput();
	}

	/// <summary>
	/// Positive amounts mean right to left and negative amounts left to right. The turn is added to
	/// that direction's total, and the gap is recomputed when a gesture starts, after a rotate end,
	/// or when the direction flips.
	/// </summary>
	private void MoveCarousel(float rotateAmount)
	{
		float rotatedItem = 0;
		var tempCurMovement = _curMovement;
		if (rotateAmount < 0)
		{
			_rotateTotals[0] += Math.Abs(rotateAmount);	
			_rotateTotalsFromStart[0] += Math.Abs(rotateAmount);			
			_curMovement = ShopCurSideEnum.LeftToRight;
		}
		else if (rotateAmount > 0)
		{
			_rotateTotals[1] += rotateAmount;
			_rotateTotalsFromStart[1] += Math.Abs(rotateAmount);			
			_curMovement = ShopCurSideEnum.RightToLeft;
		}

		if(_curAction == CurActionEnum.StartGestureDrawing || _onRotateEndsStarted || _curMovement != tempCurMovement)
		{
			if(_curMovement != tempCurMovement)
			{
				
				// On a flip, the new direction's total restarts from this step alone, and the gap
				// has to be crossed again.
				_rotateTotals[(int)_curMovement] = Math.Abs(rotateAmount);	
				_isCarouselStarted = false;
			}
			CalculateSideRelatedGap();
		}
		// Any whole number of items passed triggers that many swaps.
		rotatedItem = CalculateRotatedItem(rotatedItem);
		
		if (rotatedItem >= 1)			
			ActivateRotatedMonsters(rotatedItem);

	}

	private void CalculateSideRelatedGap()
	{
		if(_curMovement == ShopCurSideEnum.LeftToRight)
		{
			
			CalculateGap(90);
		}
		else if (_curMovement == ShopCurSideEnum.RightToLeft)
		{
			CalculateGap(270);
		}
	}

	/// <summary>
	/// Gap is the angle between the edge slot's world y and the side point, 90 degrees for
	/// left-to-right and 270 for right-to-left.
	/// </summary>
	private void CalculateGap(float degree)
	{		
		_gap = Mathf.Abs(degree - _centerObjects[_curMonstieIndexes[(int)_curMovement]].transform.rotation.eulerAngles.y);		
		_isCarouselStarted = false;
	}

	/// <summary>
	/// Example with gap 5, total 27 and 20 degrees per item: 27 ≥ 5 leaves 22 and counts 1, then
	/// adds 22/20, giving 2.1, so two swaps follow.
	/// </summary>
	private float CalculateRotatedItem(float rotatedItem)
	{
		if (_isCarouselStarted == false && _rotateTotals[(int)_curMovement] >= _gap)
		{
			_rotateTotals[(int)_curMovement] -= _gap;
			rotatedItem++;	
		}
		rotatedItem += _rotateTotals[(int)_curMovement] / _degreePerItem;
		return rotatedItem;
	}

	/// <summary>
	/// Same formula as the overload above, but on a passed total, with no _isCarouselStarted check
	/// and no change to stored state.
	/// </summary>
	private float CalculateRotatedItem(float rotatedItem, float rotateTotal)
	{
		Debug.Log("WE USE THIS METHOD?");
		if (rotateTotal >= _gap)
		{
			
			rotateTotal -= _gap;
			rotatedItem++;	
		}
		rotatedItem += rotateTotal / _degreePerItem;
		return rotatedItem;
	}

	/// <summary>
	/// Each pass reads the next name for the current direction, moves both order indexes, shows
	/// that name in the edge carrier, and then moves both edge slot indexes one step.
	/// </summary>
	private void ActivateRotatedMonsters(float rotatedItem)
	{
		for (int i = 0; i < (int)rotatedItem; i++)
		{
			string tempMonstie = null;
			var monsterCount = AllMonstiez.Count;
			if(_curMovement == ShopCurSideEnum.LeftToRight)
			{
				tempMonstie = _monstiezLeftOrderArr[_monstieOrderIndexes[0]];
				// Adding the count before the modulo keeps a -1 step non-negative, since C# %
				// keeps the sign: with 5 species, (0 - 1 + 5) % 5 = 4.
				_monstieOrderIndexes[0] = (_monstieOrderIndexes[0] + 1 + monsterCount) % monsterCount;
				_monstieOrderIndexes[1] = (_monstieOrderIndexes[1] - 1 + monsterCount) % monsterCount;
			}
			else if (_curMovement == ShopCurSideEnum.RightToLeft)
			{
				tempMonstie = _monstiezRightOrderArr[_monstieOrderIndexes[1]];
				_monstieOrderIndexes[0] = (_monstieOrderIndexes[0] - 1 + monsterCount) % monsterCount;
				_monstieOrderIndexes[1] = (_monstieOrderIndexes[1] + 1 + monsterCount) % monsterCount;
			}
			
			
			foreach (Transform child in _monstiezCarriers[_curMonstieIndexes[(int)_curMovement]])
			{
				ActivateSelectedMonsters(tempMonstie, child);
				
			}
			// The first swap after a gap costs nothing more because the gap was subtracted
			// already; each later swap removes one item width, so 22 in the example above leaves
			// 2.
			if (_isCarouselStarted == false)
				_isCarouselStarted = true;
			else
				_rotateTotals[(int)_curMovement] -= _degreePerItem;


			if (_curMovement == ShopCurSideEnum.LeftToRight)
			{
				_curMonstieIndexes[0] = (_curMonstieIndexes[0] - 1 + _monstiezCount)% _monstiezCount;
				_curMonstieIndexes[1] = (_curMonstieIndexes[1] - 1 + _monstiezCount)% _monstiezCount;
			}
			else if (_curMovement == ShopCurSideEnum.RightToLeft)
			{
				_curMonstieIndexes[1] = (_curMonstieIndexes[1] + 1 + _monstiezCount)% _monstiezCount;
				_curMonstieIndexes[0] = (_curMonstieIndexes[0] + 1 + _monstiezCount)% _monstiezCount;
			}
			


		}
	}

	/// <summary>
	/// A shadow child is resized to the target species. Any other active child is hidden, and a
	/// monster child is shown when its own name or its OriginalName matches.
	/// </summary>
	private void ActivateSelectedMonsters(string tempMonstie, Transform child)
	{		
		
		if(child.name == "_Shadow")
		{
			child.localScale = new Vector3(_monstyBodySizeForShadow[tempMonstie] * ShadowScaleConstant,child.localScale.y,child.localScale.z);
		}
		else if(child.gameObject.activeInHierarchy)
		{		
			child.gameObject.SetActive(false);
		}			

		if(child.name == tempMonstie || child.name != "_Shadow" &&  _monstyAndScript[child.gameObject].OriginalName == tempMonstie)
			child.gameObject.SetActive(true);
	}
	
	
	/// <summary>
	/// Moves each carrier to its slot's current world position and runs the front check on its
	/// first active monster only.
	/// </summary>
	private void RotateMonsters()
	{
		
		for(int i = 0;i<_monstiezCount;i++)
		{
			_monstiezCarriers[i].transform.position = _centerObjects[i].transform.GetChild(0).position;
			{
				foreach(Transform child in _monstiezCarriers[i].Cast<Transform>().Where(child => child.name != "_Shadow").Where(child => child.gameObject.activeInHierarchy))
				{
					CheckMiddle(_centerObjects[i].transform.rotation.eulerAngles.y,child, false);
					break;
				}
				
			}
		}
	}
	/// <summary>
	/// Acts only when the slot's y is within half an item of 0 degrees; with 20 degree items that
	/// means y ≤ 10 or y ≥ 350.
	/// </summary>
	private void CheckMiddle(float mainObjRotation, Transform monster, bool isInStart)
	{
		if(mainObjRotation > _degreePerItem/2 && mainObjRotation < 360- _degreePerItem/2)
			return;
		

		// True means the label already shows this entry, so focus and scale are left alone.
		if(SetMonsterNameAndInfo(monster))
			return;
		
		
		if(monster.gameObject == PreviousScaledMonsty)
			return;


		if(isInStart == false)
		{
			// During a drag the focus changes through SetScaleTo and the animation moves from the
			// previous focus to this one. At start-up the scale is set directly and nothing is
			// stopped.
			_monstyAndScript[monster.gameObject].SetScaleTo(FocusScale,true);
			
			
			// A previous focus that was destroyed or is no longer tracked is not rescaled.
			if(PreviousScaledMonsty != null && _monstyAndScript.ContainsKey(PreviousScaledMonsty))
				_monstyAndScript[PreviousScaledMonsty.gameObject].SetScaleTo(InitScale,false);
			PlayAnim(monster, PreviousScaledMonsty);
		}
		else
		{
			monster.gameObject.transform.localScale = new Vector3(FocusScale, FocusScale + 0.001f,FocusScale);			
			PlayAnim(monster, null);
		}

		
		// Remembered so the next focus change can shrink this one and stop its animation.
		PreviousScaledMonsty = monster.gameObject;		
	}


	/// <summary>
	/// Finds the entry by instance name, or by OriginalName for placeholders, and writes the
	/// display and info, or the locked text with the unlock level. It commits both meshes and
	/// returns false once written.
	/// </summary>
	private bool SetMonsterNameAndInfo(Transform monster)
	{
		foreach (var info in MonstiezinfoList)
		{
			if(monster.name != LockedCharacter.name)
			{
				if(info.Name != monster.name)
					continue;
				if(MonstyName.text == info.Display)
					return true;
				MonstyName.text = info.Display;
				MonstyInfo.text = info.Info;
			}
			else
			{
				if(info.Name != _monstyAndScript[monster.gameObject].OriginalName)
					continue;
				if(MonstyName.text == info.Display)
					return true;
				MonstyName.text = LockedCharacterDisplay;
				MonstyInfo.text = LockedCharacterPrefix + " " + info.UnlockLevel + " " + LockedCharacterPostfix;


			}
			MonstyName.Commit();
			MonstyInfo.Commit();
			
		}
		return false;
	}
	
	
	/// <summary>
	/// Locked placeholders are never animated, so only real models have their animation turned on
	/// or off.
	/// </summary>
	private void PlayAnim(Transform curMonster, GameObject prevMonster)
	{
		if(curMonster.name != LockedCharacter.name)
			curMonster.animation.enabled = true;
		
		if(prevMonster != null && prevMonster.name != LockedCharacter.name)
			prevMonster.transform.animation.enabled = false;
	}
	
	/// <summary>
	/// Idle to StartGestureDrawing on press; Start or Continue stays active while held; release
	/// finishes.
	/// </summary>
	private void CheckMouseInput()
	{

		if (_curAction == CurActionEnum.Idle && Input.GetMouseButtonDown(0))
			MouseStartRotating();

		else if ((_curAction == CurActionEnum.StartGestureDrawing || _curAction == CurActionEnum.ContinueGestureDrawing) && Input.GetMouseButton(0))
			MouseContinueRotating();

		else if ((_curAction == CurActionEnum.ContinueGestureDrawing || _curAction == CurActionEnum.StartGestureDrawing) &&  Input.GetMouseButtonUp(0))
			MouseFinishRotating();
	}
	
	
	/// <summary>
	/// Each finger with an id below maxTouchCount drives the same state machine, using the same
	/// handlers as the mouse.
	/// </summary>
	public void CheckTouchInput()
	{
		if (Input.touchCount > 0)
		{
			foreach(var finger in Input.touches)
			{	
				if(finger.fingerId < maxTouchCount)
				{			
					if (_curAction == CurActionEnum.Idle && finger.phase == TouchPhase.Began)
						MouseStartRotating();	

					else if ((_curAction == CurActionEnum.StartGestureDrawing || _curAction == CurActionEnum.ContinueGestureDrawing) && finger.phase == TouchPhase.Moved)
						MouseContinueRotating();

					else if ((_curAction == CurActionEnum.ContinueGestureDrawing || _curAction == CurActionEnum.StartGestureDrawing) && (finger.phase == TouchPhase.Canceled || finger.phase == TouchPhase.Ended))
						MouseFinishRotating();
				}
			}			
		}
	}

	/// <summary>
	/// Clears the totals and seeds the sample list, so the speed on release covers only this
	/// gesture.
	/// </summary>
	private void MouseStartRotating()
	{
		_lastFiveMovement.Clear();
		_currentMousePos = Input.mousePosition;
		_prevMousePos = Input.mousePosition;
		_curAction = CurActionEnum.StartGestureDrawing;
		ClearRotateTotals();
		_currentPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(_currentMousePos);
		_lastFiveMovement.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
	}

	private void MouseContinueRotating()
	{
		_currentMousePos = Input.mousePosition;
		
		_currentPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(_currentMousePos);
		_prevPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(_prevMousePos);
		_lastFiveMovement.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
		if (_lastFiveMovement.Count > 5)
			_lastFiveMovement.RemoveAt(0);
		if (_currentPos != _prevPos)
		{
			var diffX = _currentPos.x - _prevPos.x;
			// Converts horizontal world movement to degrees of arc at PlaceRadius: with a radius
			// of 5, moving 1 unit turns 360/31.4 ≈ 11.5 degrees.
			var degree = 360 * diffX/(2*PlaceRadius*3.1415926f);
			RotateTransformCarousel(degree);
			_curAction = CurActionEnum.ContinueGestureDrawing;
		}
		
		_prevMousePos = _currentMousePos;			
	}

	/// <summary>
	/// Measures the speed over the stored samples. A fast release turns the carousel by a whole
	/// number of items scaled by the speed; a slow one snaps to the nearest item. Both paths go
	/// through OnRotateEnds.
	/// </summary>
	private void MouseFinishRotating()
	{
		_currentMousePos = Input.mousePosition;
		_currentPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(_currentMousePos);
		_lastFiveMovement.Add(new KeyValuePair<float, float>(_currentPos.x, Time.time));
		if (_lastFiveMovement.Count > 5)
			_lastFiveMovement.RemoveAt(0);
		// Speed in world x per second between the oldest and newest sample.
		var distance = ((_lastFiveMovement[_lastFiveMovement.Count - 1].Key - _lastFiveMovement[0].Key)/(_lastFiveMovement[_lastFiveMovement.Count - 1].Value - _lastFiveMovement[0].Value));
		
		if(Mathf.Abs(distance) > MinDistance)
		{
			var radianDistance = _lastFiveMovement[_lastFiveMovement.Count - 1].Key - _lastFiveMovement[0].Key;
			var distanceAsLen = (radianDistance*360)/(2*3.1415926f*PlaceRadius);
			var distanceWithCoefs = Mathf.Log10(Mathf.Abs(distance) + 1)*SpeedCoeff*distanceAsLen;
			// With speed 20, a 2 unit span and radius 5: the arc is 22.9 degrees,
			// log10(21)·2.5·22.9 ≈ 75.7, and 75.7/20 rounds to 4, giving 80 degrees.
			var targetDistance = Mathf.Round(distanceWithCoefs / _degreePerItem) * _degreePerItem;
			RotateTransformCarousel(distance* Time.deltaTime*360/(2*3.1415926f*PlaceRadius));
			// Offset from the current angle to the nearest item multiple, added so the fling ends
			// on an item.
			var rightFix = Mathf.Round(transform.rotation.eulerAngles.y / _degreePerItem) * _degreePerItem - Mathf.Abs(transform.rotation.eulerAngles.y);
			var totalRotate = targetDistance + rightFix;
			// The arc length of the target divided by the speed gives a duration.
			var radHit = targetDistance * 2*3.1415926f*PlaceRadius/360;
			var board = radHit/distance;
			if(totalRotate != 0)
			{
				if(board != 0)
					OnRotateEnds(totalRotate/360, board*2, "easeOutCubic");
				else
					OnRotateEnds(totalRotate/360, 0.6f, "spring");
			}
		}
		else
		{
			// Example: y = 47 with 20 degree items rounds 2.35 to 2, giving 40, so the snap amount
			// is -7 degrees.
			var finalRotation = Mathf.Round(transform.rotation.eulerAngles.y / _degreePerItem) * _degreePerItem;
			if(finalRotation - transform.eulerAngles.y != 0)
				OnRotateEnds((finalRotation - transform.eulerAngles.y)/360, 0.6f, "spring");
		}
		_curAction = CurActionEnum.Idle;
		// Totals are kept while a rotate end is pending, though OnRotateEnds has just cleared
		// them.
		if(_onRotateEndsStarted == false)
			ClearRotateTotals();
	}
	

	/// <summary>
	/// Clears the totals and the gap state and marks a rotate end as pending; the amount, time and
	/// ease arguments are not read here.
	/// </summary>
	private void OnRotateEnds(float rotateAmount, float rotateTime, string easeType)
	{
		
		ClearRotateTotals();
		_isCarouselStarted = false;
		_onRotateEndsStarted = true;
		_rotateEndPreviousValue = 0;
	}

	/// <summary>
	/// Receives a running total and applies only the change since the last call, so a tween value
	/// can drive the rotation step by step.
	/// </summary>
	private void RotateEndUpdate(float rotateValue)
	{
		var currentRotateAmount = rotateValue - _rotateEndPreviousValue;
		if (currentRotateAmount != 0)
		{
			RotateTransformCarousel(currentRotateAmount);
			_onRotateEndsStarted = false;
			_rotateEndPreviousValue = rotateValue;	
		}
	}

	/// <summary>
	/// MoveCarousel reads the slot angles before the turn is applied, and RotateMonsters then moves
	/// the carriers and updates the focus for the new angle.
	/// </summary>
	private void RotateTransformCarousel(float amount)
	{
		MoveCarousel(amount);
		transform.Rotate(0,amount,0);
		RotateMonsters();
	}

	private void ClearRotateTotals()
	{
		_rotateTotals[0] = 0;
		_rotateTotals[1] = 0;
	}
}

/*
 * Builds one shelf slot that holds a monster, boss or lum object. Each public Init method
 * reparents the given object under this slot, scales and centres it, and sets the name tag. It
 * then collects the object's renderers, swaps in a lock material if the player does not own the
 * object, registers with the species container and finally moves the slot to its position. The
 * steps share fields, so InitShelfObjectParts must run before the name tag is set, and
 * GetRendererList must run before any material change. UnlockShelfObject later reverses the lock
 * by type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShelfObjectScript : MonoBehaviour {

	public string monName;
	public ShelfObjectType shelfObjectType;
	
	// Components
	private tk2dTextMesh _nameText;
	
	// etc
	private EnemyNameEnum _monNameEnum;
	public GameObject monObject;
	/// <summary>
	/// Set true by SetMaterial or SetLumMaterial when the object is unowned, and reset to false by
	/// UnlockShelfObject.
	/// </summary>
	public bool isLocked;
	private List<Renderer> _rendererList;
	
	
	// physics
	private Bounds _objectBounds;
	private GameObject _colliderObject;
	
	public void InitShelfObjectForMons(GameObject mon, Vector3 position, float yDistanceFromGround, EnemyFamilyEnum familyEnum) {
		shelfObjectType = ShelfObjectType.Darkling;
		// setting monObject
		monObject = mon;
		
		monName = monObject.name;
		// Drops the last seven characters of the object name before the enum lookup; a
		// 12-character name keeps its first 5, and a name shorter than 7 throws.
		monName = monName.Remove(monName.Length - 7);
		_monNameEnum = TypeIdentifier.IdentifyEnemyName(monName);
		
		// setting monObject position
		InitShelfObjectParts();
		SetMonObjectPos(yDistanceFromGround, familyEnum);
		SetNameTagText();
		
		GetRendererList();
		SetMaterial();
		RegisterWithContainer();
		
		// setting the ShelfObject's position
		this.transform.localPosition = position;
	}
	
	private void SetMonObjectPos(float yDistanceFromGround, EnemyFamilyEnum familyEnum) {
		monObject.transform.parent = this.transform;
		
		float monObjectScale = Accessor.SpeciesContainerScript.ShelfObjectScale;
		
		this.transform.localScale = new Vector3(monObjectScale, monObjectScale, 1f);
		
		// Takes the first deactivated prefab group of the given family; the enemy inside it is
		// matched by full GameObject name, which is why monObject.name is still unstripped here.
		EnemyPrefabScript f_enemyPrefab = Accessor.EnemyManagerScript.deactivatedEnemyPrefabs.First(val => (val.enemyPrefabFamily == familyEnum));
		float distanceToTranslate = 0f;
		Enemy f_enemy;
		// If no enemy in the group has that name, First throws, the catch leaves the offset at 0,
		// and the object is placed without horizontal centring.
		try {
			f_enemy = f_enemyPrefab.enemyList.First((val) => (val.gameObject.name == monObject.name));
			MeshRenderer renderer = f_enemy.bodyMeshRenderer;
			// Offset that moves the body centre onto this slot's x: with the slot at x 3 and the
			// body centred at 4.5, the result is -1.5. It is measured on the prefab enemy's
			// renderer, before this slot gets its final localPosition.
			distanceToTranslate = this.transform.position.x - renderer.bounds.center.x;
		}
		catch(System.Exception e) {
			// cannot find enemy
			f_enemy = null;
		}

		Vector3 monObjectTransform = Vector3.zero;
		monObjectTransform.x += distanceToTranslate;
		monObjectTransform.y = yDistanceFromGround;
		
		// These names sit higher than yDistanceFromGround: 1.5 more for mon_w11 and mon_w12, 2.5
		// more for _mon_wboss; all others keep it unchanged.
		switch(_monNameEnum) {
		case EnemyNameEnum.mon_w11:
		case EnemyNameEnum.mon_w12:
			monObjectTransform.y += 1.5f;
			break;
		case EnemyNameEnum._mon_wboss:
			monObjectTransform.y += 2.5f;
			break;
		}
		
		monObject.transform.localPosition = monObjectTransform;
	}
	
	private void GetRendererList() {
		_colliderObject = this.transform.FindChild("ColliderParent").gameObject;
		_rendererList = monObject.GetComponentsInChildren<Renderer>().ToList();
	}
	
	private void SetMaterial() {
		// Ownership is checked by name enum; for an unowned monster every collected renderer,
		// children included, gets lockMaterial.
		if(!Accessor.UserScript.ownedMonomonsList.Contains(_monNameEnum)) {
			isLocked = true;
			foreach(Renderer renderer in _rendererList) {
				renderer.material = Accessor.SpeciesContainerScript.lockMaterial;
			}
		}
	}
	
	public void InitShelfObjectForBoss(GameObject mon, Vector3 position, float yDistanceFromGround, EnemyFamilyEnum familyEnum) {
		shelfObjectType = ShelfObjectType.Boss;
		// setting monObject
		monObject = mon;
		
		monName = monObject.name;
		monName = monName.Remove(monName.Length - 7);
		_monNameEnum = TypeIdentifier.IdentifyEnemyName(monName);
		
		// setting monObject position
		InitShelfObjectParts();
		// Boss slots are placed through SetMonObjectPos, so the family lookup and name match above
		// apply to them too.
		SetMonObjectPos(yDistanceFromGround, familyEnum);
		SetNameTagText();
		
		GetRendererList();
		SetMaterial();
		RegisterWithContainer();
		
		// setting the ShelfObject's position
		this.transform.localPosition = position;
	}
	
	private void SetBossObjectPos(float yDistanceFromGround, EnemyFamilyEnum familyEnum) {
		monObject.transform.parent = this.transform;
		
		float monObjectScale = Accessor.SpeciesContainerScript.ShelfObjectScale;
		
		this.transform.localScale = new Vector3(monObjectScale, monObjectScale, 1f);
		
		float distanceToTranslate = 0f;
		BossScript bossScript = Accessor.BossStageMainManagerScript.GetBossScript((MapEnum)familyEnum);
		MeshRenderer renderer = bossScript.GetBodyRenderer();
		distanceToTranslate = this.transform.position.x - renderer.bounds.center.x;
	
		
		Vector3 monObjectTransform = Vector3.zero;
		monObjectTransform.x += distanceToTranslate;
		monObjectTransform.y = yDistanceFromGround;
		
		monObject.transform.localPosition = monObjectTransform;
	}
	
	private void SetNameTagText(string name) {
		// The text is uppercased both before the language lookup and after it, so the tag shows
		// capitals whatever the lookup returns.
		var nameText = name.ToUpper().GetTextWithProperLanguage();
		_nameText.SetAndCommitText(nameText.ToUpper());
	}
	
	private void SetNameTagText() {
		var nameText = EnemyXMLParser.GetEnemyDisplayName(monName).ToUpper().GetTextWithProperLanguage();
		_nameText.SetAndCommitText(nameText.ToUpper());
	}
	
	public void InitShelfObjectForLum(GameObject mon, ItemInfo itemInfo, Vector3 position, float yDistanceFromGround) {
		shelfObjectType = ShelfObjectType.Lum;
		
		monObject = mon;

		monName = itemInfo.Title;
		
		List<tk2dSprite> _lumSpriteList = new List<tk2dSprite>();
		GameObject selectedTag = monObject.transform.FindChild("SelectedTag").gameObject;
		// Deactivates the SelectedTag child so it is not shown on the shelf.
		selectedTag.SetActive(false);
		
		// The five sprites are fetched by fixed child paths, so a lum object missing any of them
		// throws. SetCharacterType applies the item title to them, and the first body sprite's
		// renderer is used for centring.
		_lumSpriteList.Add(monObject.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(monObject.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body_shine").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(monObject.transform.FindChild("mon_lum_eyes_carrier").GetChild(0).GetComponent<tk2dSprite>());
		_lumSpriteList.Add(monObject.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(monObject.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head_shine").GetComponent<tk2dSprite>());
		
		
		Accessor.CharacterGenericScript.SetCharacterType(_lumSpriteList, itemInfo.Title);
		// setting monObject position
		InitShelfObjectParts();
		SetLumObjectPos(yDistanceFromGround, _lumSpriteList[0].renderer);
		SetNameTagText(itemInfo.Title);
		
		GetRendererList();
		RegisterWithContainer();
		// For lums the lock check runs after registration, compares the item title against owned
		// lum types, and uses lumLockMaterial.
		SetLumMaterial(itemInfo);
		
		// setting the ShelfObject's position
		this.transform.localPosition = position;
	}
	
	private void RegisterWithContainer() {
		Accessor.SpeciesContainerScript.shelfObjectScriptList.Add(this);
	}
	
	private void SetLumObjectPos(float yDistanceFromGround, Renderer renderer) {
		monObject.transform.parent = this.transform;
		
		float monObjectScale = Accessor.SpeciesContainerScript.ShelfObjectScale;
		
		this.transform.localScale = new Vector3(monObjectScale, monObjectScale, 1f);
		
		float distanceToTranslate = 0f;
		distanceToTranslate = this.transform.position.x - renderer.bounds.center.x;
		
		Vector3 monObjectTransform = Vector3.zero;
		monObjectTransform.x += distanceToTranslate;
		monObjectTransform.y = yDistanceFromGround;
		
		monObject.transform.localPosition = monObjectTransform;
	}
	
	private void SetLumMaterial(ItemInfo itemInfo) {
		if(!(Accessor.UserScript.ownedLumTypesList.Contains(itemInfo.Title))) {
			isLocked = true;
			foreach(Renderer renderer in _rendererList) {
				renderer.material = Accessor.SpeciesContainerScript.lumLockMaterial;
			}
		}
	}
	
	private void InitShelfObjectParts() {
		_nameText = this.transform.FindChild("ObjectNameTag").GetChild(0).GetComponent<tk2dTextMesh>();
	}
	
	public void UnlockShelfObject() {
		// Lum slots go back to lumUnlockMaterial, while Darkling and Boss slots share
		// unlockMaterial; only renderers collected at init are changed.
		if(shelfObjectType == ShelfObjectType.Lum) {
			foreach(Renderer renderer in _rendererList) {
				renderer.material = Accessor.SpeciesContainerScript.lumUnlockMaterial;
			}
		}
		else {
			foreach(Renderer renderer in _rendererList) {
				renderer.material = Accessor.SpeciesContainerScript.unlockMaterial;
			}
		}
		isLocked = false;
	}
}

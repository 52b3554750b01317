using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The shop's data and list. Awake reads the items from the StoreItems data (one ItemInfo each,
/// grouped by section), lays a row out for each in the scrolling carrier (StoreMovementScript's
/// object), a row below another, and sets the list's top and bottom bounds, each section's start
/// and the shop camera's top and bottom edges that the scrolling reads. Entering the shop puts the
/// list back at its top and refreshes the counts and levels; SetStarCount shows the stars owned.
/// </summary>
public class StoreScript : MonoBehaviour
{
	/// <summary>
	/// An inactive shop row (StoreItem with its children) in the carrier, at the first row's place.
	/// </summary>
	public GameObject storeItemPrefab;
	public float itemInterval = 1.2f;

	public GameObject LumPrefab;
	public GameObject ColorPrefab;
	public GameObject CompanionPrefab;
	public GameObject SkipObjectivePrefab;

	/// <summary>
	/// Markers of the list's top and bottom edges; they are moved into the carrier.
	/// </summary>
	public GameObject topBound;
	public GameObject bottomBound;

	public int MaxUpgradeLevelLimit = 3;

	public tk2dTextMesh starCountText;

	public Vector3 CameraTopWorld;
	public Vector3 CameraBottomWorld;

	/// <summary>
	/// For each section, the carrier's offset that brings the section's first row to the carrier's
	/// origin: the row's local position, negated. StoreMovementScript adds 3.46 to it, so a template
	/// at local y 3.46 makes the first section's offset the list's start.
	/// </summary>
	public Dictionary<StoreSectionEnum, Vector3> sectionStartPos = new Dictionary<StoreSectionEnum, Vector3>();

	public List<ItemInfo> itemInfoList = new List<ItemInfo>();
	public List<StoreItem> storeItemList = new List<StoreItem>();

	private readonly List<StoreSectionEnum> _itemSections = new List<StoreSectionEnum>();
	private Transform _container;
	private Vector3 _containerStartPos;

	private void Awake()
	{
		LoadItemInfos();
		CalculateCameraBounds();
		CreateStoreItems();
	}

	/// <summary>
	/// Puts the list back at its top and stops any scrolling still going on.
	/// </summary>
	public void InitStoreContainerPosition()
	{
		if (_container == null)
		{
			return;
		}

		Accessor.StoreMovementScript.StopAllCoroutines();
		Accessor.StoreMovementScript.ClearInputList();
		_container.position = _containerStartPos;
	}

	/// <summary>
	/// Reads each row's pickup count or upgrade level again, as it may have changed since.
	/// </summary>
	public void InitItemAmounts()
	{
		foreach (StoreItem storeItem in storeItemList)
		{
			storeItem.InitItemAmountOrLevel();
		}
	}

	public void SetStarCount(int starCount)
	{
		if (starCountText == null)
		{
			return;
		}

		starCountText.text = starCount.ToString();
		starCountText.Commit();
	}

	/// <summary>
	/// Reads the items once, on the first ask: the user's data asks for them before the shop wakes.
	/// StoreItems: sections in the list's order, each holding its items:
	/// section name (a StoreSectionEnum), then shopitem title, display, price, description, category
	/// and type (pickup, upgrade, costumes, companions, colors or skipObjective).
	/// </summary>
	internal List<ItemInfo> LoadItemInfos()
	{
		if (itemInfoList.Count > 0)
		{
			return itemInfoList;
		}

		TextAsset storeItems = Resources.Load("StoreItems") as TextAsset;
		XDocument doc = XDocument.Parse(storeItems.ToString());

		foreach (XElement section in doc.Root.Elements("section"))
		{
			StoreSectionEnum sectionEnum = (StoreSectionEnum)Enum.Parse(typeof(StoreSectionEnum), section.Attribute("name").Value);

			foreach (XElement shopItem in section.Elements("shopitem"))
			{
				itemInfoList.Add(new ItemInfo(
					shopItem.Attribute("title").Value,
					shopItem.Attribute("display").Value,
					shopItem.Attribute("price").Value,
					shopItem.Attribute("description").Value,
					shopItem.Attribute("category").Value,
					shopItem.Attribute("type").Value));
				_itemSections.Add(sectionEnum);
			}
		}
		return itemInfoList;
	}

	/// <summary>
	/// The shop camera's top and bottom edges, at the carrier's depth.
	/// </summary>
	private void CalculateCameraBounds()
	{
		GameObject cameraObject = Accessor.ShopSceneMainCamera;
		if (cameraObject == null || cameraObject.camera == null)
		{
			return;
		}

		Camera shopCamera = cameraObject.camera;
		float depth = 0f;
		if (Accessor.StoreMovementScript != null)
		{
			depth = Mathf.Abs(Accessor.StoreMovementScript.transform.position.z - shopCamera.transform.position.z);
		}

		CameraTopWorld = shopCamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, depth));
		CameraBottomWorld = shopCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f, depth));
	}

	/// <summary>
	/// One row per item, itemInterval apart downwards from the template's place; the bounds go half
	/// an interval above the first row and below the last.
	/// </summary>
	private void CreateStoreItems()
	{
		storeItemList.Clear();
		sectionStartPos.Clear();

		if (storeItemPrefab == null || Accessor.StoreMovementScript == null)
		{
			return;
		}

		_container = Accessor.StoreMovementScript.transform;
		_containerStartPos = _container.position;

		storeItemPrefab.SetActive(false);
		Vector3 firstRowPos = storeItemPrefab.transform.localPosition;
		Vector3 rowPos = firstRowPos;

		for (int i = 0; i < itemInfoList.Count; i++)
		{
			rowPos = firstRowPos + Vector3.down * (itemInterval * i);

			if (!sectionStartPos.ContainsKey(_itemSections[i]))
			{
				sectionStartPos.Add(_itemSections[i], new Vector3(0f, -rowPos.y, 0f));
			}

			GameObject row = Instantiate(storeItemPrefab) as GameObject;
			row.name = itemInfoList[i].Title;
			row.transform.parent = _container;
			row.transform.localPosition = rowPos;
			row.SetActive(true);

			StoreItem storeItem = row.GetComponent<StoreItem>();
			storeItem.SetItemInfo(itemInfoList[i]);
			storeItemList.Add(storeItem);
		}

		PlaceBound(topBound, firstRowPos + Vector3.up * (itemInterval / 2f));
		PlaceBound(bottomBound, rowPos + Vector3.down * (itemInterval / 2f));
	}

	private void PlaceBound(GameObject bound, Vector3 localPos)
	{
		if (bound == null)
		{
			return;
		}

		bound.transform.parent = _container;
		localPos.z = bound.transform.localPosition.z;
		bound.transform.localPosition = localPos;
	}
}

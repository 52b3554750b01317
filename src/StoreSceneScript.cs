/*
 * Builds the store screen from the StoreItems resource: each shopitem becomes a StoreProduct and a
 * cloned row under this object, stacked downward. StoreProduct is a struct, so each
 * StoreItemScript holds its own copy of the values. The StoreKit callbacks below only record that
 * product results have arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31;
using System.Xml.Linq;

public struct StoreProduct
{
    public string Title;
    public string Identifier;
    public string Price;
    public string Description;

    public StoreProduct(string title = "", string price = "", string description = "", string identifier = "")
    {
        Title = title;
        Price = price;
        Description = description;
        Identifier = identifier;
    }
}

public class StoreSceneScript : MonoBehaviour
{
    public Transform ShopItem;
    
    public List<Transform> ShopItemList;
    
    public List<StoreProduct> ProductList;
    
    public List<StoreItemScript> StoreScriptList;
    
    public float Interval;
    public LayerMask CollidableMask;

    string _requestIdentifiers;
    bool isStorekitItemsReady = false;
    bool isStoreKitInstalled = false;
    
    void Awake()
    {
        var storeItemsXml = Resources.Load("StoreItems") as TextAsset;
        
        ShopItemList = new List<Transform>();
        ProductList = new List<StoreProduct>();

        XDocument doc = XDocument.Parse(storeItemsXml.ToString());

        int i = 0;
        foreach (var shopitem in doc.Descendants("shopitem"))
        {
            string title = shopitem.Attribute("title").Value;
            string price = shopitem.Attribute("price").Value;
            string description = shopitem.Attribute("description").Value;
            string identifier = shopitem.Attribute("identifier").Value;

            StoreProduct product = new StoreProduct(title, price, description, identifier);
            
            ProductList.Add(product);
            // The field starts as null, so the list begins with a comma: identifiers a and b give
            // ",a,b".
            _requestIdentifiers = _requestIdentifiers + "," + identifier;

            // Row i is placed Interval * i below the template: with an Interval of 1.5, the rows
            // sit at the template's y, y - 1.5 and y - 3.
            Transform ShopItemClone = (Transform)Instantiate(ShopItem, new Vector3(ShopItem.position.x, ShopItem.position.y - Interval * i, ShopItem.position.z), ShopItem.rotation);
            
            StoreItemScript script = ShopItemClone.GetComponent<StoreItemScript>();
            script.SetStoreProduct(product);

            i++;

            ShopItemList.Add(ShopItemClone);
            // StoreScriptList is appended to but not created here, so it must already exist, as
            // Unity creates serialized public lists.
            StoreScriptList.Add(script);
            ShopItemClone.parent = transform;
            // A mask of every layer except 11; it is reassigned with the same value on each pass
            // of the loop.
            CollidableMask = 1 << 11;
            CollidableMask = ~CollidableMask;
        }
    }
    
    public void ReceivedProductResults(string msg)
    {
        Debug.Log("\nSetting storekit Items\n"+isStorekitItemsReady);
        // Both result callbacks set the same flag, so either one marks the product data as ready.
        isStorekitItemsReady = true;
    }
    
    // Event fired when all products have been received from iTunesConnect
    public void StoreKitItemsReady(string msg)
    {
        Debug.Log("\nStoreKitItems are set\n");
        isStorekitItemsReady = true;
    }
    
    // Event fired when a transaction completes successfully
    public void StoreKitItemPurchased(string msg)
    {
    }
    
    public void StoreKitItemFailed(string msg)
    {
    }
    
    public void StoreKitItemRestored(string msg)
    {
    }
    
    // Event fired when the "restore purchases" operation failed to complete
    public void restoreCompletedTransactionsFailed(string error)
    {
    }
    
    // Event fired when the "restore purchases" operation completes
    public void restoreCompletedTransactionsFinished(string empty)
    {
    }

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
        Ray ray = Accessor.SceneManagerScript.MainCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // Casts from the mouse position through MainCamera up to 1000 units, ignoring layer 11
        // through CollidableMask.
        if (Physics.Raycast(ray, out hit, 1000, CollidableMask))
        {

        }
	}
}

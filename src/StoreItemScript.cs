/*
 * Shows one StoreProduct on a store row and, when bought, adds the product's spark amount to the
 * saved total.
 */
using UnityEngine;

public class StoreItemScript : MonoBehaviour
{
    public StoreProduct ItemStoreProduct;
    public GameObject Cost;
    public GameObject Title;
    public GameObject Description;
    public GameObject BuyButton;
    public bool IsBoughtAlready;

    // Use this for initialization
    void Awake()
    {
        // Each child must exist under these exact names; a missing one makes FindChild return null
        // and the .gameObject access throw.
        Cost = transform.FindChild("Cost").gameObject;
        Title = transform.FindChild("Title").gameObject;
        Description = transform.FindChild("Description").gameObject;
        BuyButton = transform.FindChild("BuyButton").gameObject;

        Description.SetActive(false);
        BuyButton.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetStoreProduct(StoreProduct itemStoreProduct)
    {
        ItemStoreProduct = itemStoreProduct;
        Cost.GetComponent<TextMesh>().text = ItemStoreProduct.Price;
        Title.GetComponent<TextMesh>().text = ItemStoreProduct.Title;
        Description.GetComponent<TextMesh>().text = ItemStoreProduct.Description;
    }

    public void BuyItem()
    {
        int amountOfPrevSparks = PlayerPrefs.GetInt("Sparks");

        // The identifier doubles as the spark amount: an Identifier of "100" with 50 saved sparks
        // stores 150, and a non-numeric identifier makes int.Parse throw.
        int grapeshotVer = int.Parse(ItemStoreProduct.Identifier);

        Accessor.PlayerPrefsManagerScript.SetPlayerPref("Sparks", amountOfPrevSparks + grapeshotVer);
		
    }
}

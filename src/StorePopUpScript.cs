/*
 * Builds and runs the store pop-up of purchasable rows. Awake finds the StoreKitItemsScript,
 * builds one SeparatorElement per child tagged as a separator, binding each to its product's
 * sprites and text meshes, and connects the payment service. PopUpScreen fades and scales the
 * pop-up in. CheckInput, driven by UpdateFrame, highlights a pressed row, calls Purchase on a
 * short tap, and closes the pop-up through ClosePopUpScreen on a press outside it. Once payment is
 * established, product identifiers are requested, and the returned item list registers the items
 * and rebuilds the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Prime31.GoKitLite;

/// <summary>
/// Shared parts of one tappable product row; type tells callers which subclass to cast to.
/// </summary>
public abstract class SeparatorElement
{
	public SeparatorType type;
	public tk2dSprite separatorSprite;
	public tk2dSprite starSprite;
	public tk2dTextMesh amountText;
	public StoreKitProduct productInfo;
}

/// <summary>
/// Row variant whose star sprite's second child shows the product price.
/// </summary>
public class PriceSeparator : SeparatorElement
{
	public tk2dTextMesh priceText;

	public PriceSeparator(SeparatorType type, tk2dSprite separatorSprite, tk2dSprite starSprite, tk2dTextMesh amountText, tk2dTextMesh priceText, StoreKitProduct productInfo)
	{
		this.type = type;
		this.separatorSprite = separatorSprite;
		this.starSprite = starSprite;
		this.amountText = amountText;
		this.priceText = priceText;
		this.productInfo = productInfo;
	}
}

/// <summary>
/// Row variant whose star sprite holds share text as its second child and a logo as its third.
/// </summary>
public class SocialSeparator : SeparatorElement
{
	public tk2dTextMesh shareText;
	public tk2dSprite socialLogo;

	public SocialSeparator(SeparatorType type, tk2dSprite separatorSprite, tk2dSprite starSprite, tk2dTextMesh amountText, tk2dTextMesh shareText, tk2dSprite socialLogo, StoreKitProduct productInfo)
	{
		this.type = type;
		this.separatorSprite = separatorSprite;
		this.starSprite = starSprite;
		this.amountText = amountText;
		this.shareText = shareText;
		this.socialLogo = socialLogo;
		this.productInfo = productInfo;
	}
}

public class StorePopUpScript : MonoBehaviour
{
	public float popUpTime = 0.16666f; 
	public float closeTime = 0.16666f; 
	public float initScale = 0.1f;

	private List<SeparatorElement> _separatorList;
	/// <summary>
	/// Normal and pressed sprite ids that SetSeparator swaps between.
	/// </summary>
	private int _separatorSpriteId;
	private int _separatorSelectedSpriteId;

	private Vector3 _startPos;
	private SeparatorElement _activeSeparator;

	private bool _isActionPerforming;

	private tk2dSlicedSprite _backPlaneSprite;
	private tk2dSprite _popUpBorder;
	public StoreKitItemsScript storekitItemsScript;

	/// <summary>
	/// Ensures the item list is requested at most once.
	/// </summary>
	private bool _isProductsLoaded = false;

	/// <summary>
	/// storekitItemsScript must be found before InitSeperatorList, which reads its ProductList.
	/// Payment handlers are attached before BindService is called.
	/// </summary>
	private void Awake()
	{
		InitStorekitItems();
		InitSeperatorList();

		VallarixPayment.OnPaymentSystemEstablished += OnPaymentSystemEstablished;
		VallarixPayment.OnPaymentSystemFailed += OnPaymentSystemFailed;
		VallarixPayment.BindService();

		// Hides the children and the renderer while keeping this object active, so coroutines can
		// still be started on it.
		gameObject.SetActiveImmediateChildren(false);
		gameObject.SetActive(true);
		gameObject.renderer.enabled = false;
	}

	private void InitStorekitItems()
	{
		storekitItemsScript = gameObject.GetComponent<StoreKitItemsScript>();
	}

	/// <summary>
	/// Walks every child, each of which must carry a tk2dBaseSprite. A tag containing "Separator"
	/// makes a row; the last character of the name gives a 1-based ProductList index, so
	/// "Separator3" maps to ProductList[2]. A "PriceSeparator" tag makes a price row and any other
	/// separator tag a social row. Non-separator children become the back plane, with the last one
	/// winning.
	/// </summary>
	public void InitSeperatorList()
	{
		_separatorList = new List<SeparatorElement>();

		for (int i = 0; i < transform.childCount; i++)
		{
			SeparatorElement separator;
			tk2dBaseSprite separatorSprite = transform.GetChild(i).GetComponent<tk2dBaseSprite>();
			if (separatorSprite.tag.Contains("Separator"))
			{
				// Only one character is read, so a name ending in a non-digit throws a
				// FormatException.
				int separatorNumber = int.Parse(separatorSprite.name[separatorSprite.name.Length - 1].ToString());
				StoreKitProduct storeKitProduct = storekitItemsScript.ProductList[separatorNumber - 1];

				tk2dSprite starSprite = separatorSprite.transform.GetChild(0).GetComponent<tk2dSprite>();

				tk2dTextMesh amountText = starSprite.transform.GetChild(0).GetComponent<tk2dTextMesh>();
				Utilities.SetMeshText(amountText, storeKitProduct.FormattedAmount);

				if (separatorSprite.CompareTag("PriceSeparator"))
				{
					tk2dTextMesh priceText = starSprite.transform.GetChild(1).GetComponent<tk2dTextMesh>();
					Utilities.SetMeshText(priceText, storeKitProduct.Price);

					separator = new PriceSeparator(SeparatorType.Price, (tk2dSprite)separatorSprite, starSprite, amountText, priceText, storeKitProduct);
				}
				else
				{
					tk2dTextMesh shareText = starSprite.transform.GetChild(1).GetComponent<tk2dTextMesh>();
					tk2dSprite socialLogo = starSprite.transform.GetChild(2).GetComponent<tk2dSprite>();

					separator = new SocialSeparator(SeparatorType.Social, (tk2dSprite)separatorSprite, starSprite, amountText, shareText, socialLogo, storeKitProduct);
				}
				
				_separatorList.Add(separator);
			}
			else
			{
				_backPlaneSprite = transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
			}
		}
		
		_popUpBorder = transform.GetComponent<tk2dSprite>();

		// Read from the first row, so a pop-up with no separator children throws here.
		_separatorSpriteId = _separatorList[0].separatorSprite.GetSpriteIdByName("separator");
		_separatorSelectedSpriteId = _separatorList[0].separatorSprite.GetSpriteIdByName("separator_selected");
	}

	private void ResetPopUpScreen()
	{
		foreach (SeparatorElement separator in _separatorList)
		{
			SetSeparator(separator, Color.white);
		}
	}

	/// <summary>
	/// Marks the pop-up active, starts it at initScale and clears highlights. The back plane and
	/// border fade in over 0.3 s and each row's parts over popUpTime. The scale then eases to 1
	/// while the coroutine waits popUpTime.
	/// </summary>
	public IEnumerator PopUpScreen()
	{
		Accessor.ShopStageManagerScript.isPopUpMenuActive = true;
		transform.localScale = new Vector3(initScale, initScale, 1f);

		ResetPopUpScreen();

		Vector3 targetScale = new Vector3(1f, 1f, 1f);
		gameObject.SetActiveImmediateChildren(true);
		gameObject.renderer.enabled = true;

		StartCoroutine(Utilities.FadeVertexColor(_backPlaneSprite, 0.3f, 0f, 1f));
		StartCoroutine(Utilities.FadeVertexColor(_popUpBorder, 0.3f, 0f, 1f));

		foreach (var separator in _separatorList)
		{
			var alpha = 1f;
			// A "video" product row fades only to 0.3 alpha while CalculateRemainingTime, given
			// the stored LastVideoDate and 1200, is not zero.
			if (separator.productInfo.Price == "video"
			    && VallarixUtility.CalculateRemainingTime(VallarixUtility.ParseDateTime(UnityEngine.PlayerPrefs.GetString("LastVideoDate")), 1200) != TimeSpan.Zero)
			{
				alpha = 0.3f;
			}

			StartCoroutine(Utilities.FadeVertexColor(separator.separatorSprite, popUpTime, 0f, alpha));
			StartCoroutine(Utilities.FadeVertexColor(separator.starSprite, popUpTime, 0f, alpha));
			StartCoroutine(Utilities.FadeTextMeshColor(separator.amountText, popUpTime, 0f, alpha));
			
			if (separator.type == SeparatorType.Price)
			{
				StartCoroutine(Utilities.FadeTextMeshColor(((PriceSeparator)separator).priceText, popUpTime, 0f, 1f));
			}
			else
			{
				StartCoroutine(Utilities.FadeTextMeshColor(((SocialSeparator)separator).shareText, popUpTime, 0, alpha));
				StartCoroutine(Utilities.FadeVertexColor(((SocialSeparator)separator).socialLogo, popUpTime, 0, alpha));
			}
		}

		GoKitLite.instance.scaleTo(transform, popUpTime, targetScale, 0f, GoKitLiteEasing.Exponential.EaseOut);

		yield return new WaitForSeconds(popUpTime);
	}

	/// <summary>
	/// Removes both handlers, so only the first outcome of BindService is handled.
	/// </summary>
	private void OnPaymentSystemFailed()
	{
		VallarixPayment.OnPaymentSystemEstablished -= OnPaymentSystemEstablished;
		VallarixPayment.OnPaymentSystemFailed -= OnPaymentSystemFailed;

		Debug.LogError("PaymentSystemFailed");
	}

	private void OnPaymentSystemEstablished()
	{
		VallarixPayment.OnPaymentSystemEstablished -= OnPaymentSystemEstablished;
		VallarixPayment.OnPaymentSystemFailed -= OnPaymentSystemFailed;

		Debug.Log("PaymentSystemEstablished");

		// Sends only non-empty identifiers, lowercased, and only until an item list has arrived.
		if (!_isProductsLoaded)
		{
			var productList = new List<string>();
			foreach (var product in storekitItemsScript.ProductList)
			{
				if (!string.IsNullOrEmpty(product.Identifier))
				{
					productList.Add(product.Identifier.ToLowerInvariant());
				}
			}

			// Handlers are attached before GetItemList so the reply reaches them.
			VallarixPayment.OnGetPurchasedItemsCompleted += OnPurchasedItemsRetrieved;
		
			VallarixPayment.OnItemListRetrieved += OnItemListRetrieved;
			
			VallarixPayment.GetItemList(productList.ToArray());
		}
	}

	/// <summary>
	/// Unsubscribes after one call and consumes every returned product id, logging the count as an
	/// error.
	/// </summary>
	private void OnPurchasedItemsRetrieved(List<VallarixPaymentPurchaseResult> purchases)
	{
		VallarixPayment.OnGetPurchasedItemsCompleted -= OnPurchasedItemsRetrieved;

		if (purchases != null && purchases.Count > 0)
		{
			Debug.LogError("NotConsumedProductsExist: " + purchases.Count);

			var productIds = purchases.Select(purchase => purchase.ProductId).ToList();
			GoogleIAB.consumeProducts(productIds.ToArray());
		}
	}

	/// <summary>
	/// Registers the retrieved items and then rebuilds the rows through Accessor.StorePopUpScript,
	/// so their amount and price labels are set again.
	/// </summary>
	private void OnItemListRetrieved(List<VallarixPaymentItem> items)
	{
		_isProductsLoaded = true;

		storekitItemsScript.InitComplete = true;
		storekitItemsScript.RegisterAndroidPaymentItems(items);
		
		Accessor.StorePopUpScript.InitSeperatorList();
		
		Debug.Log("StorePopUpScript: OnItemListRetrieved");
	}

	/// <summary>
	/// Sends the GetMore button back, scales to zero linearly over closeTime and waits popUpTime.
	/// It then clears the pop-up and action flags and hides the renderer while leaving the object
	/// active.
	/// </summary>
	public IEnumerator ClosePopUpScreen()
	{
		StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.GetMoreButton, ButtonMovePos.OriginalPos));
		Vector3 targetScale = Vector3.zero;

		GoKitLite.instance.scaleTo(transform, closeTime, targetScale, 0f, GoKitLiteEasing.Linear.EaseNone);

		yield return new WaitForSeconds(popUpTime);

		Accessor.ShopStageManagerScript.isPopUpMenuActive = false;
		Accessor.UIButtonManagerScript.IsActionPerforming = false;

		gameObject.SetActiveImmediateChildren(true);
		gameObject.SetActive(true);
		gameObject.renderer.enabled = false;
	}

	public void UpdateFrame()
	{
		CheckInput();
	}

	/// <summary>
	/// On press, it records the world start point and highlights the first row hit; a press outside
	/// the pop-up closes it unless an action is already running. On release, it purchases if the
	/// tap distance is valid. A row is unhighlighted on release or when the held pointer leaves it.
	/// </summary>
	private void CheckInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_startPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
			
			foreach (SeparatorElement separator in _separatorList)
			{
				if (Utilities.RayCastToButtons(separator.separatorSprite.gameObject, Accessor.SceneManagerScript.MainCamera))
				{
					_activeSeparator = separator;
					SetSeparator(_activeSeparator, Color.black);
					break;
				}
			}
		
			if (!Utilities.RayCastToButtons(gameObject, Accessor.SceneManagerScript.MainCamera) && 
				!Accessor.UIButtonManagerScript.IsActionPerforming)
			{
				Accessor.UIButtonManagerScript.IsActionPerforming = true;
				StartCoroutine(ClosePopUpScreen());
			}
		}

		if (_activeSeparator != null && Input.GetMouseButtonUp(0))
		{
			Vector3 endPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
			
			//difference between the world points in z axis is causing some troubles.
			//so swithced z axis for endPos and startPos.
			endPos = new Vector3(endPos.x, endPos.y, transform.position.z);
			// Both points share the pop-up's z, so the distance check depends only on x and y.
			_startPos = new Vector3(_startPos.x, _startPos.y, endPos.z);
			
			bool isInputDistanceValid = Accessor.UIManagerScript.IsInputDistanceValid(_startPos, endPos);

			if (isInputDistanceValid)
			{
				Purchase();
			}
		}
		
		// Runs after the purchase check, so a release purchases before _activeSeparator is
		// cleared; dragging off a row clears it first, which cancels the purchase.
		if (_activeSeparator != null && 
			(Input.GetMouseButton(0) && !Utilities.RayCastToButtons(_activeSeparator.separatorSprite.gameObject, Accessor.SceneManagerScript.MainCamera) ||
			Input.GetMouseButtonUp(0)))
		{
			SetSeparator(_activeSeparator, Color.white);
			_activeSeparator = null;
		}
	}

	/// <summary>
	/// White selects the normal sprite id and any other color the pressed one. Tints keep each
	/// part's current alpha so dimmed video rows stay dim, while price text takes the full color.
	/// Commit makes the text meshes show the change.
	/// </summary>
	private void SetSeparator(SeparatorElement separator, Color color)
	{
		if (color == Color.white)
		{
			separator.separatorSprite.spriteId = _separatorSpriteId;
		}
		else
		{
			separator.separatorSprite.spriteId = _separatorSelectedSpriteId;
		}
		
		separator.starSprite.color = new Color(color.r, color.g, color.b, separator.starSprite.color.a);

		separator.amountText.color = new Color(color.r, color.g, color.b, separator.amountText.color.a);
		separator.amountText.Commit();

		if (separator.type == SeparatorType.Price)
		{
			((PriceSeparator)separator).priceText.color = color;
			((PriceSeparator)separator).priceText.Commit();
		}
		else
		{
			((SocialSeparator)separator).shareText.color = new Color(color.r, color.g, color.b, ((SocialSeparator)separator).shareText.color.a);
			((SocialSeparator)separator).shareText.Commit();

			((SocialSeparator)separator).socialLogo.color = new Color(color.r, color.g, color.b, ((SocialSeparator)separator).socialLogo.color.a);
		}
	}

	/// <summary>
	/// Relies on _activeSeparator being set, which CheckInput guarantees at its only call.
	/// </summary>
	private void Purchase()
	{
		storekitItemsScript.InitiateXTPurchase(_activeSeparator.productInfo);
	}
}

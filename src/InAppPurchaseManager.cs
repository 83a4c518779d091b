/*
 * Wraps Google Play in-app billing: Start initialises billing, and once billing is reported
 * supported the inventory is queried for 37 product ids. A successful query becomes the product
 * list used for prices and purchases, and each owned product on the id list gets the current Unix
 * time saved under its product id, which HasPurchased later reads. A flag array keyed by
 * ManagerState stops overlapping inventory queries and purchases; a flag is set before a request
 * and cleared by the matching callback. Listeners learn of owned products and of the remove-ads
 * price through static events.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System;

public class InAppPurchaseManager : MonoBehaviour
{

	public delegate void PurchaseCompleted (string _id);

	public static event PurchaseCompleted OnPurchaseCompleted;

	public delegate void RemoveAdsInAppLoaded (string _text);

	public static event RemoveAdsInAppLoaded OnRemoveAdsInAppLoaded;

	// General
	private bool[] managerState;

	private enum ManagerState
	{
		LoadingItems,
		Purchasing,
		Restoring}

	;

	private string licenseKeyGooglePlay = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	private InAppPurchase[] products;

	private string[] productIds;

	/// <summary>
	/// Size of productIds: slot 0 is for removing ads, slots 1 to 36 for balls.
	/// </summary>
	private int iapCount = 37;

	private string iapIdNoAds = "removeads";
	public string iapBallIdPrefix = "com.zalmevel.tiltagon.iap.ball";

	public string GetIapIdNoAds ()
	{
		return iapIdNoAds;
	}

	public bool IsStateActive ()
	{
		int count = managerState.Length;
		for (int i = 0; i < count; i++) {
			if (managerState [i]) {
				return true;
			}
		}
		return false;
	}

	// General
	void OnEnable ()
	{
		// Listen to all events
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnProductListRequestSuccess;
		GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDisable ()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnProductListRequestSuccess;
		GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	void Awake ()
	{
		int count;
		// General
		count = Enum.GetNames (typeof(ManagerState)).Length;
		managerState = new bool[count];
		for (int i = 0; i < managerState.Length; i++) {
			managerState [i] = false;
		}

		// Ball ids are the prefix followed by the slot number, so slot 12 becomes the prefix plus
		// "12"; InventoryManager builds its ball IAP ids the same way from ball ids.
		productIds = new string[iapCount];
		for (int i = 0; i < iapCount; i++) {
			if (i == 0) {
				productIds [i] = iapIdNoAds;
			} else {
				productIds [i] = iapBallIdPrefix + i;
			}
		}
	}

	private void Start ()
	{
		GoogleIAB.setAutoVerifySignatures (true);
		GoogleIAB.init (licenseKeyGooglePlay);
	}

	private void OnBillingSupported ()
	{
		// InApps are available here
		if (!managerState [(int)ManagerState.LoadingItems]) {
			// Set before the query so a repeated billing-supported callback or RestorePurchases
			// cannot start another; both inventory callbacks clear it.
			managerState [(int)ManagerState.LoadingItems] = true;
			// Grab & display available InAppPurchases 
			GoogleIAB.queryInventory (productIds);
		}
	}

	private void OnBillingNotSupported (string error)
	{
		// InApps are not available here				
	}

	private void OnProductListRequestSuccess (List<GooglePurchase> _purchases, List<GoogleSkuInfo> _productList)
	{
		// Request Products completed				
		int count = _productList.Count;
		if (count > 0) {
			products = new InAppPurchase[count];
			string _removeAdsLocalPrice = string.Empty;
			for (int i = 0; i < count; i++) {
				GoogleSkuInfo _product = _productList [i];
				if (_product.productId == iapIdNoAds) {
					_removeAdsLocalPrice = _product.price;
				}
				// Id and sku both get the product id, so FindSkuById and GetPriceStringByIapId
				// match the same value; priceAmountMicros passes through a string to reach float.
				products [i] = new InAppPurchase (_product.productId, _product.productId, _product.title, _product.description, float.Parse (_product.priceAmountMicros + string.Empty), _product.price);
			}
			// Show the remove ads button if there is an IAP set up for it
			if (_removeAdsLocalPrice != string.Empty && OnRemoveAdsInAppLoaded != null) {
				OnRemoveAdsInAppLoaded (_removeAdsLocalPrice);
			}
		}

		count = _purchases.Count;
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				GooglePurchase _purchase = _purchases [i];
				// See if the purchase is in the list of IAPs
				for (int j = 0; j < productIds.Length; j++) {
					// Each query overwrites the saved value with the time of the query, not of the
					// original purchase, and OnPurchaseCompleted fires again for products already
					// owned.
					if (_purchase.productId == productIds [j]) {
						// Store the purchase time
						long _unixTimestamp = Manager.instance.generalManager.UnixTimeNow ();
						Manager.instance.storageManager.SaveLong (_purchase.productId, _unixTimestamp);
						if (OnPurchaseCompleted != null) {
							OnPurchaseCompleted (_purchase.productId);
						}
					}
				}
			}
		}	

		managerState [(int)ManagerState.LoadingItems] = false;
	}

	private void OnProductListRequestFailed (string error)
	{
		// Product Request failed		
		managerState [(int)ManagerState.LoadingItems] = false;
	}

	private void OnPurchaseSuccess (GooglePurchase _purchase)
	{
		// Store the purchase time
		long _unixTimestamp = Manager.instance.generalManager.UnixTimeNow ();
		Manager.instance.storageManager.SaveLong (_purchase.productId, _unixTimestamp);

		if (OnPurchaseCompleted != null) {
			OnPurchaseCompleted (_purchase.productId);
		}

		// Show an alert
		if (_purchase.productId == iapIdNoAds) {
			// Ad Removed forever
			Manager.instance.uiManager.ShowMessage (Localization.Get ("AdsRemovedForever"));
		} else {
			// Item Purchased!
			Manager.instance.uiManager.ShowMessage (Localization.Get ("ItemPurchased"));
		}
		Manager.instance.uiManager.HideMessage (3f);

		// Purchasing is cleared only here and in OnPurchaseFailed, so BuyItem stays blocked until
		// one of them runs.
		managerState [(int)ManagerState.Purchasing] = false;

		Manager.instance.analyticsManager.LogEvent ("Purchase_Success");
	}

	private void OnPurchaseFailed (string error, int response)
	{
		//Purchase Not Completed
		Manager.instance.uiManager.ShowMessage (Localization.Get ("PurchaseFailed"));
		Manager.instance.uiManager.HideMessage (3f);

		managerState [(int)ManagerState.Purchasing] = false;

		Manager.instance.analyticsManager.LogEvent ("Purchase_Failed");
	}

	public void BuyItem (string _id)
	{
		// Find the sku associated with the id
		string _sku = FindSkuById (_id);

		if (_sku != string.Empty) {
			// A call while another purchase is pending is ignored with no message.
			if (!managerState [(int)ManagerState.Purchasing]) {
				managerState [(int)ManagerState.Purchasing] = true;
				GoogleIAB.purchaseProduct (_sku);
			}
		} else {
			Manager.instance.uiManager.ShowMessage (Localization.Get ("PurchaseFailed"));
			Manager.instance.uiManager.HideMessage (3f);
		}
	}

	public void RestorePurchases ()
	{
		// The inventory query reports past purchases again
		if (!managerState [(int)ManagerState.LoadingItems]) {
			managerState [(int)ManagerState.LoadingItems] = true;
			GoogleIAB.queryInventory (productIds);
		}
		// Runs whether or not a query was started.
		Manager.instance.uiManager.HideMessage (3f);
	}

	private string FindSkuById (string _id)
	{
		if (products != null) {
			int count = products.Length;
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					if (products [i].id == _id) {
						return products [i].sku;
					}
				}
			}
		}
		return string.Empty;
	}

	public string GetPriceStringByIapId (string _iapId)
	{
		if (products != null) {
			int count = products.Length;
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					if (products [i].sku == _iapId) {
						return products [i].priceDisplay;
					}
				}
			}
		}
		return string.Empty;
	}

	public bool HasPurchased (string _id)
	{
		long _currenttime = Manager.instance.generalManager.UnixTimeNow ();
		int _countIAPs = productIds.Length;
		if (_countIAPs > 0) {
			for (int i = 0; i < _countIAPs; i++) {
				if (productIds [i] == _id) {
					// We found the id, now check whether the purchase has been made
					long _purchaseTimestamp = Manager.instance.storageManager.LoadLong (_id);
					// Needs a positive saved timestamp strictly earlier than the current second,
					// so a value saved within this same second is not yet counted.
					if (_purchaseTimestamp > 0 && _purchaseTimestamp < _currenttime) {
						return true;
					}
				}
			}
		}
		return false;
	}
}

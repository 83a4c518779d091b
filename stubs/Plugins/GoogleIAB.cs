// Stand-in for Prime31's GoogleIAB (Google Play billing): billing supported, queries answered from GoogleIABCatalogue, every purchase fails as unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		static List<GooglePurchase> purchases = new List<GooglePurchase>();

		static GoogleIAB()
		{
			Host.Resetting += purchases.Clear;
		}

		public static void setAutoVerifySignatures(bool _verify)
		{
			Debug.Log("GoogleIAB: verify signatures " + _verify);
		}

		public static void init(string _publicKey)
		{
			Debug.Log("GoogleIAB: init");
			P31NextFrame.Run(GoogleIABManager.BillingSupported);
		}

		public static void queryInventory(string[] _skus)
		{
			Debug.Log("GoogleIAB: query inventory of " + _skus.Length + " products");
			var found = new List<GooglePurchase>(purchases);
			var products = new List<GoogleSkuInfo>();
			foreach (string sku in _skus)
			{
				products.Add(GoogleIABCatalogue.Get(sku));
			}
			P31NextFrame.Run(() => GoogleIABManager.QueryInventorySucceeded(found, products));
		}

		public static void purchaseProduct(string _sku)
		{
			Debug.Log("GoogleIAB: purchase " + _sku + ": unpaid");
			P31NextFrame.Run(() => GoogleIABManager.PurchaseFailed("unpaid: " + _sku, 1));
		}

		// Test hook, called only by a test: the product counts as bought from now on.
		public static void ReportPurchaseForTest(string _productId)
		{
			Debug.Log("GoogleIAB: test reports purchase of " + _productId);
			var purchase = new GooglePurchase { productId = _productId };
			purchases.Add(purchase);
			GoogleIABManager.PurchaseSucceeded(purchase);
		}
	}
}

// Stand-in for Prime31's GoogleIABManager: the billing events; GoogleIAB raises them.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		/// <summary>
		/// The not-supported and query-failed events are never raised in this stub; billing always
		/// works.
		/// </summary>
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QueryInventorySucceeded(List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus) { queryInventorySucceededEvent?.Invoke(_purchases, _skus); }
		internal static void PurchaseSucceeded(GooglePurchase _purchase) { purchaseSucceededEvent?.Invoke(_purchase); }
		internal static void PurchaseFailed(string _error, int _response) { purchaseFailedEvent?.Invoke(_error, _response); }
	}
}

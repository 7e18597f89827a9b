// Stands in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo). Billing answers unpaid: init reports billing supported, the
// inventory holds no purchases and made-up prices ("$0.99", "$1.99", ... in the order asked),
// and a purchase fails unless a test has approved it with GoogleIAB.approveNextPurchase().
// Events are raised at once, before the call returns.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		private static int approvedPurchases;
		private static int orderCount;

		/// <summary>
		/// For tests: the next purchaseProduct call succeeds instead of failing. Each call approves
		/// one purchase.
		/// </summary>
		public static void approveNextPurchase()
		{
			approvedPurchases++;
		}

		/// <summary>
		/// For tests: withdraws approvals not yet used and drops the listeners of an earlier run,
		/// whose objects were dropped without OnDisable.
		/// </summary>
		public static void reset()
		{
			approvedPurchases = 0;
			orderCount = 0;
			GoogleIABManager.RemoveAllHandlers();
		}

		public static void init(string publicKey)
		{
			GoogleIABManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				for (int i = 0; i < skus.Length; i++)
				{
					skuInfos.Add(new GoogleSkuInfo(skus[i], string.Format("${0}.99", i)));
				}
			}
			GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos);
		}

		public static void purchaseProduct(string sku)
		{
			purchaseProduct(sku, string.Empty);
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (approvedPurchases > 0)
			{
				approvedPurchases--;
				orderCount++;
				GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase(sku, "GPA.local-" + orderCount, developerPayload));
			}
			else
			{
				// 1 is Google Play's BILLING_RESPONSE_RESULT_USER_CANCELED.
				GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " was not paid", 1);
			}
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase(sku, string.Empty, string.Empty));
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;

		public static event Action<string> billingNotSupportedEvent;

		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

		public static event Action<string> queryInventoryFailedEvent;

		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;

		public static event Action<GooglePurchase> purchaseSucceededEvent;

		public static event Action<string, int> purchaseFailedEvent;

		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RemoveAllHandlers()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
			consumePurchaseFailedEvent = null;
		}

		internal static void RaiseBillingSupported()
		{
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
		}
	}

	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string developerPayload;

		public GooglePurchase(string productId, string orderId, string developerPayload)
		{
			this.productId = productId;
			this.orderId = orderId;
			this.developerPayload = developerPayload;
		}

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, orderId);
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;

		public GoogleSkuInfo(string productId, string price)
		{
			this.productId = productId;
			this.price = price;
		}
	}
}

/*
 * Connects GoogleIABManager billing events to the shared ShopUtil instance and to the optional
 * GUIShop and GUIResult panels. Handlers are attached in OnEnable and detached in OnDisable, so
 * events reach it only while the component is enabled. Billing support triggers a product query,
 * and a successful query refreshes prices. Every purchase result clears ShopUtil.productToBuy and
 * queries inventory again. A consume result, success or failure, goes on to buy whatever
 * productToBuy still holds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace Prime31
{
	public class GoogleIABEventListener : MonoBehaviour
	{
		public GUIShop guiShop;
		public GUIResult guiResult;

		void OnEnable()
		{
			// Listen to all events for illustration purposes
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}


		/// <summary>
		/// Must remove exactly the handlers added in OnEnable, or the static events keep calling
		/// this component after it is disabled.
		/// </summary>
		void OnDisable()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

		/// <summary>
		/// Sets the flag before querying; ShopUtil.InitProducts calls GoogleIAB.init only while
		/// billingSupported is false.
		/// </summary>
		void billingSupportedEvent()
		{
			ShopUtil shopUtil = ShopUtil.GetInstance ();
			shopUtil.billingSupported = true;
			shopUtil.QueryProducts ();

			Debug.Log( "billingSupportedEvent" );
		}

		void billingNotSupportedEvent( string error )
		{
			ShopUtil.GetInstance ().billingSupported = false;
			Debug.Log( "billingNotSupportedEvent: " + error );
		}

		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );

			// Prices are stored in ShopUtil first, so GUIShop.UpdatePrices can read them; it runs
			// only when the shop is active in the hierarchy.
			ShopUtil.GetInstance ().UpdatePrices (skus);
			if (this.guiShop != null && this.guiShop.gameObject.activeInHierarchy)
			{
				this.guiShop.UpdatePrices ();
			}
		}

		void queryInventoryFailedEvent( string error )
		{
			Debug.Log( "queryInventoryFailedEvent: " + error );
		}

		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
		{
			Debug.Log( "purchaseCompleteAwaitingVerificationEvent" );
		}

		void purchaseSucceededEvent(GooglePurchase purchase)
		{
			Debug.Log( "purchaseSucceededEvent: " + purchase );
			if (this.guiShop != null)
			{
				this.guiShop.PurchaseResult (purchase.productId);
			}

			// Only this one product id is also reported to GUIResult, while the shop panel hears
			// of every successful purchase.
			if (purchase.productId == "patpatbattle.life1" && this.guiResult != null)
			{
				this.guiResult.PurchaseResult (purchase.productId);
			}

			ShopUtil shopUtil = ShopUtil.GetInstance ();
			// Clearing productToBuy means a later consume event finds nothing pending and starts
			// no second purchase.
			shopUtil.productToBuy = string.Empty;
			GoogleIAB.queryInventory (shopUtil.productIdList);
		}

		void purchaseFailedEvent( string error, int response )
		{
			Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
			if (this.guiShop != null)
			{
				// On failure, both panels receive an empty string in place of a product id.
				this.guiShop.PurchaseResult (string.Empty);
			}

			if (this.guiResult != null)
			{
				this.guiResult.PurchaseResult (string.Empty);
			}

			ShopUtil shopUtil = ShopUtil.GetInstance ();
			shopUtil.productToBuy = string.Empty;
			GoogleIAB.queryInventory (shopUtil.productIdList);
		}

		void consumePurchaseSucceededEvent( GooglePurchase purchase )
		{
			PurchaseProduct ();
		}


		void consumePurchaseFailedEvent( string error )
		{
			PurchaseProduct ();
		}

		/// <summary>
		/// An empty productToBuy means nothing is pending, so no purchase starts.
		/// </summary>
		private void PurchaseProduct()
		{
			ShopUtil shopUtil = ShopUtil.GetInstance ();
			if (shopUtil.productToBuy != string.Empty)
			{
				GoogleIAB.purchaseProduct (shopUtil.productToBuy);
			}
		}
	}
}

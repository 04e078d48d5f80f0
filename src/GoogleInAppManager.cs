/*
 * Wraps the billing plugin in a singleton component. Awake stores the instance, initializes
 * billing with the configured key, builds the product id array (prefixed under one bundle
 * identifier) and schedules an inventory query one second later. OnEnable and OnDisable attach and
 * detach the billing event handlers. A successful inventory query replaces _products and
 * _purchases and asks an unlock button to restore owned items. IH_purchaseProduct looks ids up in
 * _products, so a purchase can only start after a query has succeeded. Most handlers close the
 * last progress dialog and record the event in debugLabel.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using P31RestKit;

public class GoogleInAppManager : MonoBehaviourGUI
{
	[System.NonSerialized]
	public ToggleUnlockButton toggleUnlock;
	/// <summary>
	/// Ids sent to the inventory query; set once in Awake.
	/// </summary>
	string[] productIdentifiers;
	
	[System.NonSerialized]
	public List<GoogleSkuInfo> _products;
	[System.NonSerialized]
	public List<GooglePurchase> _purchases;

	/// <summary>
	/// Text of the latest billing event; it is passed to GuiManager when a purchase can't start.
	/// </summary>
	string debugLabel;
	
	/// <summary>
	/// Set in Awake, so the component that woke last wins.
	/// </summary>
	public static GoogleInAppManager Instance = null;

	void Awake()
	{
		Debug.Log("GoogleInAppManager Awake 1");
		Instance = this;


			// Billing must be initialized before the delayed inventory query runs.
			GoogleIAB.init( ConfigFile.androidKey );

		

		// ProductIdentifiers builds a new list on each get; the array copy is what gets prefixed
		// in place below.
		var prods = new List<string>(InAppProducts.ProductIdentifiers);
		productIdentifiers = prods.ToArray();

		// For this bundle id every query id is prefixed, e.g. "nos_99" becomes "dws_nos_99".
		// IH_purchaseProduct compares pID with the productId of the returned skus.
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			for(int i=0;i<productIdentifiers.Length;i++)
			{
				productIdentifiers[i] = "dws_" + productIdentifiers[i];
			}
		}

		// Invoke calls the method by name one second later, so the string must match
		// IH_requestProductData exactly.
		Invoke("IH_requestProductData", 1);
		Debug.Log("GoogleInAppManager Awake 2");
	}
	void Start ()
	{
	}

	public void IH_requestProductData()
	{
		GoogleIAB.queryInventory( productIdentifiers );
	}

	/// <summary>
	/// Three outcomes: start the purchase, report an unknown id, or report that no inventory is
	/// loaded yet.
	/// </summary>
	public void IH_purchaseProduct (string pID)
	{
		// _products stays null until queryInventorySucceededEvent runs, so an early call lands in
		// the "No products" branch.
		if(_products != null && _products.Count > 0)
		{
			GoogleSkuInfo prod = null;
			foreach(GoogleSkuInfo p in _products)
			{
				if(p.productId == pID)
				{
					prod =p;
					break;
				}
			}

			if(prod != null)
			{
				Debug.Log( "preparing to purchase product: " + prod.productId);
				
				debugLabel = "preparing to purchase product: " + prod.productId;
				GoogleIAB.purchaseProduct( prod.productId ,ConfigFile.UserId);
			}else{
				Debug.Log( "product not found: " + pID);

				debugLabel = "product not found: " + pID;

				GuiManager.DestroyLastProgress();
				GuiManager.DestroyOkMessage();
				GuiManager.ShowGoogleInAppDebugLabel(gameObject, debugLabel);
			}
		}else{

			Debug.Log("No products to purchase.");
			
			debugLabel = "No products to purchase";
			
			GuiManager.DestroyOkMessage();
			GuiManager.ShowGoogleInAppDebugLabel(gameObject, debugLabel);
		}
	}

	/// <summary>
	/// Each += here has a matching -= in OnDisable; without it a disabled or destroyed component
	/// would keep receiving the static events.
	/// </summary>
	void OnEnable()
	{
		// Listen to all billing events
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
	
	
	void billingSupportedEvent()
	{
		GuiManager.DestroyLastProgress();
		Debug.Log( "billingSupportedEvent" );
		debugLabel = "billingSupportedEvent";
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		GuiManager.DestroyLastProgress();
		Debug.Log( "billingNotSupportedEvent: " + error );
		debugLabel = "billingNotSupportedEvent: " + error;
		
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		GuiManager.DestroyLastProgress();
		
		Debug.Log( "queryInventorySucceededEvent" );
		
		
		// The lists are rebuilt from scratch rather than merged, so a sku missing from this result
		// also drops out of _products.
		_products  = new List<GoogleSkuInfo>();
		
		foreach(GoogleSkuInfo p in skus)
		{
			_products.Add(p);
		}
		
		
		
		_purchases  = new List<GooglePurchase>();
		foreach(GooglePurchase p in purchases)
		{
			_purchases.Add(p);
		}
		
		debugLabel =   "queryInventorySucceededEvent: " + _products.Count;

		// Uses the static ToggleUnlockButton instance first, otherwise searches the scene once and
		// caches the result in toggleUnlock.
		if(ToggleUnlockButton.Instance != null)
		{
			ToggleUnlockButton.Instance.RestoreAnroidInAPs();
		}else{
			if(toggleUnlock == null)
			{
				toggleUnlock = (ToggleUnlockButton) GameObject.FindObjectOfType(typeof(ToggleUnlockButton));
			}
			if(toggleUnlock != null)
			{
				toggleUnlock.RestoreAnroidInAPs();
			}else{
				Debug.LogError("ToggleUnlock button not linked with AndroidInApp Object");
			}
		}
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		GuiManager.DestroyLastProgress();
		
		Debug.Log( "queryInventoryFailedEvent: " + error );
		debugLabel = "queryInventoryFailedEvent: " + error;
		
	}
	
	
	/// <summary>
	/// Only closes the progress dialog and records the purchase data and signature.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		GuiManager.DestroyLastProgress();
		debugLabel=   "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature;
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase  )
	{
		GuiManager.DestroyLastProgress();
	} 
	
	
	void purchaseFailedEvent( string error , int response)
	{
		GuiManager.DestroyLastProgress();

		debugLabel=    "purchaseFailedEvent: " + error +" response : " + response;
		GuiManager.ShowPurchaseFailedError(gameObject, error);
	}
	
	
	/// <summary>
	/// Removes the first cached purchase with the same orderId; no match leaves _purchases
	/// unchanged.
	/// </summary>
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		GuiManager.DestroyLastProgress();
		debugLabel =   "consumePurchaseSucceededEvent: " + purchase;
		GooglePurchase p = null;
		foreach(GooglePurchase pp in _purchases)
		{
			if(pp.orderId == purchase.orderId)
			{
				p = pp;
				break;
			}
		}

		if(p != null)
		{
			_purchases.Remove(p);
		}
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		GuiManager.DestroyLastProgress();

		Debug.Log( "consumePurchaseFailedEvent: " + error );
		debugLabel =   "consumePurchaseFailedEvent: " + error;
	}
	
	System.Collections.IEnumerator IH_LogTransaction(GooglePurchase p)
	{
		yield break;
	}
	
}

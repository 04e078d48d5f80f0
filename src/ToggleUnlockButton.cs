/*
 * Runs the garage screen's in-app purchase flow. When a car is selected it shows the lock overlay
 * and the unlock-route buttons, starts Google Play purchases from a coroutine, and turns the
 * billing callbacks into receipts and PlayerPrefsWrapper unlock flags. With verification enabled,
 * each purchase is added to or refreshed in InAppRecieptManager's receipt list, saved and sent to
 * the server. The verification callback then re-runs UnlockCarsAndroid, which rebuilds car and
 * garage lock flags from verified receipts. Lock state is kept under keys like
 * "<carName>_locked_status" (where "true" means locked), "<carID>_Claim" and three garage flags.
 * Billing events are subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Singleton MonoBehaviour: Instance points at whichever instance ran Awake last. Static members
/// such as productsToUnlock and isRestoring are shared across scenes.
/// </summary>
public class ToggleUnlockButton : MonoBehaviour
{
/// <summary>
/// Lock overlay for the selected car. OnSelectItem and ShowLock set it from the car's lock state,
/// and it is hidden again for locked reward cars.
/// </summary>
public GameObject unlockBackground;
/// <summary>
/// Shown only for a car whose receipt has Status 3 and whose "&lt;carID&gt;_Claim" pref is still 0.
/// OnClaim hides it and records the claim.
/// </summary>
public GameObject GiftButton;
public GameObject watchCarAds;
public GameObject shareCarButton;
public GameObject bundleButton;
/// <summary>
/// The Selected object of its scrollerNextButton grid is read as the current car by OnBuy, the
/// restore pass, UnlockCarsAndroid, purchaseSucceededEvent and UnlockCar, so those calls expect a
/// car to be selected.
/// </summary>
public GameObject scrollNextCarButton;
public UILabel messageLabel;
public static ToggleUnlockButton Instance = null;
/// <summary>
/// Set only by OnSelectItem. It is null until the first selection, which ShowGiftButton, OnClaim
/// and EnableBundleButton check for.
/// </summary>
public CarInformations currentCar;
public CameraRotate cameraRotate;
/// <summary>
/// The route buttons from here down to shareButton are all switched off on every selection and then
/// switched back on only for the flags the new car has.
/// </summary>
public GameObject rewardButton;
public GameObject garageButton;
public GameObject airplaneButton;
public GameObject soccerButton;
public GameObject shareButton;

/// <summary>
/// Prefabs that the Show*Info methods copy into a GUI message. These objects are never shown
/// directly.
/// </summary>
public GameObject infoPage;
public GameObject garageInfoPage;
public GameObject airplaneInfoPage;
public GameObject soccerInfoPage;
public GameObject shareInfoPage;

/// <summary>
/// Raised at the end of OnVerficationComepleted, after unlocks have been reapplied from the
/// server-verified receipts.
/// </summary>
public static ToggleUnlockButton._OnInAppVerificationComplete OnInAppVerificationComplete;


/// <summary>
/// Product id of the last car bought in purchaseSucceededEvent. OnPurchaseSuccessOk compares it
/// with the garage product ids and empties it once it has matched one.
/// </summary>
private string lastCarKey = null;
/// <summary>
/// Set to true by the restore pass just before it consumes a consumable, so that
/// consumePurchaseSucceededEvent skips its popup. InAppBuy and a fresh consumable purchase set it
/// back to false.
/// </summary>
public static bool isRestoring = false;

static bool restored = false;

/// <summary>
/// Starts at -1 so the first UnlockCarsAndroid call always passes the one-second throttle:
/// Time.time - (-1) is at least 1.
/// </summary>
private float lastUnlockCarsTime = -1;

/// <summary>
/// Static list of saved camera states, rebuilt in Awake. It holds entries only between
/// disableClicks and the matching enableClicks.
/// </summary>
private static List<CameraState> allCamerasStates = null;

public static bool SoccerArena = true;

/// <summary>
/// Extra product ids to attach to the next consumable receipt. Every buy entry point clears it
/// first, and purchaseSucceededEvent clears it again when it finishes.
/// </summary>
public static List<string> productsToUnlock = new List<string>();

//Anti Offline hack return message
private string antiOfflineHackPurchaseMsg = "Purchase Successful! Please wait for verification";

/// <summary>
/// Found lazily in Start and again in ShowLock, because the object may not exist yet when this
/// component starts.
/// </summary>
private UIButtonSendMessageToGridSelected si;

/// <summary>
/// Hides GiftButton so it appears only after a receipt check in OnSelectItem, ShowGiftButton or an
/// unlock pass.
/// </summary>
void Awake()
	{
		Instance = this;
		allCamerasStates = new List<CameraState>();
		GiftButton.SetActive(false);
}
void Start(){
	if(si == null){
	si = FindObjectOfType<UIButtonSendMessageToGridSelected>();
	}
}

    /// <summary>
    /// Handlers are added here and removed in OnDisable in matching pairs, so a disabled or
    /// destroyed garage never receives billing callbacks.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
	
	/// <summary>
	/// The callback is registered before the coroutine starts, so the finished product list goes to
	/// OnListOfProductsComepleted. That method in turn chains into server verification and then
	/// OnVerficationComepleted.
	/// </summary>
	public void GetCarsFromServer()
	{
		InAppRecieptManager.setListOfProductsCompletedDelegate(OnListOfProductsComepleted);
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetListOfCars());
	}
	
	/// <summary>
	/// Applies unlocks from the receipts already verified, refreshes consumables, then sets the
	/// verification callback before VerifyRecieptsToServer runs, so it finishes in
	/// OnVerficationComepleted.
	/// </summary>
	public void OnListOfProductsComepleted()	
	{	
		UnlockCarsAndroid();
		AvatarMarket.UnlockHelmets();
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetConsumable());
		InAppRecieptManager.setVerficationCompletedDelegate(OnVerficationComepleted);
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.VerifyRecieptsToServer());
	}	

	/// <summary>
	/// Second unlock pass, after the server has answered. If it comes within one second of the
	/// first pass, UnlockCarsAndroid's throttle makes it return without doing anything.
	/// </summary>
	public void OnVerficationComepleted()	
	{
		UnlockCarsAndroid();
		AvatarMarket.UnlockHelmets();
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetConsumable());
		
		if(OnInAppVerificationComplete!=null)
			OnInAppVerificationComplete();
	}

	
	
    // This function is called when an object is selected
    private void OnSelectItem(GameObject obj)
    {
		// The selected object must carry CarInformations. doUnlocking runs on it before isLocked
		// is read for the overlay.
		CarInformations info = obj.GetComponent<CarInformations>();
		this.currentCar = info;
		info.doUnlocking();
		unlockBackground.SetActive(info.isLocked);
		
		// Every route button is reset first, so buttons left on from the previously selected car
		// don't stay visible.
		this.rewardButton.SetActive(false);
		this.garageButton.SetActive(false);
		this.airplaneButton.SetActive(false);
		this.soccerButton.SetActive(false);
		this.shareButton.SetActive(false);
		
		
		
		// Bundle, ads and share state are refreshed here, before the reward-car branch below, so
		// that branch can override what these calls switch on.
		EnableBundleButton();
		
		WatchCarAds.Instance.OnSelectCarItem(this.currentCar);
		ShareCar.Instance.OnSelectCarItem(this.currentCar);
        
		messageLabel.text = string.Empty;

		// A locked reward car shows only the reward route, so the overlay and the ads, bundle and
		// share buttons just enabled above are hidden again.
		if (info.rewardCar && info.isLocked)
        {
			this.rewardButton.SetActive(true);

			this.unlockBackground.SetActive(false);
			this.watchCarAds.SetActive(false);
			this.bundleButton.SetActive(false);
			this.shareCarButton.SetActive(false);
		}

        if (info.burjArabCar && info.isLocked)
        {
			this.garageButton.SetActive(true);
		}
        else if (info.burjArabCar && !info.isLocked)
        {

            // Plays the car animation once per install, on the first unlocked car with burjArabCar
            // set, and never in the MainmenuAirplane scene. The pref is written first so the
            // animation is not replayed.
            if(PlayerPrefsWrapper.GetInt("FirstTimeCarAnim",0) == 0 && !(Application.loadedLevelName.Equals("MainmenuAirplane"))) {
				
				PlayerPrefsWrapper.SetInt("FirstTimeCarAnim",1);
                InstantiateCars.Instance.PlayCarAnim(info.carInstance);
            }
            
        }

        // The lowercased carID is the key that GetPurchasedItemByKey is given below.
        string i = info.carID;
		i = i.ToLower();

        if (info.airplaneGarageCar && info.isLocked)
        {
			this.airplaneButton.SetActive(true);
		}

        if (info.soccerGarageCar && info.isLocked)
        {
			this.soccerButton.SetActive(true);
		}
		
		
		// Cleared first, then shown again through Invoke 0.01 s later. ShowGiftButton reads
		// currentCar when it runs, so it acts on whichever car is selected at that moment.
		GiftButton.SetActive(false);
		InAppRecieptV1 reciept = InAppRecieptManager.Instance.GetPurchasedItemByKey(i);
		if(reciept !=null)
		{
			if(reciept.Status==3)
			{
				int isClaimed=PlayerPrefsWrapper.GetInt(info.carID+"_Claim",0);
				if(isClaimed==0){
					Invoke("ShowGiftButton",0.01f);
				}
			}
			// A matching receipt's Message replaces the empty text set above, whatever its Status.
			messageLabel.text = reciept.Message;
		}

    }
	
	/// <summary>
	/// The button shows only when a car is selected, that car is locked, and BundleManager has a
	/// bundle containing its carID.
	/// </summary>
	private void EnableBundleButton()
    {
        if (currentCar == null)
        {
			bundleButton.SetActive(false);
			return;
		}
        BundleItem item = BundleManager.Instance.GetBundleByItemId(currentCar.carID);
		bundleButton.SetActive(currentCar.isLocked && item != null);
    }	
	 
	/// <summary>
	/// Besides showing the gift button, it hides the car's HideGuiObjectsIfLocked objects. OnClaim
	/// turns them back on.
	/// </summary>
	public void ShowGiftButton()
	{
		if(currentCar==null)
		{
			Debug.Log("currentCar : null....!!! ");
			return;
		}
		
		GiftButton.SetActive(true);
		
		for(int i=0;i<currentCar.HideGuiObjectsIfLocked.Length;i++)
		{
			currentCar.HideGuiObjectsIfLocked[i].SetActive(false);
		}

	}


	/// <summary>
	/// Saving "&lt;carID&gt;_Claim" as 1 stops later selections and unlock passes from offering the
	/// gift again for this car.
	/// </summary>
	public void OnClaim()
	{
		if(currentCar==null)
		{
			Debug.Log("currentCar : null....!!! ");
			return;
		}
		
		CarInformations info =currentCar;
		
		GiftButton.SetActive(false);
		
		PlayerPrefsWrapper.SetInt(info.carID+"_Claim",1);
		
		Debug.Log("Claimed car : "+info.carID);
		
		for(int i=0;i<info.HideGuiObjectsIfLocked.Length;i++)
		{
			info.HideGuiObjectsIfLocked[i].SetActive(true);
		}
		
		GuiManager.ShowCongratulationsYouOwn(gameObject,info.carName);
	}
	
	/// <summary>
	/// The bundle id is stored before OnClick is sent, so the bundle screen opens on this car's
	/// bundle. Nothing happens when no BundleIcon is in the scene, and currentCar must not be null.
	/// </summary>
	private void LoadBundleGui()
	{
		BundleIcon bundleIcon = FindObjectOfType<BundleIcon>();
		
		if (bundleIcon)
		{
			BundleUIHandler.selectBundleByItemId = currentCar.carID;
			bundleIcon.gameObject.SendMessage("OnClick");
		}
	}
	
	
	
	/// <summary>
	/// Clears ids left over from an earlier purchase, then starts InAppBuy with the bundle's in-app
	/// id.
	/// </summary>
	public void OnBundleBuy(string id, Action onSuccess)
	{
		productsToUnlock.Clear();
		Debug.Log("OnBundleBuy");
		StartCoroutine(InAppBuy(id, onSuccess));
	}
	
    #region Unlock|Lock Buttons OnClick methods
	
	/// <summary>
	/// Buys inAppId but records productId, so the consumable receipt built in
	/// purchaseSucceededEvent lists productId in its products.
	/// </summary>
	public void OnGiftItemBuy(string inAppId, string productId)
	{
		productsToUnlock.Clear();
		Debug.Log("OnGiftItemBuy");
		productsToUnlock.Add (productId);
		StartCoroutine(InAppBuy(inAppId));
	}
	
		
	
    /// <summary>
    /// Reads the car from the grid selection rather than currentCar, and removes the delivery man
    /// before the purchase starts.
    /// </summary>
    public void OnBuy()
    {	
		productsToUnlock.Clear();
		CarInformations info = (CarInformations)scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected.GetComponent(typeof(CarInformations));

        InstantiateCars.Instance.RemoveDeliveryMan(info.carInstance);
		
		StartCoroutine(InAppBuy(info.carID));
    }
	
    /// <summary>
    /// The buy methods from here on all clear productsToUnlock and then start InAppBuy, with either
    /// a fixed InAppProducts id or the key they are passed.
    /// </summary>
    public void OnNosBuy()
    {
		productsToUnlock.Clear();
        Debug.Log("Buy NOS");
		StartCoroutine(InAppBuy(InAppProducts.NosInApp));
    }
    public void OnSmokeBuy()
    {
		productsToUnlock.Clear();
        Debug.Log("Buy SMOKE");
		StartCoroutine(InAppBuy(InAppProducts.SmokeInApp));
    }
    public void OnEffectBuy()
    {
		productsToUnlock.Clear();
        Debug.Log("Buy Effect");
		StartCoroutine(InAppBuy(InAppProducts.EffectInApp));
    }
    public void OnHelmetBuy(string helmetId)
    {
		productsToUnlock.Clear();
        Debug.Log("Buy Helmet");
		StartCoroutine(InAppBuy(helmetId));
    }
    public void OnSuitBuy()
    {
		productsToUnlock.Clear();
        Debug.Log("Buy Suit");

        // The connection is checked before sign-in. Without WiFi or carrier data the player only
        // gets a connect-and-retry prompt.
        if (!CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(gameObject);
            return;
        }
			
        // Sign-in is requested only when the local user isn't authenticated and
        // ConfigFile.IOSUnderReview is false.
        if (!Social.localUser.authenticated && !ConfigFile.IOSUnderReview)
        {
            NetworkChecker.Instance.AskSignIn();
            return;
        }
    }
    public void OnArenaBuy(string key)
    { 
		productsToUnlock.Clear();
               
        Debug.Log("Buy OnSoccerArenaBuy");
		StartCoroutine(InAppBuy(key));
    }

    public void OnClubBuy()
    {
		productsToUnlock.Clear();
        Debug.Log("Buy Club");
		StartCoroutine(InAppBuy(InAppProducts.ClubInApp));
    }

    public void OnClubEventBuy(string key)
    {
		productsToUnlock.Clear();
        Debug.Log("Buy Event " + key);
		StartCoroutine(InAppBuy(key));
    }
	
		/// <summary>
		/// Refreshes the first CarButton whose id matches carId, ignoring case. For the one bundle
		/// identifier checked here, both sides get a "DWS_" prefix: "car7" and a CarId of "Car7"
		/// become "DWS_car7" and "DWS_Car7", and they match.
		/// </summary>
		private void updateButton(string carId) {		

			
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {				
				// Ids that already carry the prefix in either case are left alone, so receipt
				// product ids like "dws_car7" are not prefixed twice.
				if(!carId.Contains("DWS_") && !carId.Contains("dws_")) {
					carId = "DWS_" + carId;
				}
			}
			
			CarButton[] cbs = (CarButton[]) FindObjectsOfType(typeof(CarButton));

			for(int i=0; i<cbs.Length; i++) {

				String tmp = cbs[i].CarId;
				
				if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
					tmp = "DWS_" + tmp;
				}
				
				if(tmp.ToLower().Equals(carId.ToLower())) {	
					cbs[i].setInfo();
					break;
				}	
			}

		}
	
	/// <summary>
	/// Purchase coroutine. It adds the prefix, waits for GetConsumable, stops if the server flag is
	/// off, waits for the product list, then asks Google Play to buy. The result arrives later
	/// through purchaseSucceededEvent.
	/// </summary>
	private IEnumerator InAppBuy(string key, Action onSuccess = null)
	{

		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
			key = "DWS_" + key;
		}
			
		GuiManager.ShowConnectingToServer(gameObject);
		
		// Yielding the started coroutine makes this method wait until GetConsumable has finished.
		yield return InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetConsumable());
		
		// The flag is stored as a string. Any stored value other than "true" ends the purchase
		// with a server-not-responding message. The default "true" lets a purchase go ahead when
		// nothing has been stored.
		bool serverOn = EncryptedPlayerPrefs.GetString("IsServerOn", "true") == "true";
		if(!serverOn)  {
			GuiManager.DestroyLastProgress();
			GuiManager.ShowServerNotRespondingTryLater(gameObject);
			yield break;
		}
		
		// Cleared so the consume callback of this purchase shows its success popup.
		isRestoring = false;



        Debug.Log("Preparing to buy : " + key);
		if(GoogleInAppManager.Instance != null){
			
			if(GoogleInAppManager.Instance._products == null || GoogleInAppManager.Instance._products.Count == 0){
				
				Debug.Log("Product list is null or empty");
				GoogleInAppManager.Instance.IH_requestProductData();	
				GuiManager.ShowFetchingData(gameObject);
			}
			
			// Polls once a second until the product list has at least one entry.
			while(GoogleInAppManager.Instance._products == null || GoogleInAppManager.Instance._products.Count == 0)
				yield return new WaitForSeconds(1);

			GuiManager.ShowPreparingToPurchase(gameObject);
			// The key is lowercased, so "DWS_car7" is bought as "dws_car7", the same case the
			// callbacks compare against.
			GoogleInAppManager.Instance.IH_purchaseProduct(key.ToLower());
					
					
		}
		else{
			Debug.LogError("GoogleInAppManager.Instance not found");
		}
		
	}

		/// <summary>
		/// Sets the airplane garage flag when key matches any airplane garage product, ignoring
		/// case. It never clears the flag: UnlockCarsAndroid sets it to 0 before calling this.
		/// </summary>
		public static void checkUnlockAirportGarage(String key) {
			
			for(int i=0; i<InAppProducts.airplaneGarageCarInApp.Length; i++) {

				String tmp =  InAppProducts.airplaneGarageCarInApp[i];
				
				if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
					tmp = "dws_" + tmp;
				}
				
				if(tmp.ToLower().Equals(key.ToLower())) {	
					PlayerPrefsWrapper.SetInt("MainmenuAirplane_Unlocked", 1);
					break;
				}	
			}
			
		}
		
		/// <summary>
		/// Works like checkUnlockAirportGarage, but for the single soccer garage product id.
		/// </summary>
		public static void checkUnlockSoccerGarage(String key) {
		
				String tmp =  InAppProducts.soccerGarageCarInApp;
				
				if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
					tmp = "dws_" + tmp;
				}
				
				if(tmp.ToLower().Equals(key.ToLower())) {	
					PlayerPrefsWrapper.SetInt("MainmenuSoccer_Unlocked", 1);
				}	
			
		}
		
	
		// This function queries the Android market for a list of purchased items not yet consumed, then restores those details to the store.
		public void RestoreAnroidInAPs()
		{
			// Runs only with a connection and a GoogleInAppManager. Every in-app car is first
			// marked locked, then restored from the store's purchase list.
			if(CheckInternetConnection() && GoogleInAppManager.Instance != null){
               	Debug.Log("Restoring inapps");
							
				CarInformations[] arrayItems = (CarInformations[])FindObjectsOfType(typeof(CarInformations));
				for(int i = 0; i < arrayItems.Length; i++){
					if(InAppProducts.isInApp(arrayItems[i].carID.ToLower())) {
						string lstatus = arrayItems[i].carName + "_locked_status";
						PlayerPrefsWrapper.SetString(lstatus, "true");
                    }
                }
				
				GameObject currentSelectedCar = scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected;
                CarInformations infoCurrentSelectedCar = (CarInformations)currentSelectedCar.GetComponent(typeof(CarInformations));
                infoCurrentSelectedCar.doUnlocking();
				
					string productId = infoCurrentSelectedCar.carID;
				
				if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {									
					productId = "dws_" + productId;
				}
				
				
				
				// When no purchase list is loaded, the whole receipt pass is skipped, but the
				// verification chain further down still starts.
				if(GoogleInAppManager.Instance._purchases != null) {
										
					
					//fetch all reciepts we have done so far;
					InAppReciepts reciepts = null;
					
					// The receipt list is loaded only when verification is enabled, and every
					// receipt edit below is guarded by the same flag.
					if(InAppRecieptManager.IsInAppVerificationEnabled)
					{
						reciepts=InAppRecieptManager.Instance.GetPurchasedReciepts();
					}
						
					for(int i = 0; i < GoogleInAppManager.Instance._purchases.Count; i++) {
						GooglePurchase purchase = GoogleInAppManager.Instance._purchases[i];
						
						// Without verification, refunded and canceled purchases are skipped. With
						// verification they fall through, so their receipts can be marked below.
						if(!InAppRecieptManager.IsInAppVerificationEnabled && (purchase.purchaseState==GooglePurchase.GooglePurchaseState.Refunded || purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Canceled))
						{
							continue;
						}
						
						bool isConsumableItemPurchased=false;
						
						// Consumable test: the prefixed identifier must contain the purchase's
						// productId as an exact-case substring.
						for(int j=0;j<InAppProducts._consumablesIdentifiers.Count;j++){
							string cons_item=InAppProducts._consumablesIdentifiers[j];
							
							if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") 
							{
											
								cons_item = "dws_" + cons_item;
							}
							
							if(cons_item.Contains(purchase.productId))
							{
								isConsumableItemPurchased=true;
								break;
							}
						}
						
						// Each restored consumable is added as a new receipt, with no duplicate
						// check. isRestoring is set before consumeProduct so the consume callback
						// stays silent.
						if(isConsumableItemPurchased){
							
							Debug.Log("consumales consumed success .... but restoring... ");

							if(InAppRecieptManager.IsInAppVerificationEnabled)
							{
								InAppRecieptV1 trans = new InAppRecieptV1 {
									ProductID=purchase.productId,
									Message= string.Empty,
									Reciept=purchase.originalJson,					
								};							
								
								reciepts.Reciepts.Add(trans);
							}
							
							
								//for restore purpose...
								isRestoring = true;	
							
								//Consume consumables items first time...
								GoogleIAB.consumeProduct(purchase.productId);
						}
						else if(
								(InAppProducts._nonConsumablesBundleIdentifiers.Contains(purchase.productId.ToLower().Replace("dws_","")))
								|| (purchase.productId.ToLower().Contains("helmet"))
								|| (purchase.productId.ToLower().Contains(InAppProducts.ClubInApp) )
								|| (purchase.productId.ToLower().Contains(InAppProducts.SoccerArenaInApp) ))
						{
								// Bundles, helmets, club and soccer arena purchases are only
								// recorded as receipts. Their unlock flags come from the next
								// unlock pass.
								if(InAppRecieptManager.IsInAppVerificationEnabled)
								{
										//lets check if this is in our reciept list..
									InAppRecieptV1 trans =reciepts.Reciepts.Find(x=>x.ProductID.Equals(purchase.productId));
									
										//Non-Consumable item add to recipt list if not....
									if(trans==null)
									{
										trans = new InAppRecieptV1 {
											ProductID=purchase.productId,
											Message=string.Empty,
											Reciept=purchase.originalJson,						
										};
										
										reciepts.Reciepts.Add(trans);
									}
									else
									{
											//non-consumble  item alredy there in to  recipt... so update state accordingly...		
										trans.Message = string.Empty;
										trans.Reciept=purchase.originalJson;
										trans.Status =0;
									}
								}
							
						}
						else{
						
							// Car purchases: the purchase is matched against each car's
							// lowercased, prefixed carID, and must be in the Purchased state.
							for(int j = 0; j < arrayItems.Length; j++) {					

								String tmp = arrayItems[j].carID;
								
								if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
									tmp = "DWS_" + tmp;
								}
								
								if(tmp.ToLower().Equals(purchase.productId) && purchase.purchaseState==GooglePurchase.GooglePurchaseState.Purchased) {						
									string lstatus = arrayItems[j].carName + "_locked_status";
									
									if(InAppRecieptManager.IsInAppVerificationEnabled)
									{
										 
										 //lets check if this is in our reciept list..						
											InAppRecieptV1 trans =reciepts.Reciepts.Find(x=>x.ProductID.Equals(purchase.productId));
											
												//yes if not so set a new one;
											if(trans==null)
											{
												trans = new InAppRecieptV1 {							
													ProductID=purchase.productId,
													Message=string.Empty,
													Reciept=purchase.originalJson,
												};
												
												reciepts.Reciepts.Add(trans);
										  }
											else
											{
													//already there -- update it...
												trans.Message=string.Empty;
												//if recipt is to be update.. update it :)
												//if not update it becasue it might reverifry again later ;)
												if(trans.Reciept!=purchase.originalJson)
												{
													trans.Reciept= purchase.originalJson ;								
													trans.Status=0; //setting transaction to be verified again from server...
												}
											}
											


										//for gift checking....
											if(productId.ToLower().Equals(purchase.productId) && trans.Status==3)
											{
												int isClaimed=PlayerPrefsWrapper.GetInt(infoCurrentSelectedCar.carID+"_Claim", 0);

												if(isClaimed==0)
												{
													GiftButton.SetActive(true);
												}
												
											}

									}
									// Prefs are saved after each matched car purchase, whether or
									// not verification is enabled.
									PlayerPrefsWrapper.Save();
									//when restore app still restore the car for user
									if(productId.ToLower().Equals(purchase.productId)) {			
										String carName = arrayItems[j].GetCarName();
										
										PlayerPrefsWrapper.SetString("car_body_model", carName);
									}	
										
									infoCurrentSelectedCar.doUnlocking();
									break;
								}
								else if ((purchase.purchaseState==GooglePurchase.GooglePurchaseState.Refunded || purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Canceled))
								{
									if(InAppRecieptManager.IsInAppVerificationEnabled)
									{
										InAppRecieptV1 trans =reciepts.Reciepts.Find(x=>x.ProductID.Equals(purchase.productId));
										if(trans!=null) {
											
											trans.Message="Canceled Or Refunded";
											trans.Reciept=purchase.originalJson;
											trans.Status=0;
										}
										
									}
								}
								
							}
						}
						
					}

					
					
					// The receipts are saved once, after every purchase has been processed.
					if(InAppRecieptManager.IsInAppVerificationEnabled)
					{
						//setting receipts....
						InAppRecieptManager.Instance.SavePurchasedReciepts(reciepts);
					}
				}
			}

			// Runs even when the connection check above failed. The product-list chain then calls
			// OnListOfProductsComepleted and goes on to server verification.
			if(InAppRecieptManager.IsInAppVerificationEnabled)
			{
				InAppRecieptManager.setListOfProductsCompletedDelegate(OnListOfProductsComepleted);
				InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetListOfCars());
			}
		
			
            restored = true;
			
		}

        /// <summary>
        /// Rebuilds lock flags from verified receipts. Calls less than a second apart are dropped:
        /// after a call at 10.0 s, one at 10.6 s returns, and one at 11.0 s runs.
        /// </summary>
        private void UnlockCarsAndroid()
        {
            if (Time.time - lastUnlockCarsTime < 1)
                return;

            lastUnlockCarsTime = Time.time;

			// Only garage scenes are handled, because this method reads the car grid and the
			// CarInformations objects there.
			if(!NetworkChecker.IsGarage(Application.loadedLevelName)) {
				Debug.Log("UnlockCarsAndroid returning... bcz scene is : "+Application.loadedLevelName);
				return;
			}


			InAppReciepts recipts=InAppRecieptManager.Instance.GetVerifiedReciepts();

            CarInformations[] arrayItems = (CarInformations[])FindObjectsOfType(typeof(CarInformations));
            for (int i = 0; i < arrayItems.Length; i++)
            {
                if (InAppProducts.isInApp(arrayItems[i].carID.ToLower()))
                {
                    // Every in-app car is locked first, so a car with no verified receipt stays
                    // locked after this pass.
                    string lstatus = arrayItems[i].carName + "_locked_status";
                    PlayerPrefsWrapper.SetString(lstatus, "true");
                }
            }

            GameObject currentSelectedCar = scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected;
            CarInformations infoCurrentSelectedCar = (CarInformations)currentSelectedCar.GetComponent(typeof(CarInformations));
            infoCurrentSelectedCar.doUnlocking();
	            
			
			String productId = infoCurrentSelectedCar.carID;
			
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {							
					productId = "dws_" + productId;
			}
			
			// All three garage flags are reset to 0 and set back to 1 only by a matching verified
			// receipt below.
			PlayerPrefsWrapper.SetInt("BurjAlArab_Garage_Unlocked", 0);
			Debug.Log("Resetting burjalarab to 0");
			
			PlayerPrefsWrapper.SetInt("MainmenuAirplane_Unlocked", 0);
			Debug.Log("Resetting MainmenuAirplane_Unlocked to 0");
		
			PlayerPrefsWrapper.SetInt("MainmenuSoccer_Unlocked", 0);
			Debug.Log("Resetting MainmenuSoccer_Unlocked to 0");
            // With no verified receipts, everything stays in the locked or reset state set above.
            if (recipts != null)
            {
				string productIdBurjAlArab = InAppProducts.burjAlArabGarageCarInApp;
				
				if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {				
					productIdBurjAlArab = "dws_" + productIdBurjAlArab;
				}
				
                for (int j = 0; j < recipts.Reciepts.Count; j++)
                {

                    InAppRecieptV1 reciept = recipts.Reciepts[j];

					// Compared ignoring case, so "DWS_x" and "dws_x" count as the same product.
					if(string.Equals(productIdBurjAlArab, reciept.ProductID, StringComparison.OrdinalIgnoreCase))
					{
						Debug.Log("Resetting burjalarab to 1");
						PlayerPrefsWrapper.SetInt("BurjAlArab_Garage_Unlocked", 1);
					}
					
					checkUnlockAirportGarage(reciept.ProductID);
					
					checkUnlockSoccerGarage(reciept.ProductID);
					
                    // Only the first car whose prefixed carID matches the receipt is unlocked, and
                    // then the loop breaks.
                    for (int i = 0; i < arrayItems.Length; i++)
                    {
						string carProductId = arrayItems[i].carID;
						if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {							
							carProductId = "dws_" + carProductId;
						}

                        if (string.Equals(carProductId, reciept.ProductID, StringComparison.OrdinalIgnoreCase) )
                        {
                            string lstatus = arrayItems[i].carName + "_locked_status";
                            PlayerPrefsWrapper.SetString(lstatus, "false");

							// car_body_model and the gift check are updated only for the receipt
							// of the car selected in the grid.
							if(string.Equals(productId, reciept.ProductID, StringComparison.OrdinalIgnoreCase)) {			
								string carName = arrayItems[i].GetCarName();
								
								PlayerPrefsWrapper.SetString("car_body_model", carName);
								
								if(reciept.Status==3)
								{
									
									int isClaimed=PlayerPrefsWrapper.GetInt(infoCurrentSelectedCar.carID+"_Claim", 0);
									
									
									if(isClaimed==0)
									{
										GiftButton.SetActive(true);
									}

										
								}
								
							}	
							
							infoCurrentSelectedCar.doUnlocking();
							updateButton(reciept.ProductID);

							break;
                        }
						

                    }
				
                }

				// A single Save after all receipts have been applied.
				PlayerPrefsWrapper.Save();
            }
        }

    #endregion


    #region GoogleIABManager events

    /// <summary>
    /// Sorts the purchase into one of four kinds. A consumable gets a new receipt and is consumed.
    /// A bundle, club or arena purchase, or a helmet, goes through PurchaseProduct. Anything else
    /// is matched to a car. productsToUnlock is cleared at the end in every case.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
		GuiManager.DestroyLastProgress();
		
		
		Debug.Log("purchaseSucceededEvent: " + purchase);
		
		string productIdBurjAlArab = InAppProducts.burjAlArabGarageCarInApp;
		
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {				
			productIdBurjAlArab = "dws_" + productIdBurjAlArab;
		}		
		
		bool isConsumableItemPurchased=false;
		
		for(int j=0;j<InAppProducts._consumablesIdentifiers.Count;j++){
			string cons_item=InAppProducts._consumablesIdentifiers[j];
			
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {							
					cons_item = "dws_" + cons_item;
			}
			
			// Same exact-case substring test as in the restore pass.
			if(cons_item.Contains(purchase.productId))
			{
				isConsumableItemPurchased=true;
				break;
			}
		}
		
		
		if(isConsumableItemPurchased){
				isRestoring = false;
				
				
					if(InAppRecieptManager.IsInAppVerificationEnabled)
					{
							//append new consumable to recipets and save it...
						InAppReciepts reciepts=InAppRecieptManager.Instance.GetPurchasedReciepts();	
						InAppRecieptV1 trans = new InAppRecieptV1 {
							ProductID=purchase.productId,
							Message= string.Empty,
							Reciept=purchase.originalJson,
							products = new List<string>(productsToUnlock),					
						};							
						
						reciepts.Reciepts.Add(trans);

						InAppRecieptManager.Instance.SavePurchasedReciepts(reciepts);
						
						
						InAppRecieptManager.setVerficationCompletedDelegate(OnVerficationComepleted);
						InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.VerifyRecieptsToServer());
					}	
						
					
					//Consume consumables items first time...
					GoogleIAB.consumeProduct(purchase.productId);
		}
		else if(
			(InAppProducts._nonConsumablesBundleIdentifiers.Contains(purchase.productId.ToLower().Replace("dws_","")))
			|| (purchase.productId.ToLower().Contains(InAppProducts.ClubInApp) ) || (purchase.productId.ToLower().Contains(InAppProducts.SoccerArenaInApp)))
		{
			PurchaseProduct(purchase.productId, purchase.originalJson);
		}
		else if(purchase.productId.ToLower().Contains("helmet")) {
						// Builds the helmet's pref key. "DWS_Helmet3" is lowercased to
						// "dws_helmet3_locked_status", and removing "dws_" leaves
						// "helmet3_locked_status".
						string lstatus = purchase.productId.ToLower() + "_locked_status";
						
						lstatus = lstatus.Replace("dws_","");
						
						// The helmet is unlocked locally only when online and
						// NetworkChecker.EnableOfflineHack is true. Otherwise the flag waits for
						// the verified-receipt pass.
						if(CheckInternetConnection() && NetworkChecker.EnableOfflineHack)
						{
							PlayerPrefsWrapper.SetString(lstatus, "false");	
							if(AvatarMarket.instance !=null){
								AvatarMarket.instance.UpdateMarket();
							}	
						}						
						PurchaseProduct(purchase.productId, purchase.originalJson);
					}
		else
			{
				CarInformations[] arrayItems = (CarInformations[])FindObjectsOfType(typeof(CarInformations));		
				GameObject currentSelectedCar = scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected;
                CarInformations infoCurrentSelectedCar = (CarInformations)currentSelectedCar.GetComponent(typeof(CarInformations));
				
				for(int i = 0; i < arrayItems.Length; i++) {
											
							String productId = arrayItems[i].carID.ToLower();
							
							if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {							
									productId = "dws_" + productId;
							}
							
					// The car id has been lowercased and prefixed, but purchase.productId is
					// compared as-is, so the case must match exactly.
					if(productId.Equals(purchase.productId)) {
						
						// Same gate as for helmets. Only when it passes are the car flag, the
						// garage flags and the selected car's model set right away.
						if(CheckInternetConnection() && NetworkChecker.EnableOfflineHack)
						{
							string lstatus = arrayItems[i].carName + "_locked_status";
							PlayerPrefsWrapper.SetString(lstatus, "false");	
							
							if(string.Equals(productIdBurjAlArab, purchase.productId, StringComparison.OrdinalIgnoreCase))
							{
								PlayerPrefsWrapper.SetInt("BurjAlArab_Garage_Unlocked",1);
								
							}
							
							checkUnlockAirportGarage(purchase.productId);

							checkUnlockSoccerGarage(purchase.productId);
							
							
							// The model is changed and the button refreshed only when the
							// purchased car is also the one selected in the grid.
							if(infoCurrentSelectedCar.carID.ToLower().Equals(arrayItems[i].carID.ToLower())) {			
									String carName = arrayItems[i].GetCarName();
									
									PlayerPrefsWrapper.SetString("car_body_model", carName);
									infoCurrentSelectedCar.doUnlocking();
									
									updateButton(purchase.productId);
							}
						}

						// Recorded even when the gate failed. OnPurchaseSuccessOk moves to a
						// garage only if that garage's flag is already 1.
						lastCarKey = purchase.productId;

						PurchaseProduct(purchase.productId, purchase.originalJson);
						// Only the first matching car is handled. When no car matches,
						// PurchaseProduct is never called for this purchase.
						break;
						
					}
				
				}
			}
		
		
			productsToUnlock.Clear();
    }
	
	/// <summary>
	/// Adds a receipt or refreshes the existing one, saves the list and starts verification, then
	/// shows the purchase popup. Only with EnableOfflineHack does the popup call back
	/// OnPurchaseSuccessOk.
	/// </summary>
	private void PurchaseProduct(string productId, string purchaseReciept)
	{
						InAppReciepts reciepts=InAppRecieptManager.Instance.GetPurchasedReciepts();

						if(InAppRecieptManager.IsInAppVerificationEnabled)
						{
                            // Matched by exact, case-sensitive ProductID. A refreshed receipt gets
                            // Status 0, like a new one.
                            InAppRecieptV1 trans = reciepts.Reciepts.Find(x => x.ProductID.Equals(productId));
	
							if(trans == null) {
										
										trans = new InAppRecieptV1 {
											ProductID = productId,
											Message = string.Empty,
											Reciept = purchaseReciept,											
										};
										
										reciepts.Reciepts.Add(trans);
							}
							else 
							{
								trans.Message = string.Empty;
								trans.Reciept = purchaseReciept;
								trans.Status = 0;
							}
							
							
							InAppRecieptManager.Instance.SavePurchasedReciepts(reciepts);
							
							
							InAppRecieptManager.setVerficationCompletedDelegate(OnVerficationComepleted);
							InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.VerifyRecieptsToServer());
						}
						
						
						if(NetworkChecker.EnableOfflineHack)
						{				
							GuiManager.ShowPurchaseSuccessful(gameObject, "OnPurchaseSuccessOk");
						}
						else
						{
							GuiManager.ShowAntiOfflineHackPurchaseMsg(gameObject);	
						}
						PlayerPrefsWrapper.Save();
	}
    #endregion

    #region GUI button OnClick
    /// <summary>
    /// Called by name from the purchase-success popup. It checks lastCarKey against the BurjAlArab,
    /// airplane and soccer garage products in that order. The first match empties lastCarKey, so no
    /// later check can also match.
    /// </summary>
    private void OnPurchaseSuccessOk()
	{
		
		String burjAlArabGarage = InAppProducts.burjAlArabGarageCarInApp;
		
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
			
			
			burjAlArabGarage = "DWS_" + burjAlArabGarage;
		}
		
		if(!string.IsNullOrEmpty(lastCarKey) && lastCarKey.ToLower().Equals(burjAlArabGarage.ToLower()) && PlayerPrefsWrapper.GetInt("BurjAlArab_Garage_Unlocked",0)==1)
		{
			lastCarKey = string.Empty;
			// Last_Garage is stored first. The level is loaded only when the player isn't already
			// in that scene.
			PlayerPrefsWrapper.SetString("Last_Garage", "MainMenuBurjAlArab");
			if(Application.loadedLevelName != "MainMenuBurjAlArab") {
				ProgressLoadingLevel.loadLevel("MainMenuBurjAlArab",false);
			}
		}

        for (int i = 0; i < InAppProducts.airplaneGarageCarInApp.Length; ++i)
        {
            string temp = InAppProducts.airplaneGarageCarInApp[i];

            if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
            {
                temp = "DWS_" + temp;
            }

            if (!string.IsNullOrEmpty(lastCarKey) && lastCarKey.ToLower().Equals(temp.ToLower()) && PlayerPrefsWrapper.GetInt("MainmenuAirplane_Unlocked", 0) == 1)
            {
                lastCarKey = string.Empty;
                PlayerPrefsWrapper.SetString("Last_Garage", "MainmenuAirplane");
                if (Application.loadedLevelName != "MainmenuAirplane")
                {
                    ProgressLoadingLevel.loadLevel("MainmenuAirplane", false);
                }

                break;
            }
        }
		
		String soccerGarage = InAppProducts.soccerGarageCarInApp;
		
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars") {
			
			soccerGarage = "DWS_" + soccerGarage;
		}
		
		if(!string.IsNullOrEmpty(lastCarKey) && lastCarKey.ToLower().Equals(soccerGarage.ToLower()) && PlayerPrefsWrapper.GetInt("MainmenuSoccer_Unlocked",0)==1)
		{
			lastCarKey = string.Empty;
			PlayerPrefsWrapper.SetString("Last_Garage", "MainmenuSoccer");
			if(Application.loadedLevelName != "MainmenuSoccer") {
				ProgressLoadingLevel.loadLevel("MainmenuSoccer",false);
			}
		}
	}

    /// <summary>
    /// Unlocks the car selected in the grid without a purchase. It then uploads game data, and on
    /// success GetCarsFromServer re-runs the whole unlock and verification chain.
    /// </summary>
    public void UnlockCar()
    {
        GameObject currentSelectedCar = scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected;
        CarInformations info = (CarInformations)currentSelectedCar.GetComponent(typeof(CarInformations));

        string lstatus = info.carName + "_locked_status";
        PlayerPrefsWrapper.SetString(lstatus, "false");

        String carName = info.GetCarName();

        PlayerPrefsWrapper.SetString("car_body_model", carName);
        info.doUnlocking();
        updateButton(info.carID.ToLower());

        GameObject message =
        GuiManager.ShowCongratulationsYouUnlocked(info.carName);
        GuiManager.SetGui(message, string.Empty);
		
		GameData.Upload(OnUploadSuccess, null);
		
		VideoCarsButton.UnlockCar(info.carID);
    }
	
	private void OnUploadSuccess()
	{
		//Update the scene with new data
		GetCarsFromServer();
	}

    /// <summary>
    /// Adds nosValue to the stored count: 3 stored plus 5 gives 8. The BuyNos label is refreshed if
    /// one is in the scene.
    /// </summary>
    private void AddNos(int nosValue)
    {
        int nos = PlayerPrefsWrapper.GetInt("NOS", 0);
        nos += nosValue;
        PlayerPrefsWrapper.SetInt("NOS", nos);

        BuyNos buynosInstance = (BuyNos)FindObjectOfType(typeof(BuyNos));
        if (buynosInstance != null)
            buynosInstance.UpdateLabel();
    }

		/// <summary>
		/// Saves right away so the helmet stays unlocked even if the app stops before the next
		/// save.
		/// </summary>
		private void AddHelmet(string helmetId)
		{
			string lstatus = helmetId + "_locked_status";
			PlayerPrefsWrapper.SetString(lstatus, "false");
			PlayerPrefsWrapper.Save();
			 
			if(AvatarMarket.instance !=null){
				AvatarMarket.instance.UpdateMarket();
			}

		}
    private void AddSuit(string suitId)
    {
       
    }
    /// <summary>
    /// Works like AddNos, but for the "SMOKE" count and the BuySmoke label.
    /// </summary>
    private void AddSmoke(int smokeValue)
    {
        int smoke = PlayerPrefsWrapper.GetInt("SMOKE", 0);
        smoke += smokeValue;
        PlayerPrefsWrapper.SetInt("SMOKE", smoke);

        BuySmoke buySmokeInstance = (BuySmoke)FindObjectOfType(typeof(BuySmoke));
        if (buySmokeInstance != null)
            buySmokeInstance.UpdateLabel();
    }
    /// <summary>
    /// Works like AddNos, but for the "EFFECT" count and the BuyEffect label.
    /// </summary>
    private void AddEffect(int effectValue)
    {
        int effect = PlayerPrefsWrapper.GetInt("EFFECT");
        effect += effectValue;
        PlayerPrefsWrapper.SetInt("EFFECT", effect);

        BuyEffect buyEffectInstance = (BuyEffect)FindObjectOfType(typeof(BuyEffect));
        if (buyEffectInstance != null)
            buyEffectInstance.UpdateLabel();
    }
    #endregion

    /// <summary>
    /// Only asks GoogleInAppManager for product data. It restores nothing itself.
    /// </summary>
    public void RestoreInApps()
    {
        if (GoogleInAppManager.Instance != null)
            GoogleInAppManager.Instance.IH_requestProductData();
    }

    #region Clicks Disable / Enable for protection
    /// <summary>
    /// Saves each UICamera's enabled state, then disables it. Calls must be paired with
    /// enableClicks: a second call in between would save the already-disabled states in place of
    /// the originals.
    /// </summary>
    public void disableClicks()
    {
		allCamerasStates.Clear();

        UICamera[] uiCamera = (UICamera[])FindObjectsOfType(typeof(UICamera));
        if (uiCamera.Length > 0)
        {			
            foreach (UICamera uc in uiCamera)
            {
				CameraState state = new CameraState();
				state.camera= uc;
				state.state = uc.enabled;
				allCamerasStates.Add(state);
				
				uc.enabled = false;
            }
        }
    }
    /// <summary>
    /// Each camera goes back to its saved state rather than being forced on, so a camera that was
    /// off before disableClicks stays off.
    /// </summary>
    public void enableClicks()
    {		
				foreach(var state in allCamerasStates)
				{
						state.camera.enabled = state.state;
				}			
        allCamerasStates.Clear();
    }

    /// <summary>
    /// One UICamera with the enabled value it had when disableClicks ran.
    /// </summary>
    class CameraState
    {
		public bool state;
		public UICamera camera;
    }
    #endregion


    
    #region GUI SetGui()

    /// <summary>
    /// Shows or hides the overlay, refreshes the bundle and ads buttons, and disables camera focus
    /// while the car is locked. It then forwards currentCar to the grid-selection sender so the
    /// selection is handled again.
    /// </summary>
    public void ShowLock(bool flag)
    {
        unlockBackground.SetActive(flag);
		EnableBundleButton();
		
		WatchCarAds.Instance.OnSelectCarItem(currentCar);
		
		if (flag) {
			cameraRotate.focuserObject.DisableFocus();
		}
		else {
			cameraRotate.focuserObject.EnableFocus();
		}
		
			if(si == null){
					si = FindObjectOfType<UIButtonSendMessageToGridSelected>();
				}
					if(si != null && currentCar != null){
						si.OnSelectItem(currentCar.gameObject);
					}
    }

    private void ShowInfo()
    {
        // The copy is renamed after the prefab so it doesn't carry the "(Clone)" suffix that
        // Instantiate adds. The other Show*Info methods do the same.
        GameObject message = (GameObject)Instantiate(infoPage);
        message.name = infoPage.name;
        GuiManager.SetGui(message, string.Empty);
    }

    private void ShowGarageInfo()
    {
        GameObject message = (GameObject)Instantiate(garageInfoPage);
        message.name = garageInfoPage.name;
        GuiManager.SetGui(message, string.Empty);
    }

    private void ShowAirplaneInfo()
    {
        GameObject message = (GameObject)Instantiate(airplaneInfoPage);
        message.name = airplaneInfoPage.name;
        GuiManager.SetGui(message, string.Empty);
    }

    private void ShowSoccerInfo()
    {
        GameObject message = (GameObject)Instantiate(soccerInfoPage);
        message.name = soccerInfoPage.name;
        GuiManager.SetGui(message, string.Empty);
    }

    private void ShowShareInfo()
    {
        GameObject message = (GameObject)Instantiate(shareInfoPage);
        message.name = shareInfoPage.name;
        GuiManager.SetGui(message, string.Empty);
    }
    #endregion

   

    /// <summary>
    /// True only on WiFi or carrier data. Any other reachability value returns false.
    /// </summary>
    public bool CheckInternetConnection()
    {
        if (iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork
            || iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork)
            return true;

        return false;
    }

    // This event is fired when a purchase is consumed successfully.
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        // During restore the consume is only bookkeeping, so the progress dialog and the success
        // popup are left alone.
        if (isRestoring == true)
        {
            Debug.Log("Consume callback while restoring .... Do nothing");
            return;
        }

		GuiManager.DestroyLastProgress();

        Debug.Log("Consumables purchase consumed success .... ");
        GuiManager.ShowPurchaseSuccessful(gameObject, string.Empty);
        PlayerPrefsWrapper.Save();
    }

    // This event is fired when a consume fails to complete.
    void consumePurchaseFailedEvent(string error)
    {
		// Closes the progress dialog before showing the error, so the two dialogs don't stack.
		GuiManager.DestroyLastProgress();
        Debug.Log("consumePurchaseFailedEvent: " + error);
        GuiManager.ShowConsumedPurchaseFailed(gameObject, error);
    }
	
	/// <summary>
	/// Signature of the static OnInAppVerificationComplete hook, which takes no arguments.
	/// </summary>
	public delegate void _OnInAppVerificationComplete();
		
}

/*
 * Runs every ad network the game uses behind one scene-level singleton, and decides which network
 * plays a rewarded video. On Awake it sets Instance, fetches a server-supplied priority list of
 * network names, initialises each SDK, subscribes its handlers, preloads an AdMob interstitial and
 * hidden top and bottom banners, and schedules RefreshAds. ShowAd walks that list in order and
 * starts the first network that reports a ready ad. SDK callbacks only raise the addwatched or
 * adSkiped flags, and Update acts on them once per frame: it grants the reward or shows a
 * don't-skip dialog, then reloads ads. Static flags and the RemoveAds preference decide whether
 * entry ads and banners appear at all.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Advertisements;
using ChartboostSDK;
using System;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using TapjoyUnity;
using LitJson;

public class AdManager : MonoBehaviour{
		
		public bool showdebuggui = false;
		/// <summary>
		/// Set by VungleAdPlableEvent and cleared when a Vungle ad starts, so it stays false until
		/// the SDK reports a playable ad again.
		/// </summary>
		private bool vungleAdAvailable;
		private bool flurryVideoAd;
		/// <summary>
		/// Mirrors the last Supersonic availability event; read by the availability check and by
		/// ShowAd.
		/// </summary>
		private bool superSonicRewardedVideoAvailability;
		/// <summary>
		/// True only while a video started by ShowNosRewardAd is in progress; Update passes it to
		/// onVideoAdCompleted and then clears it, and a failed Unity ad also clears it.
		/// </summary>
		private bool nosReward;
		private InterstitialAd adMobInterstitial;
		/// <summary>
		/// Stamped when a Chartboost or AdMob interstitial opens; the matching close handler
		/// subtracts it from the current time to tell watched from skipped.
		/// </summary>
		private DateTime adStartTime;

		/// <summary>
		/// Created lazily by PreloadTapJjoyVideo and reused for every later request and show.
		/// </summary>
		public TJPlacement directPlayPlacement;
		/// <summary>
		/// Keyed by banner position and written only by the banner load callbacks; a missing key
		/// means no load for that side has finished yet.
		/// </summary>
		private Dictionary<AdPosition,bool> isBannerAdAvailable= new Dictionary<AdPosition,bool>();

		/// <summary>
		/// Car whose ad playlist is in progress; when it is empty, a finished video counts as a
		/// generic reward.
		/// </summary>
		string carId = string.Empty;

		BannerAdShowSuccess bannerAdShowSuccessCallback;
		BannerAdShowFailed bannerAdShowFailedCallback;

		/// <summary>
		/// Raised by the SDK callbacks and consumed by the next Update, which is the only place
		/// that resets it.
		/// </summary>
		private bool addwatched;
		private bool adSkiped;
		private float elapsed;
		
		/// <summary>
		/// One BannerView per position; each LoadBannerAd call replaces the stored view for its
		/// side.
		/// </summary>
		Dictionary<AdPosition,BannerView> adMobBannerAd   = new Dictionary<AdPosition, BannerView >();

		/// <summary>
		/// Assigned in Awake; every static entry point dereferences it, so they all need an
		/// AdManager to have awakened first.
		/// </summary>
		public static AdManager Instance = null;

		/// <summary>
		/// All category switches start false, so no entry ad, banner or exit ad is allowed until
		/// another part of the game turns them on.
		/// </summary>
		public static bool EntryAdEnabled = false;
		public static bool BannerAdEnabled = false;
		public static bool PMBannerAdEnabled = false;
		public static bool IsAdsEnabled = false;
		public static bool AdAsEntryFee = false;
		public static bool AdsForGameExit = false;

		/// <summary>
		/// UnityAdsEnabled gates isUnityAdsAvailable; AdmobAds, ChartboostAds and TapjoyAds gate
		/// reloading in RefreshAds; the rest only decide which debug buttons are drawn.
		/// </summary>
		public static bool UnityAdsEnabled = false;
		public static bool AdColonyAds = false;
		public static bool FlurryAdsEnabled = false;
		public static bool ChartboostAds = false;
		public static bool TapjoyAds = false;
		public static bool InMobiAds = false;
		public static bool AdmobAds = false;
		public static bool SupersonicAdsEnabled = false;

		/// <summary>
		/// Seconds an interstitial must stay open to count as watched; the check is strict, so a
		/// close at exactly 10 seconds counts as skipped.
		/// </summary>
		public static float MinAdDuration = 10;

		/// <summary>
		/// ShowPlayGameAd only plays while this is 0, so at most one entry ad plays until it is
		/// reset on a scene load.
		/// </summary>
		public static int VideoAdCount = 0;

		/// <summary>
		/// These settings are copied from ConfigFile once, when the class is first initialised.
		/// </summary>
		private static string UnityAdsGameId = ConfigFile.UnityAdsGameId;
	private static string inMobiAppId = ConfigFile.InMobiAppId;
	private static string AdmobUnitId = ConfigFile.AdmobUnitId;
	private static string AdmobBannerId = ConfigFile.AdmobBannerId;
	private static string zoneID =ConfigFile.UnityZoneID;
		

	
	private static string FlurryVideoAdSpace = ConfigFile.FlurryVideoAdSpace;
	private static string FlurryFullScreenAdSpace = ConfigFile.FlurryFullScreenAdSpace;
	private static string FlurryTopBannerAdSpace = ConfigFile.FlurryTopBannerAdSpace;
	
	private static string supersonicAppKey = ConfigFile.SupersonicAppKey;

	private static string vungleAppIdAndroid = ConfigFile.VungleAppIdAndroid;
	private static string vungleAppIdIOS = ConfigFile.VungleAppIdIOS;

	/// <summary>
	/// Instance is assigned before Init so static callers work from here on; a second AdManager
	/// would replace the first.
	/// </summary>
	void Awake() {
		Instance = this;
		Init();
	}

	void OnDisable()
	{
		Debug.Log("OnDisable");
	}
	/// <summary>
	/// Detaches every handler Init attached to the static SDK events, so they stop calling into
	/// this component after it is destroyed.
	/// </summary>
	void OnDestroy() {
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		
		adMobInterstitial.OnAdOpening -= AdmobAdOpened;
		adMobInterstitial.OnAdClosed -= AdmobAdClosed;
		adMobInterstitial.OnAdFailedToLoad -= AdmobAdFailedToLoad;
		adMobInterstitial.Destroy();


		// Banners are only hidden elsewhere; this is where the views are destroyed.
		foreach(AdPosition pos in adMobBannerAd.Keys){
			BannerView bannerAd=adMobBannerAd[pos];
			bannerAd.OnAdLoaded -= BannerAdLoaded;
			bannerAd.OnAdFailedToLoad -= BannerAdFailedToLoad;	
			bannerAd.Destroy();
		}




		SupersonicEvents.onRewardedVideoInitSuccessEvent-=RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent-=RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent-=RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent-=RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent-=RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent-=VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent-=VideoStartEvent;
		SupersonicEvents.onVideoEndEvent-=VideoEndEvent;
		
		
		//Tapjoy
		Tapjoy.OnConnectSuccess 	-= HandleConnectSuccess;
		Tapjoy.OnConnectFailure 	-= HandleConnectFailure;

		TJPlacement.OnRequestSuccess 	-= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure 	-= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady 		-= HandlePlacementContentReady;
		TJPlacement.OnContentShow 		-= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss 	-= HandlePlacementContentDismiss;

		TJPlacement.OnVideoStart 		-= HandleVideoStart;
		TJPlacement.OnVideoError 		-= HandleVideoError;
		TJPlacement.OnVideoComplete 	-= HandleVideoComplete;
		
		Vungle.onAdStartedEvent -=VungleOnAdStartedEvent;
		Vungle.onAdFinishedEvent -=VungleOnAdFinishedEvent;
		Vungle.adPlayableEvent -=VungleAdPlableEvent;
		Vungle.onLogEvent -=VungleLogEvent;
	}
	
	/// <summary>
	/// In entry-fee mode, each new scene allows one more entry ad.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		
		if(AdAsEntryFee)
		{
			VideoAdCount = 0;
		}
	}
	/// <summary>
	/// Supersonic and Vungle are told about pause and resume explicitly; the other SDKs are not
	/// notified here.
	/// </summary>
	void OnApplicationPause(bool paused){
		if (paused) {
			Debug.Log("AdManager app pause");
			Supersonic.Agent.onPause();
			Vungle.onPause();
		} else {
			Debug.Log("AdManager app Resume");
			Supersonic.Agent.onResume();
			Vungle.onResume();
		}

	}
	/// <summary>
	/// Applies reward and skip results in the frame loop instead of inside SDK callbacks. The
	/// watched branch rewards through onVideoAdCompleted and clears both flags; the skipped branch
	/// shows the dialog. Both then reload ads. If both flags are set in the same frame, both
	/// branches run.
	/// </summary>
	void Update(){
		if (addwatched) {
			onVideoAdCompleted(true,nosReward);
	
			addwatched = false;
			nosReward = false;
			RefreshAds();
		}

		if(adSkiped) {
			adSkiped = false;
			nosReward = false;
			GameObject go = GuiManager.ShowDontSkipVideoAd();
			GuiManager.SetGui(go, string.Empty);
			
			RefreshAds();
		}

	}

	public string[] adList;
	/// <summary>
	/// Sends userID and bundle to the priority endpoint and expects a JSON array of network names.
	/// For example, ["AdMob","UnityAds"] makes AdMob the first choice. Until this succeeds, adList
	/// stays null and no video ad is reported as available or shown.
	/// </summary>
	System.Collections.IEnumerator GetServerAdConfig(){

		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.AD_PRIORITY_URL, form);
		yield return www;

		if (www.error == null){

			adList = JsonMapper.ToObject<string[]> (www.text);

		}else{
			Debug.LogError("GetServerAdConfig : "+www.error);
		}
	}
	/// <summary>
	/// Starts the priority fetch first; it runs while the SDKs below initialise. The first AdMob
	/// interstitial and the banners load whatever AdmobAds is set to.
	/// </summary>
	public void Init(){
			StartCoroutine(GetServerAdConfig());
			
			Debug.Log("AdManager Init start");

			if (Advertisement.isSupported) {
				Advertisement.allowPrecache = true;
				Advertisement.Initialize(UnityAdsGameId);
			} else {
				Debug.Log("Platform not supported");
			}
			
			Supersonic.Agent.start ();
			Supersonic.Agent.initRewardedVideo (supersonicAppKey, ConfigFile.UserId);
			
			Tapjoy.SetUserID(ConfigFile.UserId);
			
			Dictionary<string,string> infoList = new Dictionary<string,string>();			

		//chartboost
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		
		
		// Caches one Chartboost interstitial up front so it can be shown without a later load.
		Chartboost.cacheInterstitial(CBLocation.Default);
		
		//admob		
			
			this.adMobInterstitial = new InterstitialAd(AdmobUnitId);
			this.adMobInterstitial.OnAdOpening += AdmobAdOpened;
			this.adMobInterstitial.OnAdClosed += AdmobAdClosed;
			this.adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;
			
			AdRequest request = new AdRequest.Builder().Build();
			this.adMobInterstitial.LoadAd(request);

			// Both banners load hidden at start, so ShowBannerAd can usually show them without
			// waiting.
			LoadBannerAd(AdPosition.Top);
			LoadBannerAd(AdPosition.Bottom);

		// supersonic
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;

		//Tapjoy
		Tapjoy.OnConnectSuccess 	+= HandleConnectSuccess;
		Tapjoy.OnConnectFailure 	+= HandleConnectFailure;

		TJPlacement.OnRequestSuccess 	+= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure 	+= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady 		+= HandlePlacementContentReady;
		TJPlacement.OnContentShow 		+= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss 	+= HandlePlacementContentDismiss;

		TJPlacement.OnVideoStart 		+= HandleVideoStart;
		TJPlacement.OnVideoError 		+= HandleVideoError;
		TJPlacement.OnVideoComplete 	+= HandleVideoComplete;

		// Connects only once; HandleConnectSuccess then preloads the Tapjoy video.
		if (!Tapjoy.IsConnected) 
			Tapjoy.Connect();
		
		//Vungle
		Vungle.init( vungleAppIdAndroid, vungleAppIdIOS ,string.Empty);
		
		Vungle.onAdStartedEvent += VungleOnAdStartedEvent;
		Vungle.onAdFinishedEvent += VungleOnAdFinishedEvent;
		Vungle.adPlayableEvent += VungleAdPlableEvent;
		Vungle.onLogEvent += VungleLogEvent;
		
		Debug.Log("AdManager -> Init finished");
		// Invoke looks the method up by name, so renaming RefreshAds breaks this delayed reload
		// three seconds after Init.
		Invoke("RefreshAds",3);
	}
	/// <summary>
	/// Reloads each enabled network after start-up and after every completed or skipped ad. It
	/// builds and loads a new AdMob InterstitialAd each time, and caches a Chartboost interstitial
	/// only when none is cached.
	/// </summary>
	void RefreshAds(){
		if (AdmobAds) {

			this.adMobInterstitial = new InterstitialAd(AdmobUnitId);
			this.adMobInterstitial.OnAdOpening += AdmobAdOpened;
			this.adMobInterstitial.OnAdClosed += AdmobAdClosed;
			this.adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;
			
			AdRequest request = new AdRequest.Builder().Build();
			this.adMobInterstitial.LoadAd(request);
		}
		if(!Chartboost.hasInterstitial(CBLocation.Default) && ChartboostAds){
			Chartboost.cacheInterstitial(CBLocation.Default);
		}

		if(TapjoyAds){
			PreloadTapJjoyVideo();
		}
	}

	/// <summary>
	/// Clearing carId makes the next finished video count as a generic reward rather than a car
	/// playlist step.
	/// </summary>
	public void Reset(){
		carId = string.Empty;

	}
	public static bool  isVideoAdAvailable(){

		return Instance._IsVideoAdAvailable();
	}
	/// <summary>
	/// Checks networks in the server's order and returns at the first ready one; names it does not
	/// recognise are ignored, and an empty list yields false.
	/// </summary>
	bool _IsVideoAdAvailable(){
		if(adList == null)
			return false;
		for(int i=0; i< adList.Length;i++){
			switch(adList[i]){

				case "UnityAds":
					if(isUnityAdsAvailable())
					return true;
				break;
				
				case "AdColony":
					if(AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId))
					return true;
					break;

				case "TapJoy":
					if(Instance!=null && Instance.isTapjoyVideoReady())
					return true;
				break;

				case "AdMob":
					if(Instance!=null && Instance.adMobInterstitial!=null && Instance.adMobInterstitial.IsLoaded())
					return true;
				break;

				case "SupersonicAds":
					if(Instance!=null && Instance.superSonicRewardedVideoAvailability)
						return true;
				break;
				
				case "Chartboost":
						if(Chartboost.hasInterstitial(CBLocation.Default))
							return true;

				break;

				case "Vungle":
						if(Instance!=null && Instance.vungleAdAvailable)
							return true;
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same order and readiness checks as _IsVideoAdAvailable, so a true from
	/// isVideoAdAvailable means this call starts the same network. Returns false when nothing is
	/// ready or adList is null.
	/// </summary>
	bool ShowAd(){
		if(adList == null)
			return false;
		for(int i=0; i< adList.Length;i++){
			switch(adList[i]){
				case "UnityAds":
					if(isUnityAdsAvailable()){
						LoadUnityAd();
						return true;
					}
				break;
				
				case "AdColony":
					if(AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId)){
						PlayAdColonyAd(InitializeAdColony.ZoneId);
						return true;
					}
					break;

				case "TapJoy":
					if(Instance!=null && Instance.isTapjoyVideoReady()){
						Instance.ShowTapjoyVideo();
						return true;
					}
				break;

				case "AdMob":
					if(Instance!=null && Instance.adMobInterstitial!=null && Instance.adMobInterstitial.IsLoaded()){
						Instance.adMobInterstitial.Show();
						return true;
					}
				break;

				case "SupersonicAds":
					if(Instance.superSonicRewardedVideoAvailability){
						Supersonic.Agent.showRewardedVideo ();
						return true;
					}
				break;

				case "Chartboost":
					if(Chartboost.hasInterstitial(CBLocation.Default)){
						Chartboost.showInterstitial(CBLocation.Default);
						return true;
					}
				break;

				case "Vungle":
					if(Instance!=null && Instance.vungleAdAvailable){
						// Marks the Vungle play as incentivized and tags it with the user ID.
						Dictionary <string,object> dictionary = new Dictionary <string,object>();
						dictionary["incentivized"] = true;
						dictionary["userTag"] = ConfigFile.UserId;
						Vungle.playAdWithOptions(dictionary);
						return true;
					}
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Replays the playlist for the car stored by the previous call.
	/// </summary>
	public static void ShowAdPlaylist(){
		ShowAdPlaylist (Instance.carId);
	}

	/// <summary>
	/// carId is stored before the ad starts so the completion path knows which car earned the view;
	/// when no network can play, a no-ad dialog is shown and carId stays set.
	/// </summary>
	public static void ShowAdPlaylist(string car_id){
		Instance.carId = car_id;
		if (!Instance.ShowAd ()) {
			GameObject go=GuiManager.ShowNoAdAvailable();
			GuiManager.SetGui(go, string.Empty);
		}
		
	}
	/// <summary>
	/// For a car, records the view, then reopens the AdsPlaylist timer while the stored watch count
	/// is below the product's maxAdCount. For example, with maxAdCount 3, a count of 2 reopens the
	/// playlist and a count of 3 clears carId. Without a car, it grants the generic reward with the
	/// nos flag.
	/// </summary>
	public void onVideoAdCompleted(bool watched,bool nos_reward){

		Debug.Log ("onVideoAdCompleted : - " + watched + " - for car : " + carId + " - nosReward : "+nos_reward);

		if (watched) {
			
			if (!string.IsNullOrEmpty (carId)) {

				GameData.VideoAdWatched(carId, false);

				// If no product configuration exists for the car, only the view is recorded and
				// carId is kept.
				ProductConfiguration product_config = NetworkChecker.Instance.GetProductConfigById(carId);

				if(product_config != null){
					int watch_count = 0;
					if(GameData.Current.ad_video_watched_cars.ContainsKey(carId)){
						watch_count = GameData.Current.ad_video_watched_cars[carId];
					}
					
					if(watch_count < product_config.maxAdCount){
						GameObject go=GuiManager.SetGui("AdsPlaylist (UI)",string.Empty);
						CameraRotate.instance.DisableRotating = 1000;
						AdsPlaylist ctrl=go.GetComponent<AdsPlaylist>();
						if(ctrl) {
							ctrl.StartTimer(carId);
						} 
					}
					else{
						carId = string.Empty;
					}
				}

				
				
			} else {
				GameData.VideoAdWatched (string.Empty,nos_reward);
			}
		} else {
			Debug.Log ("Wacthed video acknowledge : " + watched);
		}
	}

	public static void ShowNosRewardAd() {

		if (isUnityAdsAvailable()) {
			Instance.nosReward = true;
			// nosReward is raised before Show so the later Update passes it along; colons in the
			// user ID become underscores in gamerSid.
			Advertisement.Show(zoneID,new ShowOptions {gamerSid=ConfigFile.UserId.Replace(":","_"), resultCallback = Instance.UnityAdCallback});
		}else{
			Debug.LogError(" Advertisement is Not Ready ");
		}
	}

	/// <summary>
	/// Banners need IsAdsEnabled, BannerAdEnabled and a RemoveAds preference that is not the exact
	/// string "true".
	/// </summary>
	public static bool ShouldShowAds() {
		string removeAds=PlayerPrefsWrapper.GetString("RemoveAds","false");

		if (!IsAdsEnabled || removeAds.Equals("true") || !BannerAdEnabled) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Same test as ShouldShowAds, gated by PMBannerAdEnabled instead of BannerAdEnabled.
	/// </summary>
	public static bool ShouldShowPMBannerAds() {
		string removeAds=PlayerPrefsWrapper.GetString("RemoveAds","false");

		if (!IsAdsEnabled || removeAds.Equals("true") || !PMBannerAdEnabled) {
			return false;
		}
		return true;
	}
	
	public static void ShowPlayGameAd() {

		string removeAds=PlayerPrefsWrapper.GetString("RemoveAds","false");

		if (!IsAdsEnabled || removeAds.Equals("true") || !EntryAdEnabled) {
			return;
		}
		
		// The counter rises only when an ad actually started, so a call that finds nothing ready
		// lets the next call try again.
		if (VideoAdCount == 0) {
			bool adAvailable = Instance.ShowAd();
			if (adAvailable) {
				VideoAdCount++;
			}else{
				Debug.LogError("ShowPlayGameAd : No Ad showed");
			}
		}
	}


	public static void ShowGameExitAd() {
		// Banners are hidden before the checks, so they go away even when exit ads are disabled.
		DestroyBannerAd();
		string removeAds=PlayerPrefsWrapper.GetString("RemoveAds","false");
		
		if (!IsAdsEnabled || removeAds.Equals("true") || !AdsForGameExit) {
			return;
		}
	}
	
	//banner ad flag variable

	public static bool IsBannerAdAvailable(AdPosition side){
		// Returns false, with an error log, for a side whose banner has not reported a load result
		// yet.
		bool bannerAvailable;
		if(Instance.isBannerAdAvailable.TryGetValue(side,out bannerAvailable)){
			return bannerAvailable;
		}
		Debug.LogError("IsBannerAdAvailable value not found "+side);
		return false;
	}

	/// <summary>
	/// Requests a SmartBanner, hides it at once and stores it for the side. Its availability entry
	/// changes only when the load callback fires.
	/// </summary>
	void LoadBannerAd(AdPosition side){
		
		BannerView bannerView = new BannerView (AdmobBannerId, AdSize.SmartBanner,side);
		// The static load callbacks read this side from the sender to know which availability
		// entry to set.
		bannerView.side = side;
		AdRequest request = new AdRequest.Builder().Build();

		bannerView.OnAdLoaded += BannerAdLoaded;
		bannerView.OnAdFailedToLoad += BannerAdFailedToLoad;		
		
		bannerView.LoadAd(request);
		bannerView.Hide();
		adMobBannerAd[side] = bannerView;
	}
	/// <summary>
	/// The shared handler runs before the caller's callback, so availability is already updated
	/// when onSuccess or onFail fires.
	/// </summary>
	void LoadBannerAd(AdPosition side,BannerAdShowSuccess onSuccess,BannerAdShowFailed onFail){
		
		BannerView bannerView = new BannerView (AdmobBannerId, AdSize.SmartBanner,side);
		bannerView.side = side;
		AdRequest request = new AdRequest.Builder().Build();
		
		bannerView.OnAdLoaded += (sender, e) => {
			BannerAdLoaded(sender, e);
			if(onSuccess!=null)onSuccess();
		};

		bannerView.OnAdFailedToLoad += (sender, e) => {
			BannerAdFailedToLoad(sender, e);
			if(onFail!=null)onFail();
		};	
		
		bannerView.LoadAd(request);
		bannerView.Hide();
		adMobBannerAd[side] = bannerView;
	}
	
	/// <summary>
	/// When the side is not known to be loaded, it requests a new banner and calls Show on it
	/// straight away, without waiting for the load callback.
	/// </summary>
	public static void ShowBannerAd(AdPosition side){
		
		if(!ShouldShowAds())return;
		
		if(Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side]){
			
			Instance.adMobBannerAd[side].Show ();
			
		}else{
			Instance.LoadBannerAd(side);
			Instance.adMobBannerAd[side].Show ();
		}
		
	}

	/// <summary>
	/// Unlike the plain overload, this one waits for the new banner to load before showing it and
	/// calling onSuccess; ads being disabled fires onFail immediately.
	/// </summary>
	public static void ShowBannerAd(AdPosition side,BannerAdShowSuccess onSuccess,BannerAdShowFailed onFail){
		
		if(!ShouldShowAds()){
			if(onFail!=null)onFail();
			return;
		}
		if(Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side]){
			
			Instance.adMobBannerAd[side].Show ();
			if(onSuccess!=null){
				onSuccess();
			}
			
		}else{
			Instance.LoadBannerAd(side,()=>{
				Instance.adMobBannerAd[side].Show ();
				if(onSuccess!=null){
					onSuccess();
				}
			},onFail);
		}
		
	}

	/// <summary>
	/// Same flow as ShowBannerAd, gated by ShouldShowPMBannerAds.
	/// </summary>
	public static void ShowPMBannerAd(AdPosition side){
		
		if(!ShouldShowPMBannerAds())return;
		
		if(Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side]){
			
			Instance.adMobBannerAd[side].Show ();
			
		}else{
			Instance.LoadBannerAd(side);
			Instance.adMobBannerAd[side].Show ();
		}
		
	}
	
	public delegate void BannerAdShowSuccess();
	public delegate void BannerAdShowFailed();

	/// <summary>
	/// Static handler, so it reaches the availability table through Instance.
	/// </summary>
	static void BannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e){
		
		BannerView banner = (BannerView)sender;
		Instance.isBannerAdAvailable[banner.side]=false;
		Debug.LogError("BannerAdFailedToLoad : "+e.Message);
	}
	
	static void BannerAdLoaded(object sender, EventArgs e){
		BannerView banner = (BannerView)sender;
		
		Instance.isBannerAdAvailable[banner.side]=true;
	}
	
	/// <summary>
	/// Only hides the banners; the views stay in the dictionary and ShowBannerAd can show them
	/// again.
	/// </summary>
	public static void DestroyBannerAd(){
		if (Instance == null)
			return;
		
		foreach(AdPosition pos in Instance.adMobBannerAd.Keys){
			BannerView bannerAd=Instance.adMobBannerAd[pos];
			if(bannerAd!=null){
				bannerAd.Hide ();
			}
		}
	}
	
	
	/// <summary>
	/// When true, only the toggle button of the debug panel is drawn.
	/// </summary>
	private bool hide = false;
	/// <summary>
	/// Debug panel that stacks one button per enabled network. The toggle sits at y 130 (100 + 20 +
	/// 10), and each later button is placed 60 lower, so the first network button is at y 190. Each
	/// button shows the network's current readiness.
	/// </summary>
	void OnGUI_DummyNaming(){
		GUIStyle centeredStyle = new GUIStyle();
		centeredStyle.alignment = TextAnchor.MiddleCenter;
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.wordWrap = true;
		
		float logX = Screen.width/2;
		
		float buttonMargin  =  60;
		float buttonWidth = 300;
		float buttonHeight = 50;
		float buttonDistance = 20; // distance from bottom of Screen
		
		float buttonX = 100;
		buttonX+=buttonDistance+10;
		
		if (GUI.Button(new Rect(10, buttonX, buttonWidth, buttonHeight), hide?"Show logs":"Hide logs")) {
			hide= ! hide;
			
		}
		
		if(hide) return;
		
		buttonX+=(int)buttonMargin;
		if(UnityAdsEnabled){
			if (GUI.Button(new Rect(10, buttonX, buttonWidth, buttonHeight), "Show Unity Ad : "+isUnityAdsAvailable())) {
				if(isUnityAdsAvailable()){
					LoadUnityAd();
				}
				else
					Debug.Log("Unity ads are not ready");
				
			}
			buttonX+=(int)buttonMargin;
		}
		if(AdColonyAds){
			bool status=AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId);
			if (GUI.Button(new Rect(10, buttonX, buttonWidth, buttonHeight), "Show AdColony Ad : "+status)) {
				if(status){
					AdColony.OnVideoStarted = Instance.AdColonyVideoStarted;
					AdColony.OnVideoFinished = Instance.AdColonyVideoFinished;
					AdColony.OnV4VCResult = Instance.AdColonyV4VCResult;
					AdColony.ShowV4VC(false, InitializeAdColony.ZoneId);
				}
				else
					Debug.Log("Adcolony ads are not ready");
				
			}
			buttonX+=(int)buttonMargin;
		}
		if(SupersonicAdsEnabled){
			if (GUI.Button(new Rect(10, buttonX, buttonWidth, buttonHeight), "Show Supersonic Ad : "+superSonicRewardedVideoAvailability)) {
				if(superSonicRewardedVideoAvailability){
					Supersonic.Agent.showRewardedVideo ();
				}
				else
					Debug.Log("Supersonic ads are not ready");
				
			}
			buttonX+=(int)buttonMargin;
		}
		if (ChartboostAds) {
			if (GUI.Button (new Rect (10, buttonX, buttonWidth, buttonHeight), "Show Chartboost Ad : " + Chartboost.hasInterstitial(CBLocation.Default))) {
				if (Chartboost.hasInterstitial(CBLocation.Default)) {
					Chartboost.showInterstitial (CBLocation.Default);
				} else
					Debug.Log ("Chartboost ads are not ready");
				
			}
			buttonX += (int)buttonMargin;
		}

		if (TapjoyAds) {
			if (GUI.Button (new Rect (10, buttonX, buttonWidth, buttonHeight), "Show Tapjoy Ad : " + isTapjoyVideoReady())) {
				if (isTapjoyVideoReady ()) {
					ShowTapjoyVideo ();
				}
			}
			buttonX += (int)buttonMargin;
		}
		
		if (AdmobAds) {
			if (GUI.Button (new Rect (10, buttonX, buttonWidth, buttonHeight), "Show Admob Ad : " + adMobInterstitial.IsLoaded())) {
				if (adMobInterstitial.IsLoaded()) {
					adMobInterstitial.Show();
				} else
					Debug.Log ("admob ads are not ready");
				
			}
			buttonX += (int)buttonMargin;
		}

		// The Vungle button is drawn whenever the panel is visible, whatever the network flags
		// say.
		bool IsVungleAvailable =true;
		if (IsVungleAvailable) {
			if (GUI.Button (new Rect (10, buttonX, buttonWidth, buttonHeight), "Show Vungle Ad : " + vungleAdAvailable)) {
				if (vungleAdAvailable) {
					Vungle.playAdWithOptions (new Dictionary<string, object>());
				} else
					Debug.Log ("Vungle Ad is not ready");
				
			}

			buttonX+=(int)buttonMargin;
		}
		}

	/// <summary>
	/// Ready only when Unity Ads is enabled, the zone is ready and no Unity ad is already showing.
	/// </summary>
	public static bool isUnityAdsAvailable(){
		return UnityAdsEnabled && Advertisement.isReady (zoneID) &&!Advertisement.isShowing;
	}
	/// <summary>
	/// Despite the name, this shows the ad; the result arrives in UnityAdCallback.
	/// </summary>
	public static void LoadUnityAd(){
		if (isUnityAdsAvailable()) {
			Advertisement.Show(zoneID, new ShowOptions {gamerSid=ConfigFile.UserId.Replace(":","_"), resultCallback = Instance.UnityAdCallback});
		}else{
			Debug.LogError(" Advertisement is Not Ready ");
		}
	}
	
	/// <summary>
	/// Failed only clears nosReward, so neither a reward nor the skip dialog follows. Skipped
	/// raises the skip dialog. Finished asks every LoadAd in the scene to recheck ads, then raises
	/// the reward.
	/// </summary>
	private void UnityAdCallback(ShowResult result) {
		
		Debug.Log ("UnityAdCallback : " + result.ToString ());
		
		switch (result) {
		case ShowResult.Failed:
			Instance.nosReward = false;
			break;
		case ShowResult.Skipped:
			Instance.adSkiped = true;
			break;
		case ShowResult.Finished:
			
			LoadAd[] managers=GameObject.FindObjectsOfType<LoadAd>();
			foreach(LoadAd manager in managers){
				manager.CheckForAds();
			}
			
			Instance.addwatched = true;
			break;
		}
	}
	public static void PlayAdColonyAd(string zoneId) {
		Debug.Log ("preparing to play PlayAdColonyAd :" + zoneId);
		if (AdColony.IsV4VCAvailable (zoneId)) {
			Debug.Log ("Play AdColony Video zoneid :" + zoneId);
			// The callbacks are assigned before ShowV4VC so AdColonyVideoFinished can set
			// addwatched.
			AdColony.OnVideoStarted = Instance.AdColonyVideoStarted;
			AdColony.OnVideoFinished = Instance.AdColonyVideoFinished;
			AdColony.OnV4VCResult = Instance.AdColonyV4VCResult;
			AdColony.ShowV4VC (false, InitializeAdColony.ZoneId);
		}else{
			Debug.Log ("AdColony ad is not available zoneid : " + zoneId);
		}
	}
	void AdColonyVideoStarted() {
		Debug.Log ("AdColonyVideoStarted");
		// Game time is frozen while the video plays and restored in AdColonyVideoFinished.
		Time.timeScale = 0;
	}
	
	public void AdColonyVideoFinished(bool ad_was_shown) {
		Time.timeScale = 1;
		Debug.Log ("AdColonyVideoFinished ad_was_shown : " + ad_was_shown.ToString ());
		// An ad that was not shown leaves addwatched false, so no reward follows.
		addwatched = ad_was_shown;
	}
	
	public void AdColonyV4VCResult(bool success, string name, int amount) {
		Debug.Log ("AdColonyV4VCResult with success: " + success);
	}
	
	/// <summary>
	/// Tracks availability only for the configured video space; events for other spaces are
	/// ignored.
	/// </summary>
	private void adAvailableForSpaceEvent(string adSpace){
		if (FlurryVideoAdSpace.Equals(adSpace)) {
			flurryVideoAd=true;
		}
	}
	
	private void adNotAvailableForSpaceEvent(string adSpace){
		if (FlurryVideoAdSpace.Equals (adSpace)) {
			flurryVideoAd=false;
		}
	}
	
	public void FlurryVideoStarted(string adspace) {
		Time.timeScale = 0;
		Debug.Log ("FlurryVideoStarted adspace : " + adspace.ToString ());
	}
	
	public void FlurryVideoFinished(string adspace) {
		Time.timeScale = 1;
		Debug.Log ("FlurryVideoFinished adspace : " + adspace.ToString ());
		addwatched = true;
	}

	void didDisplayInterstitial(CBLocation location) 
	{
		// The close handler measures from this time to decide between reward and skip.
		adStartTime = DateTime.Now;
		Debug.Log(string.Format("Chartboost didDisplayInterstitial {0}", location));
	}
	
	void didCloseInterstitial(CBLocation location) 
	{
		// For example, a close after 12 seconds raises addwatched and a close after 8 seconds
		// raises adSkiped.
		TimeSpan duration =  DateTime.Now.Subtract(adStartTime);
		if(duration.TotalSeconds > MinAdDuration){
			addwatched = true;
		}
		else{
			adSkiped = true;
		}
		Debug.Log(string.Format("Chartboost didCloseInterstitial {0}", location));
	}

	//Tapjoy
	void PreloadTapJjoyVideo()
	{
		// Check to see if Tapjoy SDK is connected yet.
		if (!Tapjoy.IsConnected)
		{
			Debug.LogError("Tapjoy not connected...");
			return;
			
		}
		
		// The placement is created once; content is requested only when it is not already ready,
		// so repeated refreshes do not re-request.
		if(directPlayPlacement==null){
			directPlayPlacement = TJPlacement.CreatePlacement (ConfigFile.TapjoyPlacementName);
		}
		
		// Check to see if the content has already been loaded.
		if (directPlayPlacement!=null && !directPlayPlacement.IsContentReady ()) 
		{
			// Request content.
			directPlayPlacement.RequestContent();
		}
	}
	
	private void ShowTapjoyVideo()
	{
		// Check to see if Tapjoy SDK is connected yet.
		if (!Tapjoy.IsConnected)
		{
			Debug.LogError ("Tapjoy not connected...");
			return;
		}
		
		if(directPlayPlacement!=null && directPlayPlacement.IsContentReady())
		{
			// Show the content.
			directPlayPlacement.ShowContent();
		}else{
			Debug.LogError("ShowTapjoyVideo content status : "+directPlayPlacement.IsContentReady());
		}
	}
	
	/// <summary>
	/// Ready means a placement exists and reports loaded content.
	/// </summary>
	private bool isTapjoyVideoReady() {
		return (directPlayPlacement!=null && directPlayPlacement.IsContentReady());
	}
	
	public void HandleVideoStart(TJPlacement p)
	{
		// Video has started
		Debug.Log("Tapjoy: onTapjoyVideoStarted");
	}
	
	public void HandleVideoError(TJPlacement p, string error)
	{
		Debug.Log ("Tapjoy: HandleVideoError placement : " +p.GetName()+"...error "+error);
	}
	
	public void HandleVideoComplete(TJPlacement p)
	{
		// Video has completed
		addwatched = true;
		Debug.Log("Tapjoy: onTapjoyVideoComplete");
	}
	
	public void HandleConnectSuccess() 
	{
		Debug.Log ("C#: Handle Connect Success");
		
		// Preload content
		PreloadTapJjoyVideo();
	}
	
	public void HandleConnectFailure() 
	{
		Debug.Log ("C#: Handle Connect Failure");
	}
	
	public void HandleViewWillOpen(int viewType) 
	{
		Debug.Log ("C#: HandleViewWillOpen, viewType: " + viewType);
	}
	
	public void HandleViewDidOpen(int viewType) 
	{
		Debug.Log ("C#: HandleViewDidOpen, viewType: " +viewType);
		// Game time stays frozen until HandleViewDidClose restores it.
		Time.timeScale = 0;
	}
	
	public void HandleViewWillClose(int viewType) 
	{
		Debug.Log ("C#: HandleViewWillClose, viewType: " +viewType);
	}
	
	public void HandleViewDidClose(int viewType) 
	{
		Debug.Log ("C#: HandleViewDidClose, viewType: " + viewType);
		// Resume the application
		Time.timeScale = 1;
	}
	
	// Native Plugin - Direct Play Ad Unit
	
	public void HandlePlacementRequestSuccess(TJPlacement placement){}
	/// <summary>
	/// Tapjoy readiness is polled through IsContentReady, so these placement events need no
	/// handling.
	/// </summary>
	public void HandlePlacementRequestFailure(TJPlacement placement, string error) {}
	public void HandlePlacementContentReady(TJPlacement placement){}
	public void HandlePlacementContentShow(TJPlacement placement){}
	public void HandlePlacementContentDismiss(TJPlacement placement){}

	//end Tapjoy

	//InMobi
	private void onIncentCompleted(Dictionary<string,object> dict)
	{
		// Completion is turned into a reward through the shared addwatched flag, like the other
		// networks.
		addwatched=true;
		Debug.Log("InMobi: onIncentCompleted");
	}
	//end InMobi

	//admob
	public void AdmobAdOpened(object sender, System.EventArgs args) {
		// Records the open time and freezes game time until the ad closes.
		adStartTime = DateTime.Now;
		Debug.Log("AdmobAdOpened : ");
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Resumes time, then rewards only if the ad stayed open longer than MinAdDuration; otherwise
	/// the skip dialog follows.
	/// </summary>
	public void AdmobAdClosed(object sender, System.EventArgs args) {
		Time.timeScale = 1;
		TimeSpan duration =  DateTime.Now.Subtract(adStartTime);
		if(duration.TotalSeconds > MinAdDuration){
			addwatched = true;
			Debug.Log("AdmobAdClosed Watched : true");
		}else{
			adSkiped = true;
			Debug.Log("AdmobAdClosed Watched : false");
		}
	}
	
	// Called when an ad request failed to load.
	public void AdmobAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		Debug.Log("AdmobAdFailedToLoad Failed to load: " + args.Message);
	}
	//end admob

	//supersonic
	/**
	 * Invoked when Rewarded Video initialization process has finished successfully.
	 */
	
	private void RewardedVideoInitSuccessEvent() {
		Debug.Log ("Supersonic : RewardedVideoInitSuccessEvent");
	}
	
	/**
	 * Invoked when Rewarded Video initialization process has failed (no Video to display).
	 */
	private void RewardedVideoInitFailEvent(SupersonicError error){
		Debug.Log ("Supersonic : Init rewarded video error " + error);
	}
	
	/**
	 * Invoked when the RewardedVideo ad view is about to be presented to the user.
	 */
	
	private void RewardedVideoAdOpenedEvent() {
		// Game time is frozen here and resumed in RewardedVideoAdClosedEvent.
		Time.timeScale = 0;
		Debug.Log ("Supersonic : RewardedVideoAdOpenedEvent");
	}
	
	/**
	 * Invoked when the user is about to return to the application after closing the RewardedVideo ad.
	 * NOTE - This event also occurs when the RewardedVideo is not available. In this case you don’t have to 
	 * call showRewardedVideo when the event is invoked. You can just load another RewardedVideo ad.
	 */
	private void RewardedVideoAdClosedEvent() {
		Time.timeScale = 1;
		Debug.Log ("Supersonic : RewardedVideoAdClosedEvent");
	}
	
	/** 
	 * Invoked when there is a change in the ad availability status.
	 * 
	 * @param - available value will change to true when rewarded videos are available. 
	 * You can then call showRewardedVideo to present the video.
	 * value will change to false when no videos are available.
	 */
	private void VideoAvailabilityChangedEvent(bool available) {
		// ShowAd and the availability check read this cached value instead of querying the SDK.
		superSonicRewardedVideoAvailability = available;
		Debug.Log ("Supersonic : VideoAvailabilityChangedEvent : "+superSonicRewardedVideoAvailability);
	}
	/**
	 * Invoked when the video ad starts playing. 
	 */
	private void VideoStartEvent() {
		Debug.Log ("Supersonic : VideoStartEvent");
	}
	
	/**
	 * Invoked when the video ad finishes playing.
	 */
	private void VideoEndEvent() {
		Debug.Log ("Supersonic : VideoEndEvent");
	}
	
	/** 
	 * Invoked when the user completed the video and should be rewarded. 
	 * 
	 * @param SupersonicPlacement - the Placement object which contains the reward data
	 * 
	 */
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement p) {
		// Only this event grants the Supersonic reward; closing the video does not.
		addwatched = true;
		Debug.Log ("Supersonic : RewardedVideoAdRewardedEvent : ");
	}

	//end supersonic

	//	vungle Events
	private void VungleOnAdStartedEvent(){
		Time.timeScale = 0;
		// Cleared on start so the same ad is not offered again before the SDK reports a new
		// playable one.
		vungleAdAvailable = false;
		Debug.Log("Vungle: Ad Started Event");
	}
	private void VungleOnAdFinishedEvent( AdFinishedEventArgs args ){
		Time.timeScale = 1;
		// A partial view leaves addwatched false, giving neither the reward nor the skip dialog.
		addwatched  = args.IsCompletedView;
		Debug.Log ("Vungle : Ad Finished Event");
	}
	
	private void VungleAdPlableEvent(bool adPlayable){
		// Readiness comes only from this event; nothing else sets the flag to true.
		vungleAdAvailable = adPlayable;
		Debug.Log("Vungle: Ad Plable Event: " + adPlayable);
	}
	private void VungleLogEvent( string log ){
		Debug.Log("Vungle: Log Event: " + log);
	}
	// end vungle
	
	}

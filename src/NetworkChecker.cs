/*
 * Drives the game's startup and account flow on Unity and Google Play Games. Start either shows a
 * test update or ad screen, or runs GetConfigVariables when a network is reachable.
 * GetConfigVariables downloads server settings into static flags of other managers, then signs the
 * player in or fetches the splash ad. With no network it loads the garage scene offline. The
 * static StartedOffline flag links these paths to Update, which retries the config download every
 * 15 seconds until one succeeds. SignIn and loginSucceed settle the player id, switch the local
 * profile and report the device, while LoadScene takes its garage scene from sceneToLoad.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using GooglePlayGames;

public class NetworkChecker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every newly awakened NetworkChecker replaces the previous reference.
    /// </summary>
    public static NetworkChecker Instance;

    /// <summary>
    /// Replaced with the server's ProductConfig list on each successful config reply;
    /// GetProductConfigById searches it, and while it is empty every lookup returns null.
    /// </summary>
    public List<ProductConfiguration> productConfigurations = new List<ProductConfiguration>();

    public delegate void _SignInCallBack();

    /// <summary>
    /// Invoked from SignIn's authentication callback after success or failure, and from DoSignOut;
    /// when null, nothing is called.
    /// </summary>
    public static _SignInCallBack SignInCallBack;

    /// <summary>
    /// Seconds of real time between offline retries in Update.
    /// </summary>
    float Interval = 15;

    float totalSeconds;

    /// <summary>
    /// Real time of the last retry check; because it starts at 0, the first check happens once more
    /// than Interval seconds have passed since startup.
    /// </summary>
    float lastCurrentTime;

    /// <summary>
    /// True after a failed config download or a scene load without connection; while true Update
    /// keeps polling, and only a successful config reply sets it back to false.
    /// </summary>
    public static bool StartedOffline = false;

    public static string AndroidServerVersion;

    public static bool EnableOfflineHack = false;

    string HideCarsForNewProfileIOS = string.Empty;

    string HideCarsForOldProfileIOS = string.Empty;

    string ProfileCreationDate = string.Empty;

    /// <summary>
    /// Set once a config reply has been applied, so later runs of GetConfigVariables skip the
    /// download and go straight to the sign-in part.
    /// </summary>
    bool variablesFetched = false;

    /// <summary>
    /// Shape of the verify_id.jsp JSON reply; LitJson fills these fields by matching their names.
    /// </summary>
    public class VerifyIdReply
    {
        public string userID;
        public string error;
    }

    /// <summary>
    /// When set and testUpdate is off, Start shows a built-in splash ad instead of contacting the
    /// config server.
    /// </summary>
    public bool testHybridAd;

    /// <summary>
    /// When set, Start shows the update prompt and skips everything else, including the config
    /// download.
    /// </summary>
    public bool testUpdate;

    /// <summary>
    /// Default used until a ChatMessageInterval value from the server replaces it.
    /// </summary>
    public static int ChatInterval = 5;

    /// <summary>
    /// Seconds left of one timeout budget shared by GetConfigVariables and GetAd: each decrement
    /// costs a one-second wait, so time spent in the first shortens the second, and once it reaches
    /// 0 later requests are awaited with no limit.
    /// </summary>
    float timeLimit = 5;

    public static string sceneToLoad
    {
        // Returns the saved garage only if its unlock flag is 1, otherwise the default garage.
        // Example: Last_Garage "MainmenuSoccer" with MainmenuSoccer_Unlocked 0 gives
        // "MainmenuGarage". An unknown saved name also falls through to the default.
        get
        {
            // Garage Update
            string lastGarage = PlayerPrefsWrapper.GetString("Last_Garage", "MainmenuGarage");
            bool burjAlArabUnlocked = false;
            burjAlArabUnlocked = (PlayerPrefsWrapper.GetInt("BurjAlArab_Garage_Unlocked", 0) == 1);
            if (lastGarage.Equals("MainMenuBurjAlArab") && burjAlArabUnlocked)
                return "MainMenuBurjAlArab";

            bool airPlaneGarageUnlocked = false;
            airPlaneGarageUnlocked = (PlayerPrefsWrapper.GetInt("MainmenuAirplane_Unlocked", 0) == 1);
            if (lastGarage.Equals("MainmenuAirplane") && airPlaneGarageUnlocked)
                return "MainmenuAirplane";

            bool soccerGarageUnlocked = false;
            soccerGarageUnlocked = (PlayerPrefsWrapper.GetInt("MainmenuSoccer_Unlocked", 0) == 1);
            if (lastGarage.Equals("MainmenuSoccer") && soccerGarageUnlocked)
                return "MainmenuSoccer";

            return "MainmenuGarage";
        }
        // Stores the name and saves at once; the getter still checks unlock flags, so storing a
        // locked garage does not change the scene that gets loaded.
        set
        {
            PlayerPrefsWrapper.SetString("Last_Garage", value);
            PlayerPrefsWrapper.Save();
        }
    }

    /// <summary>
    /// Matches case-insensitively anywhere in the name, so "MainMenuBurjAlArab" and
    /// "MainmenuSoccer" both count; a null level throws.
    /// </summary>
    public static bool IsGarage(string level)
    {
        if (level.ToLower().Contains("mainmenu"))
            return true;

        return false;
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("Network Checker start...");
        // Cleared before the config download so that only the server's DebugVersion can switch
        // debugging on.
        ConfigFile.underDebugging = false;
        // Activating the Play Games platform routes Social.localUser, which SignIn uses, through
        // Google Play Games; this happens only when starting from the splash scene.
        if (Application.loadedLevelName.Equals("SplashScene"))
        {
            PlayGamesPlatform.Activate();
        }

        Debug.Log("Network Checker ShowDefaultAchievementCompletionBanner finished...");


        // The two test flags take priority over the normal network path, testUpdate first.
        if (testUpdate)
            AskForUpdate();
        else
        if (testHybridAd)
        {
            Debug.Log("SetupAdGui()");
            SetupAdGui(new AdInfo()
            {
                version = "Splash_001",
                release = true,
                text = "Download Now!",
                url = ConfigFile.GooglePlayUrl,                
                serverImageUrl = ConfigFile.SERVER_URL + "splash.png"
            });
        }
        else
        {
            // Without a network the config step is skipped and LoadScene marks the session
            // offline, which starts Update's polling.
            if (NetworkChecker.CheckInternetConnection())
            {
                Debug.Log("StartCoroutine(GetConfigVariables());");
                StartCoroutine(GetConfigVariables());
            }
            else
            {
                Debug.Log("LoadScene");
                LoadScene();
            }
        }

        Debug.Log("Network Checker start ended...");
        // Keeping this object across scene loads lets its coroutines and the offline polling in
        // Update continue after LoadLevel.
        DontDestroyOnLoad(this.gameObject);

    }

    void OnDestroy()
    {
        Debug.Log("NetworkChecker OnDestroy");
    }



    IEnumerator GetConfigVariables()
    {
        Debug.Log("GetConfigVariables");
        // Once the config has been applied, for example on a retry started by Update, only the
        // sign-in part at the end runs.
        if (!variablesFetched)
        {
            string error = string.Empty;

            WWWForm form = new WWWForm();
            string platform = "pc";

            platform = "android";
            form.AddField("bundle", GameConfig.bundleIdentifier);
            form.AddField("platform", platform);
            form.AddField("bundle_version", GameConfig.bundleVersion);
            form.AddField("version", 5);

            string url = ConfigFile.InformationServer + "get_config.jsp";

            WWW www = RequestManager.Get(url, form);
            // With the shared budget already used up, the request is awaited without any limit.
            if (timeLimit <= 0)
            {
                yield return www;
                error = www.error;
            }   
            else
            {
                // Each pass spends one second of the budget. Example with timeLimit 5: if the
                // request is still running after five one-second waits, timeLimit reaches 0 and
                // the error becomes "time limit", even if the request finished during that last
                // second.
                while (!www.isDone)
                {
                    timeLimit--;
                    yield return new WaitForSeconds(1);

                    if (timeLimit <= 0)
                        break;
                }

                if (timeLimit <= 0)
                {
                    error = "time limit";
                }
                else
                    error = www.error;
            }
            
            if (string.IsNullOrEmpty(error))
            {
                try
                {
                    // GVariable.reply keeps the whole reply; GVariable.Get below reads named
                    // settings from it.
                    GVariable.reply = JsonMapper.ToObject<ConfigVariableReply>(www.text);

                    if (string.IsNullOrEmpty(GVariable.reply.Error))
                    {
                        Debug.Log("Network Checker reply : " + www.text);

                        NetworkLobby.version = GVariable.reply.MultiVersion;

                        // Copied into a new list built from the reply's entries.
                        productConfigurations = new List<ProductConfiguration>(GVariable.reply.ProductConfig);

                        string version = GVariable.Get("AndroidVersion");
                        // Advertisement

                        string EntryAdEnabled = GVariable.Get("EntryAdEnabled");
                        // Each boolean setting below is applied only when present and non-empty;
                        // the comparison ignores case, so "TRUE" gives true and any other text,
                        // such as "yes", gives false. Absent keys leave the current values
                        // untouched.
                        if (!string.IsNullOrEmpty(EntryAdEnabled))
                        {
                            AdManager.EntryAdEnabled = EntryAdEnabled.ToLower().Equals("true");
                        }

                        string BannerAdEnabled = GVariable.Get("BannerAdEnabled");
                        if (!string.IsNullOrEmpty(BannerAdEnabled))
                        {
                            AdManager.BannerAdEnabled = BannerAdEnabled.ToLower().Equals("true");
                        }

                        string PMBannerAdEnabled = GVariable.Get("PMBannerAdEnabled");
                        if (!string.IsNullOrEmpty(PMBannerAdEnabled))
                        {
                            AdManager.PMBannerAdEnabled = PMBannerAdEnabled.ToLower().Equals("true");
                        }

                        string EnableAds = GVariable.Get("EnableAds");
                        if (!string.IsNullOrEmpty(EnableAds))
                        {
                            AdManager.IsAdsEnabled = EnableAds.ToLower().Equals("true");
                        }

                        string UnityAdsForAndroid = GVariable.Get("UnityAdsForAndroid");
                        if (!string.IsNullOrEmpty(UnityAdsForAndroid))
                        {
                            AdManager.UnityAdsEnabled = UnityAdsForAndroid.ToLower().Equals("true");
                        }

                        string AdColonyAds = GVariable.Get("AdColonyForAndroid");
                        if (!string.IsNullOrEmpty(AdColonyAds))
                        {
                            AdManager.AdColonyAds = AdColonyAds.ToLower().Equals("true");
                        }

                        string SupersonicAds = GVariable.Get("SupersonicForAndroid");
                        if (!string.IsNullOrEmpty(SupersonicAds))
                        {
                            AdManager.SupersonicAdsEnabled = SupersonicAds.ToLower().Equals("true");
                        }

                        string FlurryAds = GVariable.Get("FlurryAdsForAndroid");
                        if (!string.IsNullOrEmpty(FlurryAds))
                        {
                            AdManager.FlurryAdsEnabled = FlurryAds.ToLower().Equals("true");
                        }

                        string ChartboostAds = GVariable.Get("ChartboostAdsForAndroid");
                        if (!string.IsNullOrEmpty(ChartboostAds))
                        {
                            AdManager.ChartboostAds = ChartboostAds.ToLower().Equals("true");
                        }

                        string TapjoyAds = GVariable.Get("TapjoyAdForAndroid");
                        if (!string.IsNullOrEmpty(TapjoyAds))
                        {
                            AdManager.TapjoyAds = TapjoyAds.ToLower().Equals("true");
                        }

                        string InMobiAds = GVariable.Get("InMobiAdForAndroid");
                        if (!string.IsNullOrEmpty(InMobiAds))
                        {
                            AdManager.InMobiAds = InMobiAds.ToLower().Equals("true");
                        }

                        string AdmobAds = GVariable.Get("AdmobAdForAndroid");
                        if (!string.IsNullOrEmpty(AdmobAds))
                        {
                            AdManager.AdmobAds = AdmobAds.ToLower().Equals("true");
                        }

                        string MinAdDuration = GVariable.Get("MinAdDuration");
                        if (!string.IsNullOrEmpty(MinAdDuration))
                        {
                            float duration = 10.0f;
                            // If parsing fails, the current AdManager.MinAdDuration is kept.
                            if (float.TryParse(MinAdDuration, out duration))
                            {
                                AdManager.MinAdDuration = duration;
                            }
                        }

                        string AdAsEntryFee = GVariable.Get("AdAsEntryFee");
                        if (!string.IsNullOrEmpty(AdAsEntryFee))
                        {
                            AdManager.AdAsEntryFee = AdAsEntryFee.ToLower() == "true";
                        }

                        string AdsForGameExit = GVariable.Get("AdsForGameExit");
                        if (!string.IsNullOrEmpty(AdsForGameExit))
                        {
                            AdManager.AdsForGameExit = AdsForGameExit.ToLower() == "true";

                        }

                        string EnableInAppVerification = GVariable.Get("EnableAntiHackSystem");
                        if (!string.IsNullOrEmpty(EnableInAppVerification))
                        {
                            InAppRecieptManager.IsInAppVerificationEnabled = EnableInAppVerification.ToLower() == "true" ? true : false;
                        }

                        string EnableEveryplayInSolo = GVariable.Get("EnableEveryplayInSolo");
                        if (!string.IsNullOrEmpty(EnableEveryplayInSolo))
                        {
                            EveryplayManager.EnableInSolo = EnableEveryplayInSolo.ToLower() == "true";
                        }

                        string EnableEveryplayInMultiplayer = GVariable.Get("EveryplayInMultiplayer");
                        if (!string.IsNullOrEmpty(EnableEveryplayInMultiplayer))
                        {
                            EveryplayManager.EnableInMultiplayer = EnableEveryplayInMultiplayer.ToLower() == "true";
                        }

                        string EnableSwitchMasterServer = GVariable.Get("EnableSwitchMasterServer");
                        if (!string.IsNullOrEmpty(EnableSwitchMasterServer))
                        {
                            NetworkLobby.EnableSwitchMasterServer = EnableSwitchMasterServer.ToLower() == "true";
                        }



                        string EnableSaveHistory = GVariable.Get("EnableSaveHistory");
                        if (!string.IsNullOrEmpty(EnableSaveHistory))
                        {
                            GameData.Enable = EnableSaveHistory.ToLower() == "true";
                        }

                        string EOH = GVariable.Get("EnableOfflineHack");
                        if (!string.IsNullOrEmpty(EOH))
                        {
                            EnableOfflineHack = (EOH.ToLower() == "true" ? true : false);
                        }

                        string DebugVerison = GVariable.Get("DebugVersion");
                        if (!string.IsNullOrEmpty(DebugVerison))
                        {
                            // int.Parse throws on non-numeric text; the catch below then logs it,
                            // and every later setting in this block, including the version check,
                            // is not applied.
                            int debugVersion = int.Parse(DebugVerison);
                            // Builds whose code is at or above DebugVersion count as debugging.
                            // Example: DebugVersion 40 with androidBundleVersionCode 42 gives
                            // true; with 38 it gives false. A true result also overrides any
                            // EnableSaveHistory value read above.
                            ConfigFile.underDebugging = debugVersion <= GameConfig.androidBundleVersionCode;
                            if (ConfigFile.underDebugging)
                                GameData.Enable = true;
                        }

                        string HideCars = GVariable.Get("HideCars");

                        // Debugging builds take their hidden-car list from DebugHideCars instead
                        // of HideCars.
                        if (ConfigFile.underDebugging)
                        {
                            HideCars = GVariable.Get("DebugHideCars");
                        }

                        SaveHiddenCars(HideCars);

                        string HideBundles = GVariable.Get("HideBundles");
                        // Unlike the other settings, this one is written without an empty check,
                        // so the stored value is replaced with whatever the reply holds.
                        EncryptedPlayerPrefs.SetString("HideBundles", HideBundles);

                        string showTiger = GVariable.Get("ShowTiger");
                        // Only "true" or "false" in any case is stored; other text is logged and
                        // the stored value is kept.
                        if (!string.IsNullOrEmpty(showTiger))
                        {
                            if(showTiger.ToLower() == "false")
                            {
                                EncryptedPlayerPrefs.SetString("ShowTiger", "false");
                                EncryptedPlayerPrefs.Save();
                            } else if (showTiger.ToLower() == "true") {
                                EncryptedPlayerPrefs.SetString("ShowTiger", "true");
                                EncryptedPlayerPrefs.Save();
                            } else
                            {
                                Debug.LogError("unrecognised value "+showTiger);
                            }
                        }

                        string findmatchRange1 = GVariable.Get("FindMatchRange1");
                        if (!string.IsNullOrEmpty(findmatchRange1))
                        {
                            // The out target is the NetworkLobby field itself, so a failed parse
                            // sets it to 0 rather than keeping its previous value.
                            if (!float.TryParse(findmatchRange1, out NetworkLobby.Range1))
                                Debug.LogError("Can not parse find match range");
                        }

                        string findmatchRange2 = GVariable.Get("FindMatchRange2");
                        if (!string.IsNullOrEmpty(findmatchRange2))
                        {
                            if (!float.TryParse(findmatchRange2, out NetworkLobby.Range2))
                                Debug.LogError("Can not parse find match range");
                        }

                        string findmatchRange3 = GVariable.Get("FindMatchRange3");
                        if (!string.IsNullOrEmpty(findmatchRange3))
                        {
                            if (!float.TryParse(findmatchRange3, out NetworkLobby.Range3))
                                Debug.LogError("Can not parse find match range");
                        }

                        string findMatchRangRetryCount = GVariable.Get("FindMatchRangRetryCount");
                        if (!string.IsNullOrEmpty(findMatchRangRetryCount))
                        {
                            // As with the ranges, a failed parse leaves FindMatchRangRetryCount at
                            // 0.
                            if (!int.TryParse(findMatchRangRetryCount, out NetworkLobby.FindMatchRangRetryCount))
                                Debug.LogError("Can not parse FindMatchRangRetryCount");
                        }

                        string IOSUnderReviewStr = GVariable.Get("IOSUnderReview");
                        if (!string.IsNullOrEmpty(IOSUnderReviewStr))
                        {
                            ConfigFile.IOSUnderReview = IOSUnderReviewStr.ToLower() == "true";
                            Debug.Log("Network Checker : ConfigFile.IOSUnderReview : " + ConfigFile.IOSUnderReview.ToString());
                        }

                        string ChatMessageInterval = GVariable.Get("ChatMessageInterval");

                        if (!string.IsNullOrEmpty(ChatMessageInterval))
                        {

                            int chatInterval = 5;
                            // int.TryParse writes 0 on failure, so text such as "abc" sets
                            // ChatInterval to 0, not 5.
                            int.TryParse(ChatMessageInterval, out chatInterval);

                            ChatInterval = chatInterval;

                            Debug.Log("ChatInterval : " + ChatInterval.ToString());


                        }

                        string crashUpload = GVariable.Get("CrashUpload");
                        if (!string.IsNullOrEmpty(crashUpload))
                        {
                            bool cu = crashUpload.ToLower() == "true";
                            int c = (cu) ? 1 : 0;
                            // Kept in plain PlayerPrefs as 1 or 0, not through PlayerPrefsWrapper.
                            PlayerPrefs.SetInt("CrashUpload", c);
                        }



                        // Set regardless of any reply value.
                        EveryplayManager.EnableEveryplay = true;


                        string excludedString = GVariable.Get("EveryplayExcludedDevices");

                        // Supply Refresh Setting
                        string supplyRefreshStr = GVariable.Get("SupplyRefresh");
                        int supplyRefresh;
                        if (!string.IsNullOrEmpty(supplyRefreshStr))
                        {
                            if (int.TryParse(supplyRefreshStr, out supplyRefresh))
                            {
                                // A non-numeric SupplyRefresh leaves GameSession.supplyRefillTime
                                // unchanged.
                                GameSession.supplyRefillTime = supplyRefresh;
                            }
                        }

                        string useWebRooms = GVariable.Get("UseWebRooms");
                        if (!string.IsNullOrEmpty(useWebRooms))
                        {
                            bool value = useWebRooms.ToLower() == "true";
                            NetworkLobby.UseWebRooms = value;
                        }
                        
                        string enableInternetReachableChecker = GVariable.Get("EnableInternetReachableChecker");
                        if(!string.IsNullOrEmpty(enableInternetReachableChecker))
                        {
                            bool value = enableInternetReachableChecker.ToLower() == "true";
                            // Only a false value has an effect, destroying the existing checker's
                            // GameObject; true does not create one.
                            if (value == false && InternetReachableChecker.instance != null)
                            {
                                Destroy(InternetReachableChecker.instance.gameObject);
                            }
                        }

                        // A successful reply ends offline mode, which stops Update's polling; the
                        // fetched flag is set before the version check, so showing the update
                        // prompt does not cause a refetch.
                        StartedOffline = false;

                        variablesFetched = true;

                        // CompareVersions returns -1 when the installed version is older than the
                        // server's "AndroidVersion". The update prompt then replaces both sign-in
                        // and the splash ad.
                        int res = CompareVersions(GameConfig.bundleVersion, version);

                        if (res == -1)
                        {
                            AskForUpdate();
                            yield break;
                        }

                    }
                    else
                    {
                        // A server-side error leaves the defaults in place and StartedOffline
                        // unchanged; control still goes on to the sign-in section below.
                        Debug.LogError(GVariable.reply.Error);
                    }



                }
                catch (Exception e)
                {
                    // Parse or apply failures are only logged; flags set before the failure stay
                    // set, and the sign-in section still follows.
                    Debug.LogException(e);

                }
            }
            else
            {
                Debug.LogError(ConfigFile.InformationServer + "get_config.jsp :  Network Checker Error " + error);
                // Marks the session offline so Update retries; from the splash scene the profile
                // for ConfigFile.UserId is selected and the garage loads without sign-in.
                StartedOffline = true;

                if (Application.loadedLevelName.Equals("SplashScene"))
                {
                    PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
                    Application.LoadLevel(sceneToLoad);
                }
            }

            // Stops here after a network failure; a later successful retry reaches the sign-in
            // part.
            if (StartedOffline)
                yield break;
        }

        int defaultSignIn = PlayerPrefs.GetInt("defaultSignIn", 0);

        Debug.Log("------------------default signin : " + defaultSignIn);

        int lastTimeLoggedIn = PlayerPrefs.GetInt("lastTimeLoggedIn", 0);
        Debug.Log("------------------lastTimeLoggedIn : " + lastTimeLoggedIn);

        // Signs in automatically on first launch (defaultSignIn 0) or when the previous session
        // ended signed in. Otherwise the ad is fetched, but only in the splash scene; elsewhere
        // nothing more happens.
        if (defaultSignIn == 0 || lastTimeLoggedIn == 1)
        {
            // With ConfigFile.IOSUnderReview set, sign-in is skipped and the scene loads directly.
            if (ConfigFile.IOSUnderReview)
            {
                LoadScene();
                yield break;
            }

            // Recorded before signing in, so after a failed sign-in, which clears
            // lastTimeLoggedIn, later launches do not sign in automatically.
            PlayerPrefs.SetInt("defaultSignIn", 1);

            Debug.Log("------------------Signing in");
            SignIn();
        }
        else if (Application.loadedLevelName.Equals("SplashScene"))
            StartCoroutine(GetAd());
    }

    /// <summary>
    /// Compares dot-separated versions part by part, padding the shorter one with "0". Parts are
    /// compared as numbers when both parse, otherwise as strings, and the result is -1, 0 or 1.
    /// Examples: "1.2" vs "1.10" gives -1 because 2 &lt; 10; "1.2" vs "1.2.0" gives 0. With either
    /// side null, String.Compare decides, and null sorts before any string.
    /// </summary>
    private static int CompareVersions(string a, string b)
    {
        if (a == null || b == null)
            return String.Compare(a, b);

        string[] pa = a.Split('.');
        string[] pb = b.Split('.');
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            string sa = i < pa.Length ? pa[i] : "0";
            string sb = i < pb.Length ? pb[i] : "0";
            int na, nb;
            int c = (int.TryParse(sa, out na) && int.TryParse(sb, out nb)) ? na.CompareTo(nb) : String.Compare(sa, sb);
            if (c != 0)
                return c < 0 ? -1 : 1;
        }
        return 0;
    }

    /// <summary>
    /// Offline, only the connect-then-try-again dialog appears; otherwise the sign-in-required
    /// dialog is shown and passed to GuiManager.SetGui with an empty string.
    /// </summary>
    public void AskSignIn()
    {
        GameObject go = null;

        if (!CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(gameObject);
            return;
        }

        go = GuiManager.ShowYouMustSignIn(gameObject);

        GuiManager.SetGui(go, string.Empty);
    }

    public void SteamOffline()
    {
        GameObject go = null;

        if (!CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(gameObject);
            return;
        }
        GuiManager.SetGui(go, string.Empty);
    }

    public void SignIn()
    {
        // Emptied so that loginSucceed waits for a token from this sign-in, not one left over from
        // an earlier one.
        ConfigFile.UserToken = string.Empty;

        Debug.Log(" SignIn start");
        if (!Social.localUser.authenticated)
        {
            Debug.Log( " sigin try Please wait...");

            // SignInCallBack fires after either outcome. On success it can run before loginSucceed
            // has selected the new profile, because loginSucceed may still be waiting for a token.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    // Started by name so StopCoroutine can end an earlier run first, leaving at
                    // most one name-started loginSucceed running.
                    StopCoroutine("loginSucceed");
                    StartCoroutine("loginSucceed");
                }
                else
                {
                    Debug.Log("failed to Authenticate ");
                    // On failure the profile for the current ConfigFile.UserId is used, and
                    // lastTimeLoggedIn 0 stops automatic sign-in on the next launch.
                    PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);

                    if (Application.loadedLevelName.Equals("SplashScene"))
                    {
                        StartCoroutine(GetAd());
                    }
                    PlayerPrefs.SetInt("lastTimeLoggedIn", 0);
                }

                if (SignInCallBack != null)
                    SignInCallBack();
            });
        }
        else
        {
            StopCoroutine("loginSucceed");
            StartCoroutine("loginSucceed");
        }
    }

    /// <summary>
    /// Runs after authentication: it starts the splash ad if needed, settles the final user id,
    /// switches to that profile and sends the device details.
    /// </summary>
    IEnumerator loginSucceed()
    {       
        if (Application.loadedLevelName.Equals("SplashScene"))
        {
            StartCoroutine(GetAd());
        }

        string CurrentUserId = Social.localUser.id;

        // Ids starting with "g" are checked with verify_id.jsp, whose reply can supply a different
        // userID to use instead.
        if (CurrentUserId.StartsWith("g"))
        {
            // Waits frame by frame until ConfigFile.UserToken is non-empty; since SignIn emptied
            // it, this loop runs until a new token is stored.
            while (string.IsNullOrEmpty(ConfigFile.UserToken))
            {
                yield return null;
            }

            // Transport errors are retried every 2 seconds with no limit; any received reply ends
            // the loop, and on a reply error or a parse failure the Social id is kept.
            while(true)
            {
                Debug.Log("verify_id CurrentUserId ==  " + CurrentUserId + " bundle == " + GameConfig.bundleIdentifier);
                WWWForm form = new WWWForm();
                form.AddField("token", ConfigFile.UserToken);
                form.AddField("userID", CurrentUserId);
                form.AddField("bundle", GameConfig.bundleIdentifier);

                string url = ConfigFile.InAppVerificationServer + "verify_id.jsp";
                WWW www = RequestManager.Get(url, form);

                yield return www;
            
                if(string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        VerifyIdReply reply = JsonMapper.ToObject<VerifyIdReply>(www.text);

                        if(string.IsNullOrEmpty(reply.error))
                        {
                            CurrentUserId = reply.userID;
                            Debug.Log("changing user id to " + CurrentUserId);
                        }
                        else
                        {
                            Debug.LogError("verify_id error " + reply.error);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                    break;
                }
                else
                {
                    Debug.LogError(www.error);
                    yield return new WaitForSeconds(2);
                }
                    
            }
        }

        Debug.Log("success");

        Debug.Log("Authenticated with user " + Social.localUser.userName);

        // Compared before ConfigFile.UserId is overwritten, so idChanged tells whether the
        // signed-in account differs from the one whose profile was in use.
        bool idChanged = ConfigFile.UserId != CurrentUserId;

        ConfigFile.UserId = CurrentUserId;

        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        PlayerPrefsWrapper.SetString("SocialID", ConfigFile.UserId);
        // The social name replaces playerName unless it equals the stored overrideSocialName.
        if (PlayerPrefsWrapper.GetString("overrideSocialName") != Social.localUser.userName)
        {
            PlayerPrefsWrapper.SetString("playerName", Social.localUser.userName);
        }
        WWWForm form2 = new WWWForm();
        form2.AddField("userID", ConfigFile.UserId);
        form2.AddField("bundle", GameConfig.bundleIdentifier);
        form2.AddField("deviceModel", SystemInfo.deviceModel);

        string url2 = ConfigFile.SERVER_URL + "update_info.jsp";

        // The update_info request is sent without waiting for or checking its result.
        WWW www2 = RequestManager.Get(url2, form2);

        if (idChanged)
        {
            // Only outside the splash scene are receipts cleared, the reload dialog shown and the
            // scene's UserDataCallBack and inbox notified.
            if (!Application.loadedLevelName.Equals("SplashScene"))
            {
                if (InAppRecieptManager.Instance != null)
                {
                    InAppRecieptManager.Instance.reciepts = null;
                }
                GuiManager.ShowProfileIsReloaded(gameObject);
                // The scene's objects reload from the new profile (UserDataCallBack tells GarageOnProfileChanged).
                UserDataCallBack callBack = FindObjectOfType(typeof(UserDataCallBack)) as UserDataCallBack;
                if (callBack != null)
                    callBack.UserDataIsChanged();

                if (InboxManager.instance != null)
                {
                    InboxManager.instance.OnLogout();
                }
            }

        }
        else
        {
            Debug.Log("No change in logged in user");
        }

        if (DriftClubManager.instance != null)
        {
            DriftClubManager.instance.ChangeName(PlayerPrefsWrapper.GetString("playerName", ConfigFile.UserId));
        }

        // Marks this session as signed in so the next launch signs in automatically.
        PlayerPrefs.SetInt("lastTimeLoggedIn", 1);

        yield break;
    }

    public void SignOut()
    {
        GameObject go = null;

        go = GuiManager.ShowSignOutConfirmation(gameObject);

        GuiManager.SetGui(go, string.Empty);
    }

    /// <summary>
    /// Signs out of Play Games, resets the avatar to the bundled default image and clears
    /// lastTimeLoggedIn so the next launch does not sign in automatically.
    /// </summary>
    public void DoSignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();

        Debug.Log("Signout status : " + Social.localUser.authenticated.ToString());

        PlayerPrefs.SetInt("lastTimeLoggedIn", 0);
        GoogleAvatar.image = Resources.Load("theme1/HD/Profile") as Texture2D;

        if (SignInCallBack != null)
            SignInCallBack();
    }


    /// <summary>
    /// Stores the new hidden-car list and, as NewCars, the previously hidden entries that the new
    /// list no longer contains. Example: stored "A, B, C" and new "A,C" give NewCars "B". The check
    /// is a substring test on the new string, so old "Car1" with new "Car10" counts as still
    /// hidden. NewCars is replaced on every call and is empty when nothing was stored before.
    /// </summary>
    void SaveHiddenCars(string HideCars)
    {
        // A null list becomes empty, so Contains below does not throw and an empty string is
        // stored.
        if (string.IsNullOrEmpty(HideCars))
            HideCars = string.Empty;

        string NewCars = string.Empty;
        string oldHideCars = EncryptedPlayerPrefs.GetString("HideCars", string.Empty);

        if (!string.IsNullOrEmpty(oldHideCars))
        {
            string[] parts = oldHideCars.Split(',');
            // Trimmed so spaces after commas in the stored list do not affect the comparison.
            parts = parts.Select(x => x.Trim()).ToArray();
            List<string> HideCarsList = new List<string>(parts);

            for (int i = 0; i < HideCarsList.Count; i++)
            {
                if (!HideCars.Contains(HideCarsList[i]))
                {
                    if (string.IsNullOrEmpty(NewCars))
                    {
                        NewCars = HideCarsList[i];
                    }
                    else
                    {
                        NewCars = NewCars + "," + HideCarsList[i];
                    }
                }
            }
        }

        EncryptedPlayerPrefs.SetString("NewCars", NewCars);
        EncryptedPlayerPrefs.SetString("HideCars", HideCars);
        EncryptedPlayerPrefs.Save();
        Debug.Log("Hide cars list from server : " + HideCars);
        Debug.Log("New cars : " + NewCars);

    }

    void Update()
    {

        // Polling runs only in offline mode.
        if (!StartedOffline) return;

        float currentTime = Time.realtimeSinceStartup;

        // Checks at most once per Interval of real time, which keeps advancing while
        // Time.timeScale is 0.
        if (currentTime > lastCurrentTime + Interval)
        {
            lastCurrentTime = currentTime;
            totalSeconds++;

            if (CheckInternetConnection())
            {
                Debug.Log("Internet is on...");

                try
                {
                    // If the download fails again, GetConfigVariables sets StartedOffline once
                    // more and polling continues; a successful reply stops it.
                    StopCoroutine("GetConfigVariables");
                    StartCoroutine("GetConfigVariables");

                    if (AdManager.Instance != null)
                        AdManager.Instance.Init();

                    Everyplay.Initialize();

                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

        }
    }


    /// <summary>
    /// Shows the update part of the UpdateGUI prefab with its sign-in part hidden.
    /// </summary>
    void AskForUpdate()
    {
        CreateGUI(false);
    }

    void DestroyGUI()
    {
        // Finds the object by the name CreateGUI gives it.
        GameObject old = GameObject.Find("UpdateGUI");

        if (old != null)
        {
            Destroy(old);
        }
    }



    /// <summary>
    /// Instantiates the UpdateGUI prefab and shows either its SigninRequired child (sigin true) or
    /// its CheckUpdateGUI child; if the prefab cannot be loaded, nothing appears.
    /// </summary>
    void CreateGUI(bool sigin)
    {
        GameObject prefab = Resources.Load("UpdateGUI") as GameObject;

        if (prefab != null)
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.name = "UpdateGUI";
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);

            utiles.findChildByName(go, "CheckUpdateGUI").SetActive(!sigin);

            utiles.findChildByName(go, "SigninRequired").SetActive(sigin);
        }

    }

    public void LoadScene()
    {
        StartCoroutine(_LoadScene());
    }

    /// <summary>
    /// With no network, marks the session offline, which starts Update's polling, and selects the
    /// profile for ConfigFile.UserId before loading the garage named by sceneToLoad.
    /// </summary>
    IEnumerator _LoadScene()
    {
        if (!CheckInternetConnection())
        {
            StartedOffline = true;

            PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        }

        Application.LoadLevel(sceneToLoad);

        yield break;
    }

    /// <summary>
    /// Fetches the splash ad for the current language. A transport error, timeout, parse failure,
    /// server error or unreleased ad falls back to LoadScene. A released ad goes to SetupAdGui, and
    /// this method then loads no scene.
    /// </summary>
    IEnumerator GetAd()
    {
        if (ConfigFile.IOSUnderReview)
        {
            LoadScene();
            yield break;
        }

        string platform = "pc";
        platform = "android";

        WWWForm form = new WWWForm();

        form.AddField("name", platform);
        form.AddField("version", 3);
        string language = Translations.GetReadableName(Translations.CurrentLanguage);
        Debug.Log("GetSplash for " + language);
        form.AddField("language", language);
        form.AddField("bundle", GameConfig.bundleIdentifier);

        string error = string.Empty;
        WWW www = RequestManager.Get(ConfigFile.Ad_URL, form);
        // Uses the same shared timeout budget as GetConfigVariables.
        if (timeLimit <= 0)
        {
            yield return www;
            error = www.error;
        }
        else
        {
            while (!www.isDone)
            {
                timeLimit--;
                yield return new WaitForSeconds(1);

                if (timeLimit <= 0)
                    break;
            }

            if (timeLimit <= 0)
            {
                error = "time limit";
            }
            else
                error = www.error;
        }

        if (string.IsNullOrEmpty(error))
        {
            try
            {
                AdInfo adInfo = JsonMapper.ToObject<AdInfo>(www.text);

                if (string.IsNullOrEmpty(adInfo.error) && adInfo.release)
                {
                    SetupAdGui(adInfo);
                }
                else
                {
                    LoadScene();
                    Debug.LogError(adInfo.error);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                LoadScene();
            }

        }
        else
        {
            LoadScene();
            Debug.LogError("GetAd error : " + error);
        }


    }

    /// <summary>
    /// Instantiates the Ad prefab and hands adInfo to its AdGui child; if the prefab is missing,
    /// nothing is shown and no scene is loaded from here.
    /// </summary>
    void SetupAdGui(AdInfo adInfo)
    {
        if (adInfo == null)
            throw new ArgumentNullException("adInfo");

        GameObject prefab = Resources.Load("Ad") as GameObject;

        if (prefab != null)
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.name = "Ad";
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);

            var adGui = utiles.findChildByName<AdSplash>(go, "AdGui");
            adGui.Setup(adInfo);
        }

    }

    public ProductConfiguration GetProductConfigById(string id)
    {
        string effectiveId = id;
        // In the "com.norvotor.driftwars" bundle, ids get a "DWS_" prefix unless they already
        // contain it. Example: "Coins" becomes "DWS_Coins".
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars" && !id.Contains("DWS_"))
        {
            effectiveId = "DWS_" + id;
        }

        // List.Find returns null when no entry matches; an empty or null list also gives null,
        // after an error is logged.
        if (productConfigurations != null && productConfigurations.Count > 0)
        {
            return productConfigurations.Find(x => x.id.Equals(effectiveId));
        }

        Debug.LogError("GetProductConfigById + id - " + effectiveId + " is not found bcz productConfiguration value is null");

        return null;
    }

    /// <summary>
    /// Any reachability other than NotReachable counts as connected; this reports whether a network
    /// is available, not whether a server answers.
    /// </summary>
    public static bool CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        else
            return true;
    }




}

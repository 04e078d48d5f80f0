/*
 * Drives the in-race HUD, showing or hiding control groups, chat and the pause menu according to
 * the current GameSession. Awake sets the static instance and Start caches the session, so methods
 * that read session need Start to have run first. Pausing records the active state of each
 * restoreObjects entry in a dictionary and then turns them off. Unpausing replays those saved
 * states, so pause and unpause calls must alternate. Several methods find HUD groups by their
 * exact object names within restoreObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// detects menu interface's state & buttons and acts accordingly.
/// </summary>
public class GUIManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; if several managers wake, the last one wins.
    /// </summary>
    internal static GUIManager instance; // singleton

    /** interface objects **/
    public GameObject settingsPrefab;
    public GameObject pauseMenuObject;
    public GameObject leaderboardButton;
    public GameObject leaderboardMenuObject;
    public GameObject everyplaybutton;
    
    public GameObject[] restoreObjects;
    
    /// <summary>
    /// Maps each restoreObjects entry to its activeSelf at pause time; saveInGameGUI fills it and
    /// restoreInGameGUI replays it.
    /// </summary>
    private Dictionary<GameObject,bool> restoreObjectList;
    
    public bool pauseGame;
    public GameObject xpAnimation;
    public GameObject directorButton;
    public GameObject proModeButton;
    public GameObject raceTimerButton;
    public GameObject likesAnimation;
    public GameObject CameraButton;
    public UILabel likeLabel;

    /// <summary>
    /// OnAdOpen sets each anchor's vertical relative offset to -0.1 and OnAdClose sets it to 0,
    /// overwriting any offset set elsewhere.
    /// </summary>
    public UIAnchor[] widgetsToMoveForAd;

    public GameObject hangoutChat;
    public GameObject spectatorChat;


    public ChangeTarget ChangeTargetButton;
    
    /// accelerateBar_UTK accelerate power bar part
    public UILabel acceleratePowerLabel;

    /// <summary>
    /// Cached from GameSession.instance in Start and null before then.
    /// </summary>
    private GameSession session;

    public void OnAdOpen()
    {
        foreach (UIAnchor item in widgetsToMoveForAd)
        {
            item.relativeOffset.y = -0.1f;
        }
    }

    public void OnAdClose()
    {
        foreach (UIAnchor item in widgetsToMoveForAd)
        {
            item.relativeOffset.y = 0f;
        }
    }

    public void EnableChat()
    {        
    	// Replays show no chat and leave the timer button as it is.
    	if (session.IsReplay)
    	return;
    	
    	// The timer button is hidden first and turned back on only for hangouts, so watchers and
    	// plain races end with it hidden.
    	raceTimerButton.SetActive(false);
        if (session.isHangout)
        {
	    	hangoutChat.SetActive(true);
	    	raceTimerButton.SetActive(true);
        }
        else if (session.isWatcher)
        {
        	spectatorChat.SetActive(true);
        }      
    }

    public void DisableChat()
    {
        hangoutChat.SetActive(false);
        spectatorChat.SetActive(false);
    }

    /* Setup */ 
    void Awake(){
        instance = this;
    }
        
    void Start()
    {
    	session = GameSession.instance;
    	
        restoreObjectList = new Dictionary<GameObject,bool>();
    }
    
    internal void Reset()
    {
    	// Picks the chat label that initChat shows: the game label only when a chat room exists
    	// and its type is Game, otherwise the global label.
    	bool isGame = ChatRoom.Instance != null && ChatRoom.Instance.roomType == ChatRoom.RoomType.Game;
    	
    	StartCoroutine(initChat(isGame));
    }
    
    private IEnumerator initChat(bool isGame)
    {
    	if (session.IsReplay)
    	yield break;
    	
	   	// Polls once a second until the chat view exists, so the labels are still set when the
	   	// chat UI loads after Reset.
	   	while(ChatView.instance == null)
	    { 
	    	yield return new WaitForSeconds(1);	
	    }
	    
    	ChatView.instance.bigChatCollider.enabled = false;
	    ChatView.instance.GlobalChatLabel.gameObject.SetActive(!isGame);
	    ChatView.instance.GameChatLabel.gameObject.SetActive(isGame);
    }
    
    internal void showDirector(bool isVisible)
    {
        // Matched by exact name, so an anchor with a different name is simply not toggled.
        GameObject obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Anchor - Director"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }
    }
    internal void showEverPlay(bool isVisible)
    {
        GameObject obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Anchor - FPS"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Toggles the car control anchors, the speedometer, the FPS and director anchors, then the
    /// session buttons, each under its own mode rule. In a multiplayer race, for example, the
    /// slow-motion button stays hidden even when isVisible is true.
    /// </summary>
    public void showGUI (bool isVisible) {
    	
        GameObject obj = null;
        obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Anchor - Bottom Left - CarControls"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }

        obj =System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Anchor - Bottom Right - CarControls"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }

        obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Speedometer"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }

        showEverPlay (isVisible);
        showDirector(isVisible);

        session.nosButton.gameObject.SetActive(isVisible);
        session.slowmoButton.gameObject.SetActive(isVisible && !session.isMulti);
        session.smokeButton.gameObject.SetActive(isVisible && FootballGameController.Instance == null);
        // Needs all four: visible, no football controller, a logic type other than "free", and not
        // a hangout.
        session.effectsButton.gameObject.SetActive(isVisible && FootballGameController.Instance == null && session.gameLogicType != "free" && !session.isHangout);
       
        // Uses the static instance rather than this; pro mode and watchers keep the director
        // button hidden.
        instance.directorButton.SetActive(isVisible && !session.isProMode && !session.isWatcher);
    }

    public void showWatcherGUI(bool isVisible)
    {
        GameObject obj = null;
        obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Speedometer"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }
        obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Anchor - FPS"; });
        if (obj != null)
        {
            obj.SetActive(isVisible);
        }
        // The camera button is hidden whatever isVisible is.
        obj = System.Array.Find<GameObject>(restoreObjects, delegate(GameObject x) { return x.name == "Camera Button"; });
        if (obj != null)
        {
            obj.SetActive(false);
        }
        
        // The watcher GUI is loaded from Resources and created only while WatcherGui.instance is
        // null, so repeated calls make one copy; hiding does not remove it.
        if (isVisible && WatcherGui.instance == null) {
            GameObject watcherGUIPrefab = Resources.Load<GameObject>("WatcherGui");
            GameObject watcherGUI = (GameObject) Instantiate(watcherGUIPrefab); 
        }
        
    }
    
    
    /// <summary>
    /// Pausing hides the HUD, closes the leaderboard, pauses Everyplay recording, disables its
    /// button's collider and turns chat off. Unpausing reverses each of these steps and also
    /// destroys any open SettingsRoot.
    /// </summary>
    public void ShowHidePauseMenu(bool pauseFlag){
        pauseGame = pauseFlag;
        if (pauseMenuObject)
        {
            pauseMenuObject.SetActive(pauseGame);
        }

        if (pauseGame)
        {
            saveInGameGUI();
            if (leaderboardMenuObject)
            {
                leaderboardMenuObject.SetActive(false);
            }

            if (EveryplayManager.EnableEveryplay && Everyplay.IsRecording())
            {
                Everyplay.PauseRecording();
            }
            if(everyplaybutton != null)
            {
            	everyplaybutton.collider.enabled = false;
            }
            
            DisableChat();
        }
        else
        {
            // Replays the states saved at the last pause; before any pause the dictionary from
            // Start is empty and nothing changes.
            restoreInGameGUI();
            if (leaderboardMenuObject)
            {
                leaderboardMenuObject.SetActive(true);
            }
            
            // Closes the settings UI by name so it does not stay open over the race.
            GameObject setObject = GameObject.Find("SettingsRoot");
            if(setObject != null)
            {
            	Destroy(setObject);
            }
            
            EnableChat();
            
            // Resumes only a recording that is paused, mirroring the pause branch.
            if (EveryplayManager.EnableEveryplay && Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
            
            if(everyplaybutton != null)
            {
            	everyplaybutton.collider.enabled = true;
            }
        }
        
        // Runs on both branches and needs an object named MAIN in the scene, since the Find result
        // is used without a check.
        GameObject.Find("MAIN").SendMessage("UpdateControlSettings", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// "hide" clicks the object named Pause Button, as OnEscape does when not paused; "show" has no
    /// effect.
    /// </summary>
    public void ShowHideSettingMenu(string parameter)
    {
        switch (parameter)
        {
            case "hide":
                GameObject.Find("Pause Button").SendMessage("OnClick");
                break;
            case "show":
                break;
        }
    }
    
    /// <summary>
    /// Records and then deactivates every entry. For example, with A active and B inactive, both
    /// end up off, and the dictionary keeps A true and B false, so restore turns only A back on.
    /// </summary>
    private void saveInGameGUI()
    {
        restoreObjectList.Clear();
        restoreObjectList = new Dictionary<GameObject, bool>();
        foreach (GameObject item in restoreObjects)
        {
            Traverse(item);
        }
        
        
        foreach (var pair in restoreObjectList)
        {
        	pair.Key.SetActive(false);
           
        }
    }

    private void restoreInGameGUI()
    {
        foreach (var pair in restoreObjectList)
        {
        	pair.Key.SetActive(pair.Value);
           
        }
    }

    /// <summary>
    /// Records only the given object, not its children; a null entry logs an error and is skipped,
    /// and a duplicate keeps its first recorded state.
    /// </summary>
    private void Traverse(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogError(" obj is null check GUIManager");
            return;
        }

        if (!restoreObjectList.ContainsKey(obj))
        {
            restoreObjectList.Add(obj, obj.activeSelf);
        }

    }
    
    /// <summary>
    /// Escape opens the pause menu through the Pause Button when the game is not paused; when
    /// paused, it clicks the Main Menu Button instead. Either object is skipped when it is not
    /// found.
    /// </summary>
    private void OnEscape()
    {
        if (!instance.pauseGame)
        {
            GameObject pauseObj = GameObject.Find("Pause Button");
            if (pauseObj)
            {
                pauseObj.SendMessage("OnClick");
            }

        } 
        else 
        {
            GameObject mainMenuButton = GameObject.Find("Main Menu Button");
            if(mainMenuButton)
            {
                mainMenuButton.SendMessage("OnClick");
            }

        }
    }
    
    /// <summary>
    /// Stores 0 for the camera setting, then switches the button off and on, which reruns its
    /// OnDisable and OnEnable if it was active.
    /// </summary>
    private void ProModeClicked()
    {
        EncryptedPlayerPrefs.SetInt("ProModeCamera", 0);
        
        proModeButton.SetActive(false);
        proModeButton.SetActive(true);
    }
}

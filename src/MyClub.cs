/*
 * Drives the club screen: it switches between a club page and an event page, fills two scrolling
 * lists from DriftClubManager data, and marks which members are in rooms that can be joined.
 * OnEnable calls Refresh, which picks ShowEventPage or ShowClubPage from showEventResults. Both
 * paths end in ReloadLeaderboard, whose LoadMembersList coroutine copies the members or results
 * and sizes the list; UpdateItems then maps a scroll index onto the visible rows. The flags
 * showEventResults, showClubSettings and stopRefresh are shared by these paths and decide which
 * list is filled and whether filling happens at all. While the object is enabled, a room poll
 * runs, either as the Photon coroutine or as the web-room callback, and each pass re-links members
 * to rooms.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq; 
using System.Collections.Generic;
using GetScorePlayer3 = CompetitionManager.GetScorePlayer3;

public class MyClub : MonoBehaviour {

	public GameObject infoPage;
	public GameObject clubPage;
	public GameObject normalPage;
	public GameObject settingsPage;

	public UILabel clubName;
	public UILabelDynamic clubPoints;
	public UILabelDynamic clubRank;

	public UILabelDynamic clubPin;
	public UITextureDynamic lockImage;
	public UILabel lockLabel;
	public UILabel unlockLabel;

	public UITexture clubImage;
	public int imgsize = 100;

	public BetterList membersList;
	public UILabelDynamic totalMemberCount;
	public UILabelDynamic onlineMemberCount;

	public UILabelDynamic eventMessage;
	public UITextureDynamic eventTypeImage;

	public GameObject reportButton;
	public GameObject leaveButton;
	public GameObject infoButton;

	public GameObject kickButton;

	//member event
	public GameObject eventPage;

	public GameObject eventImage;
	public UILabelDynamic eventName;
	public UILabelDynamic eventPoints;
  	public UILabelDynamic eventTimeLeft;
	/// <summary>
	/// Stays at DateTime.MinValue until ShowEventPage parses the event end, so Update shows no
	/// countdown before then.
	/// </summary>
	private DateTime eventExpireAt;

	public BetterList resultsList;

	//owner event
	public GameObject upgradeEventButton;
	public GameObject playeventButton;

	public GameObject rewardGUI;

	/// <summary>
	/// Row components under membersList. They are fetched after each member fill, or lazily when
	/// still null, and reused as the list scrolls, with row i offset by the scroll index.
	/// </summary>
	private MemberItem[] phisMembers;

	private List<DriftClubMember> members = new List<DriftClubMember>();
	private List<GetScorePlayer3> results = new List<GetScorePlayer3>();

	/// <summary>
	/// Profile ids of the member rows now on screen, rebuilt on each UpdateMemberItems pass;
	/// resultsName holds result guids in the same way.
	/// </summary>
	private List<string> membersName = new List<string>();
	private List<string> resultsName = new List<string>();

	private List<RoomInfo> rooms = new List<RoomInfo>();
	private List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

	/// <summary>
	/// Static, so once any event image has downloaded, every later LoadEventImage call reuses it
	/// whatever URL is passed.
	/// </summary>
	private static Texture2D eventTexture = null;
	private static List<DriftClubMember> cachedMembers = new List<DriftClubMember>();

	//singleton
	private static MyClub _instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and then cached. It stays null while no MyClub
	/// exists, and the search repeats on each access until one does.
	/// </summary>
	public static MyClub instance {
        get {
            if(_instance == null)
            {
                _instance = (MyClub)FindObjectOfType(typeof(MyClub));
            }
            return _instance;
        }
    }

    /// <summary>
    /// Raised while the settings page is open; LoadMembersList exits at once while it is true.
    /// </summary>
    public bool stopRefresh;
	public bool showClubSettings;
	/// <summary>
	/// Chooses both the page that Refresh shows and the list that LoadMembersList and UpdateItems
	/// work on.
	/// </summary>
	public bool showEventResults = false;	

	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable(){
		// Cleared before Refresh so that, unless the event page is chosen, reopening lands on the
		// home view rather than settings.
		showClubSettings = false;
		Refresh();
		if (NetworkLobby.UseWebRooms) {
			NetworkLobby.DoFetchingWebRooms(UpdatePlayingMembers);
		} else {
			// Started by name so that StopCoroutine with the same string in OnDisable can end it.
			StartCoroutine ("DoFetchingRooms");
		}
	}

	void OnDisable(){
		if (NetworkLobby.UseWebRooms) {
			NetworkLobby.StopFetchingWebRooms(UpdatePlayingMembers);
		} else {
			StopCoroutine ("DoFetchingRooms");
		}
	}

	void OnLevelWasLoaded(){
		// Static fields outlive a scene, so the member cache is replaced by an empty list on every
		// level load.
		cachedMembers = new List<DriftClubMember>();
	}

	private void ShowInfo(){
		GameObject p = (GameObject) Instantiate(infoPage);
		p.name = infoPage.name;
		GuiManager.PushGui(p, "(DriftClub)");
	}

	/// <summary>
	/// Does nothing without a joined club event. Otherwise it stores the ClubEvent pref and clicks
	/// the quick-play button, if the scene has one.
	/// </summary>
	private void PlayEvent(){
		if(DriftClubManager.instance == null || DriftClubManager.instance.joinedClub == null || 
		   DriftClubManager.instance.joinedClub.club_event == null){
			return;
		}

		PlayerPrefsWrapper.SetString("ClubEvent", "true");

		MultiplayerQuickPlay b = FindObjectOfType<MultiplayerQuickPlay>();
        if (b != null)
        {
            b.OnClick();
        }
	}

	void OnReportImage() {
       	GameObject send = GuiManager.ShowReportImageConfirmation(gameObject);
    }

    void OnReportImageOk() {
        
    }

    void OnReportName() {
       	GameObject send = GuiManager.ShowReportNameConfirmation(gameObject);
    }

    void OnReportNameOk() {
        
    }

	void Update () {
  		// Rebuilds the countdown every frame while the event is running, using TimeSpan parts:
  		// hours 0–23, minutes and seconds 0–59. For example, 1 day, 2 h, 0 min and 5 s left gives
  		// " 1d 2h 0m 5s", with a leading space. After expiry the label keeps its last text.
  		if(eventExpireAt > DateTime.Now)
        {
        	TimeSpan timeSpan = eventExpireAt.Subtract(DateTime.Now);
            string disp = string.Empty;

            if(timeSpan.Days >= 1)
            {
                disp += " " + timeSpan.Days.ToString("0") + "d";
            }
            else
            {
                disp += " " + "0d";
            }

            if(timeSpan.Hours >= 1)
            {
                disp += " " + timeSpan.Hours.ToString("0") + "h";
            }
            else
            {
                disp += " " + "0h";
            }

            if(timeSpan.Minutes >= 1)
            {
                disp += " " + timeSpan.Minutes.ToString("0") + "m";
            }
            else
            {
                disp += " " + "0m";
            }

            if(timeSpan.Seconds >= 1)
            {
                disp += " " + timeSpan.Seconds.ToString("0") + "s";
            }
            else
            {
                disp += " " + "0s";
            }

            eventTimeLeft.TextKey = disp;
        }
	}

	public void Refresh(){
		// Skipped while inactive, since the coroutines started below can't run on an inactive
		// GameObject.
		if(!gameObject.activeSelf){
			return;
		}
		if(showEventResults){
			ShowEventPage();
		}else{
			ShowClubPage();
		}
	}

	void ShowReward(){
  		// Marks the reward as seen so the next ShowEventPage goes to the leaderboard. It also
  		// hides the results list behind the reward panel.
  		PlayerPrefsWrapper.SetString("EventRewardShown", "true");
		resultsList.gameObject.SetActive(false);
		rewardGUI.SetActive(true);
	}

	void ShowLeaderboard(){
		ShowEventLeaderboard();
	}

	/// <summary>
	/// Assumes joinedClub and its club_event are set. The end field must be a whole-number Unix
	/// timestamp, or long.Parse throws and leaves the page half-built.
	/// </summary>
	void ShowEventPage(){
		clubPage.SetActive(false);
		eventPage.SetActive(true);

  		if(!string.IsNullOrEmpty(DriftClubManager.instance.joinedClub.club_event.imageUrl)) {
            StartCoroutine(LoadEventImage(DriftClubManager.instance.joinedClub.club_event.imageUrl));
        } else {
        	loadDefaultEventImage();
        }

		eventName.TextKey = DriftClubManager.instance.joinedClub.club_event.title;
		eventPoints.TextKey = "Points : " + DriftClubManager.instance.joinedClub.club_info.point.ToString();

		long unixTimeStamp = long.Parse(DriftClubManager.instance.joinedClub.club_event.end);
		eventExpireAt = utiles.UnixTimeStampToDateTime(unixTimeStamp);
        // Shows the raw expiry date only until the next Update replaces it with the countdown.
        eventTimeLeft.TextKey = eventExpireAt.ToString();
  		// The seen flag sits under one fixed pref key, not per event; once it is true this page
  		// opens on the leaderboard.
  		bool rewardShown = bool.Parse(PlayerPrefsWrapper.GetString("EventRewardShown", "false"));
		if(rewardShown){
			ShowLeaderboard();
		}else{
			ShowReward();
		}
	}

	/// <summary>
	/// Maps the event type to a sprite name: Gold gives event_gold, Platinum gives event_plat,
	/// Premium gives event_silver, and any other type gives event.
	/// </summary>
	private string getEventImageName(DriftClubEventType eType){
		if (eType == DriftClubEventType.Gold) {
			return "event_gold";
		} else if (eType == DriftClubEventType.Platinum) {
			return "event_plat";
		} else if (eType == DriftClubEventType.Premium) {
			return "event_silver";
		} else {
  			return "event";
		}
	}

	private void loadDefaultEventImage(){
  		// Puts the type sprite back on eventImage, adding a UITextureDynamic if SetEventImage
  		// removed it; uses "event" when no club event is known.
  		UITextureDynamic img_dyn = eventImage.GetComponent<UITextureDynamic>();
		if(img_dyn == null){
   			img_dyn = eventImage.AddComponent<UITextureDynamic>();
		}
		if(DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null && 
           DriftClubManager.instance.joinedClub.club_event != null){
			img_dyn.File = getEventImageName(DriftClubManager.instance.joinedClub.club_event.type);
		}else{
			img_dyn.File = "event";
		}
		img_dyn.enabled = true;
	}

	/// <summary>
	/// Runs the settings or home step first, then reloads the member leaderboard again at the end.
	/// The page stays hidden while no club is joined, so a club left is no longer shown.
	/// </summary>
	void ShowClubPage(){
		eventPage.SetActive(false);
    	clubPage.SetActive(DriftClubManager.instance.joinedClub != null);

		if(showClubSettings){
			ShowClubSettings();
		}else{
    		ShowClubHome();
		}
    	if(DriftClubManager.instance.joinedClub != null){
    		// The owner's avatar arrives later through OnDownloadDone, which swaps clubImage's
    		// material only on success.
    		AvatarManager.GetAvatar(DriftClubManager.instance.joinedClub.club_info.ownerId, OnDownloadDone);
	    	clubName.text = DriftClubManager.instance.joinedClub.club_info.name;
	    	clubRank.TextKey = DriftClubManager.instance.joinedClub.rank.ToString();
	    	clubPoints.TextKey = DriftClubManager.instance.joinedClub.club_info.point.ToString();

	    	if(DriftClubManager.instance.joinedClub.club_event != null){
		    	eventTypeImage.File = getEventImageName(DriftClubManager.instance.joinedClub.club_event.type);
	    	}else{
		    	eventTypeImage.File = "event";
	    	}

	    	// Ownership is decided by comparing the first part of ownerId with the local user id,
	    	// and it sets which buttons the page shows.
	    	if(utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId)){
	    		SetupAsCreator();
	    	}else{
	    		SetupAsJoiner();
	    	}
    	}

    	// Runs after the settings or home branch has already reloaded and resets showEventResults.
    	// With settings open, stopRefresh is already true, so this reload exits without filling.
    	ShowClubLeaderboard();
	}

	/// <summary>
	/// Owner view: the lock control is shown. A private club shows its password with the red lock,
	/// and a public club hides it with the green lock. Upgrade is hidden when there is no event or
	/// the event is already Platinum. Report is hidden, and info and kick are shown.
	/// </summary>
	void SetupAsCreator(){
		if (DriftClubManager.instance.joinedClub.club_event != null)
			eventMessage.TextKey = "Play Event";
		else
			eventMessage.TextKey = "Create Event";
		lockImage.transform.parent.gameObject.SetActive(true);
		if(!DriftClubManager.instance.joinedClub.club_info.isPublic){
			clubPin.gameObject.SetActive(true);
			clubPin.TextKey = "Password: " + DriftClubManager.instance.joinedClub.club_info.password;
			lockImage.File = "btn_red";
			unlockLabel.gameObject.SetActive(false);
			lockLabel.gameObject.SetActive(true);
		}else{
			clubPin.gameObject.SetActive(false);
			lockImage.File = "btn_green";
			lockLabel.gameObject.SetActive(false);
			unlockLabel.gameObject.SetActive(true);
		}

		//owner
		if(DriftClubManager.instance.joinedClub.club_event == null || 
			DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Platinum){
				upgradeEventButton.SetActive(false);
		}else{
			upgradeEventButton.SetActive(true);
		}

		reportButton.SetActive(false);
		infoButton.SetActive(true);
		kickButton.SetActive(true);
	}

	/// <summary>
	/// The non-owner counterpart of SetupAsCreator: password, lock, upgrade, info and kick are
	/// hidden and report is shown.
	/// </summary>
	void SetupAsJoiner(){
		if (DriftClubManager.instance.joinedClub.club_event != null)
			eventMessage.TextKey = "Play Event";
		else 
			eventMessage.TextKey = "No Event";
		clubPin.gameObject.SetActive(false);
		lockImage.transform.parent.gameObject.SetActive(false);

		upgradeEventButton.SetActive(false);
		reportButton.SetActive(true);
		infoButton.SetActive(false);
		kickButton.SetActive(false);
	}

	/// <summary>
	/// stopRefresh is raised only after this reload, so this one pass still fills the members list.
	/// Later reloads then stop at once until ShowClubHome clears the flag.
	/// </summary>
	void ShowClubSettings(){
		normalPage.SetActive(false);
		settingsPage.SetActive(true);

		showClubSettings = true;

		ReloadLeaderboard();
    	stopRefresh = true;
	}

	void ShowClubHome(){
  		settingsPage.SetActive(false);
		normalPage.SetActive(true);

    	showClubSettings = false;
		// Cleared before reloading so the list fills again after leaving settings.
		stopRefresh = false;

		ReloadLeaderboard();
	}

	/// <summary>
	/// With an event running, this opens the event page instead. Without one, only the owner is
	/// sent to the create-event tab and others get nothing.
	/// </summary>
	void CreateEvent(){
		if(DriftClubManager.instance.joinedClub == null)
			return;

		if(DriftClubManager.instance.joinedClub.club_event == null){
    		// Like SetupAsCreator, this compares only the first part of ownerId.
    		if(utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId)){
				DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.createEvent.gameObject);
                DriftClubUIHandler.instance.createEvent.Create();
    		}
		}else{
			ShowEventPage();
		}
	}

	/// <summary>
	/// Opens the create-event tab in upgrade mode without club or owner checks. Its button is
	/// turned on only by SetupAsCreator, for an event that isn't Platinum.
	/// </summary>
	void UpgradeEvent(){
		DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.createEvent.gameObject);
		DriftClubUIHandler.instance.createEvent.Upgrade();
	}

	/// <summary>
	/// The type sprite is shown while the download runs and stays if it fails. On success the
	/// texture goes into the static cache and replaces the sprite.
	/// </summary>
	IEnumerator LoadEventImage(string imageurl) {
        if(eventTexture != null)
        {
            SetEventImage(eventTexture);
            yield break;
        }
        
        loadDefaultEventImage();

        var www = RequestManager.Get(imageurl);

        yield return www;

        // check for errors
        if (!string.IsNullOrEmpty(www.error) || www.texture == null)
        {
            Debug.LogError(www.error);
        }
        else if (www.texture != null)
        {
        	eventTexture = www.texture;
            SetEventImage(www.texture);
        }
	}

	void SetEventImage(Texture2D tex){
        // Swaps the sprite component for a plain UITexture with a new unlit transparent material.
        // loadDefaultEventImage does the reverse, so the two components trade places on
        // eventImage.
        UITextureDynamic img_dyn = eventImage.GetComponent<UITextureDynamic>();
        if(img_dyn != null){
        	DestroyObject(img_dyn);
        }

        UITexture img = eventImage.GetComponent<UITexture>();
        if(img == null){
           	img = eventImage.AddComponent<UITexture>();
        }
        
        Material mt = new Material(Shader.Find("Unlit/Transparent Colored"));
        mt.mainTexture = (Texture)tex;
        img.material = mt;
        img.enabled = true;
	}

	public void ShowClubLeaderboard(){
		showEventResults = false;
		ReloadLeaderboard();
	}

	/// <summary>
	/// Only requests results here. LoadMembersList exits while eventResults is null, so the list
	/// fills on a later ReloadLeaderboard.
	/// </summary>
	public void ShowEventLeaderboard(){
		showEventResults = true;
		if (DriftClubManager.instance != null)
			DriftClubManager.instance.GetEventResult();
	}

	public void ReloadLeaderboard(){
		StopCoroutine("LoadMembersList");
        StopCoroutine("LoadEventImage");
        // LoadMembersList never yields a wait, so StartCoroutine runs it to the end before
        // returning.
        StartCoroutine("LoadMembersList");
	}

	IEnumerator LoadMembersList(){
		// The reward panel and results list are hidden first, so any early exit below leaves both
		// hidden.
		if(DriftClubManager.instance == null || stopRefresh)
			yield break;
		rewardGUI.SetActive(false);
		resultsList.gameObject.SetActive(false);

		if(showEventResults){
			if(DriftClubManager.instance.eventResults == null){
				yield break;
			}
			// Snapshots the manager's results and sorts them by score, highest first, so that row
			// 0 is rank 1; scores 30, 80, 50 become 80, 50, 30.
			results = new List<GetScorePlayer3>(DriftClubManager.instance.eventResults);
			results = results.OrderByDescending(x => x.score).ToList();
			resultsList.gameObject.SetActive(true);
			resultsList.DoFilling(results.Count);
		}else{
			if(DriftClubManager.instance.joinedClub == null || DriftClubManager.instance.joinedClub.members == null)
				yield break;

			// Copies the member list so that scrolling reads a fixed snapshot. Rows are fetched
			// after DoFilling so phisMembers matches what that call set up.
			members = new List<DriftClubMember>(DriftClubManager.instance.joinedClub.members);
			membersList.DoFilling(members.Count);
			phisMembers = membersList.transform.GetComponentsInChildren<MemberItem>();
			totalMemberCount.TextKey = members.Count.ToString();
		}
	}

	/// <summary>
	/// Sends the scroll index to the row filler for the list that showEventResults selects.
	/// </summary>
	void UpdateItems(int index){
		if (showEventResults)
			UpdateResultItems(index);
		else
			UpdateMemberItems(index);
	}

	/// <summary>
	/// The index is 1-based: row i shows members[i + index - 1], and rows past either end get
	/// Setup(null, -1). For example, index 5 with four rows and six members shows members 4 and 5
	/// and blanks rows 2 and 3.
	/// </summary>
	void UpdateMemberItems(int index){

		List<string> idList = new List<string>();
		if(phisMembers == null)
			phisMembers = membersList.transform.GetComponentsInChildren<MemberItem>();
		for(int i=0; i < phisMembers.Length; i++){
			int dataIndex = i + index;
			dataIndex--;
            if(members.Count > dataIndex && dataIndex >= 0){
            	DriftClubMember mem = members[dataIndex];
            	phisMembers[i].Setup(mem, dataIndex);
            	idList.Add(mem.profileID);
            }else{
            	phisMembers[i].Setup(null, -1);
            }

		}
		membersName.Clear();
		membersName.AddRange(idList);

    	int onlineCount = 0;
		// Counts every member, not only the visible rows; status 2 or 6 counts as online, and 6 is
		// the status UpdatePlayingMembers reads a room id from.
		for(int i=0; i < members.Count; i++){
    		int status = ChatManager.Instance.GetUserStatus(members[i].profileID);
    		if(status == 2 || status == 6){
    			onlineCount += 1;
    		}
		}
		onlineMemberCount.TextKey = onlineCount.ToString();
	}

	/// <summary>
	/// Uses the same offset rule as UpdateMemberItems, but looks the rows up afresh on each call
	/// instead of caching them.
	/// </summary>
	void UpdateResultItems(int index){
		List<string> idList = new List<string>();
		ResultItem[] itemsArr = resultsList.transform.GetComponentsInChildren<ResultItem>();
		for(int i=0; i < itemsArr.Length; i++){
			int dataIndex = i + index;
			dataIndex--;
            if(results.Count > dataIndex && dataIndex >= 0){
            	GetScorePlayer3 mem = results[dataIndex];
            	itemsArr[i].Setup(mem, dataIndex);
            	idList.Add(mem.guid);
            }else{
            	itemsArr[i].Setup(null, -1);
            }

		}
		resultsName.Clear();
		resultsName.AddRange(idList);
	}

	/// <summary>
	/// Refreshes the status shown on every member row; it does nothing while the results list is
	/// shown.
	/// </summary>
	public void UpdateMemberStatus(){
		if (showEventResults)
			return;

		if(phisMembers == null)
			phisMembers = membersList.transform.GetComponentsInChildren<MemberItem>();
		foreach(MemberItem item in phisMembers){
			item.UpdateStatus();
		}
	}

	/// <summary>
	/// Only opens the confirmation; the leave request itself is made in _DoLeaveOK.
	/// </summary>
	private void DoLeave(){
        GameObject send = GuiManager.ShowLeaveClubConfirmation(gameObject);
		GuiManager.PushGui(send, "(DriftClub)");
	}

	private void _DoLeaveOK(){
		if(DriftClubManager.instance != null){
			DriftClubManager.instance.LeaveClub();
		}
	}

	private void DoReport(){
		GameObject send = GuiManager.ShowReportClubConfirmation(gameObject);
		GuiManager.PushGui(send, "(DriftClub)");
	}

	/// <summary>
	/// Reports the club owner with the club id and the event id, or an empty string when no event
	/// exists; joinedClub must be set.
	/// </summary>
	private void _DoReportOK(){
		if(DriftClubManager.instance != null){
			string eventId = string.Empty;
  			if(DriftClubManager.instance.joinedClub.club_event != null){
  				eventId = DriftClubManager.instance.joinedClub.club_event.ID.ToString();
  			}
			DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.REPORT_OTHERS,
											 DriftClubManager.instance.joinedClub.club_info.ownerId,
											 DriftClubManager.instance.joinedClub.club_info.ID.ToString(),
											 eventId, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Only the owner, by the same first-part id check, can toggle the lock; calls from anyone else
	/// are ignored.
	/// </summary>
	void ToggleLock(){
		if(DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.club_info != null && 
			utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId)){
			DriftClubManager.instance.ToggleLockClub();
		}
	}

	/// <summary>
	/// Each pass first clears every member's room links, so a member who left a room loses the
	/// link. Only members with status 6 and a room id are matched, by room name against the fetched
	/// list, and the first name match ends the search.
	/// </summary>
	private void UpdatePlayingMembers() {
        if (NetworkLobby.UseWebRooms) {
            NetworkLobby.getSortedRoomsList(ref webRooms, null);
        } else {
            NetworkLobby.getSortedRoomsList(ref rooms, null);
        }
		
		if(members != null){
            for (int i = 0; i < members.Count; i++) {
                members[i].room = null;
                members[i].webRoom = null;

                var mStat = ChatManager.Instance.GetMemberStatus(members[i].profileID);
                if (mStat == null) {
                    continue;
                }

                if (mStat.status == 6) {
                    string roomid = (string) mStat.message;
                    if (utiles.NotNullOrEmpty(roomid)) {
                        // With web rooms, the count, name and player numbers all come from the
                        // local webRooms list.
                        int totalRooms = NetworkLobby.UseWebRooms ? webRooms.Count : rooms.Count;
                        for (int j=0; j<totalRooms; j++) {

                            string rname = NetworkLobby.UseWebRooms ? webRooms[j].GameId : rooms[j].name;
                            if (rname == roomid) {

                                int count = NetworkLobby.UseWebRooms ? webRooms[j].ActorNr : rooms[j].playerCount;
                                int maxPlayers = NetworkLobby.UseWebRooms ? webRooms[j].CreateOptions.MaxPlayers : rooms[j].maxPlayers;
                                // A room is linked only if it has a free seat and its
                                // gameIsPlaying property is true. For example, 3 of 4 players
                                // while playing is linked, and 4 of 4 is not.
                                if (count < maxPlayers) {
                                    if (NetworkLobby.UseWebRooms) {
                                        if ((bool) webRooms[j].CreateOptions.CustomProperties["gameIsPlaying"]) {
                                            members[i].webRoom = webRooms[j];
                                            members[i].room = null;
                                        }
                                    } else if ((bool)rooms[j].customProperties["gameIsPlaying"]) {
                                        members[i].room = rooms[j];
                                        members[i].webRoom = null;
                                    }
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }
	    // Redraws the visible rows at the list's current scroll index so the new links and online
	    // count appear.
	    if (membersList != null) {
            UpdateMemberItems(membersList.index);
        }
	}

	/// <summary>
	/// Connects if needed, then waits in 0.2 s steps for a connection and for the lobby. It then
	/// loops: wait in 1 s steps while the room list is empty, update members, and pause 2 s. It
	/// never ends by itself; OnDisable stops it.
	/// </summary>
	private IEnumerator DoFetchingRooms() {
		//if not connected, try to connect
		if(NetworkLobby.RequireConnection()){
    		PhotonNetwork.ConnectUsingSettings(NetworkLobby.photonVersion);
		}
		// Wait until we're connected
		while (!PhotonNetwork.connected) {
			yield return new WaitForSeconds(0.2f);
		}
  		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby) {
			yield return new WaitForSeconds(0.2f);
		}

		//keep on fetching until player logged off or back to main menu
		while(true){
 			while (PhotonNetwork.GetRoomList().Length == 0) {
				yield return new WaitForSeconds(1.0f);
			}

			UpdatePlayingMembers();

			yield return new WaitForSeconds(2.0f);
		}
	}

	private void OnDownloadDone(DownloadTask d){
        // A failed download is ignored, and the previous club image stays.
        if(string.IsNullOrEmpty(d.error)){
        	SetAvatar(d.texture);
        }
	}

	private void SetAvatar(Texture2D texture){
		if(texture != null){
		    Material mt = new Material(Shader.Find("Unlit/Transparent Colored"));
		    mt.mainTexture = texture;
		    clubImage.material = mt;
		}
	}

	public void OnJoinedRoom() {
        // Acts only while the lobby GUI is in the Club state and this client isn't the room's
        // master.
        if (NetworkLobby.guiState != "Club") {
            return;
        }

		if (PhotonNetwork.isMasterClient) {
			return;
		}
		PhotonNetwork.SetLevelPrefix(0);
		
		//workaround since not all nodes in the cluster share the same cache in reality
		if(!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted")){//utilize unity cache
			// Written only to the local copy of the master's properties, so a missing key reads as
			// not started.
			PhotonNetwork.masterClient.customProperties["gameStarted"] = false;
		}
		// If the master has started, this player marks itself started and loads the room's
		// gameTrack at the current network time. Otherwise it clears the commands queued after the
		// current scene and waits.
		if ((bool)PhotonNetwork.masterClient.customProperties["gameStarted"]) {
			PhotonNetwork.player.customProperties["gameStarted"] = true;
            string gameTrack = (string)PhotonNetwork.room.customProperties["gameTrack"];
            NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(gameTrack, 1, (float)PhotonNetwork.time));
		} else {
			//wait until the master has sent us the start command
			Manager m = FindObjectOfType(typeof(Manager)) as Manager;
			if (m) {m.RemoveAllCommandsAfterScene(Application.loadedLevelName);}
		}
	}

	void OnMembersKick(){
		// Counts the members whose selected flag is set. With none it shows a notice; otherwise it
		// shows a confirmation naming the count, such as "3 members".
		int testingCount = members.FindAll(x=> x.selected).Count;
		if(testingCount == 0){
			GuiManager.ShowNoMemberSelected();
			return;
		}
		Debug.Log("Delete count "+testingCount);
		GameObject send = GuiManager.ShowKickPlayerFromClubConfirmation(gameObject, testingCount+" members");
		GuiManager.PushGui(send, "(DriftClub)");
	}

	void DoKick(){   
		// Sends the selected profile ids with the owner's id, taken from the members snapshot of
		// the last list fill.
		string[] ids = members.FindAll(x=> x.selected).Select(r => r.profileID).ToArray();
		Debug.Log("On Kick : testingCount " + ids.Length);
		DriftClubManager.instance.ClubKick(DriftClubManager.instance.joinedClub.club_info.ownerId, ids);
	}
}

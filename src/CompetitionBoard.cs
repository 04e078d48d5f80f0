/*
 * Shows one competition at a time: its header images, a live countdown, a podium of up to three
 * winners and a list of ranked player rows, with previous/next buttons stepping through
 * AllCompetitionID. Data arrives as a Get_competition_2Reply, either set as Current and Last
 * before Start or fetched by getCompetition. Every successful fetch ends in setInfo, which resets
 * the view and restarts the coroutines that load images and refill rows. While the shown
 * competition has not ended, refreshPlayers refetches every five seconds. CompetitionManager
 * supplies the shared server-time flag and the countdown text copied into infoLabel.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class CompetitionBoard : MonoBehaviour
{
	public UILabel infoLabel;
	public UITexture competetionImage;
	public UITexture competetionBigImage;
	public int imgsize = 100;
	/// <summary>
	/// One podium slot; defaultLabel is captured from the label's text in Start and put back while
	/// the competition is still running.
	/// </summary>
	[System.Serializable]
	public class Winner
	{
		public UITexture image;
		public UITextureDynamic flag;
		public UILabel label;
		public string defaultLabel;
	}
	
	public Winner[] winners;
	
	/// <summary>
	/// Ordered competition IDs: the first one hides the previous button, the last one hides the
	/// next button, and Start fetches the last one when Current is unset, so the list must not be
	/// empty by then.
	/// </summary>
	public List<int> AllCompetitionID = new List<int>();
	public GameObject nextButton;
	public GameObject prevButton;
	public GameObject prizeButton;
	/// <summary>
	/// Reply for the newest competition; getCompetition hands it back without a request when asked
	/// for the last ID in AllCompetitionID.
	/// </summary>
	public CompetitionManager.Get_competition_2Reply Last;
	public CompetitionManager.Get_competition_2Reply Current;
	public GameObject leaderBoardItemIcon;
	public UIGridSelected grid;
	public UIDraggableCamera viewCamera;
	public UILabelDynamic rankLabel;
	public UILabelDynamic xpLabel;
	
	CompetitionManager compManager;
	
	public Vector3 scale = Vector3.one;
	
	
	public Color myColor = Color.green;
	public Color notPlayerItemColor = Color.white;
	
	public int rowsCount = 10;
	
	LeaderBoardView2.LeaderboardType lType = LeaderBoardView2.LeaderboardType.Competition;
	
	/// <summary>
	/// The setter refills the rows only when the value actually changes.
	/// </summary>
	public LeaderBoardView2.LeaderboardType LType
	{
	    get
		{
		    return lType;
		}
		set
		{
			if (lType != value)
			{
				lType = value;
				DoFilling();
			}
		}
	}
	
	/// <summary>
	/// Setting this to true makes DoFilling clear every row instead of building them.
	/// </summary>
	public bool HideRows
	{
	    get
		{
		    return hideRows;
		}
		set
		{
			if (hideRows != value)
			{
				hideRows = value;
				DoFilling();
			}
		}
	}
	
	public Transform rootForBounds;
	
	Material oldWinnerMaterial;
	Material oldCompetetionImageMaterial;
	Material oldCompetetionBigImageMaterial;
	public bool hideRows;
	/// <summary>
	/// True after navigation so setInfo reloads the header images; the five-second refresh sets it
	/// false so polling keeps the images already shown.
	/// </summary>
	bool refreshImages = true;
	bool downloading;
	WWW www;
	void Start()
	{
		if(compManager == null){
			compManager = FindObjectOfType(typeof(CompetitionManager)) as CompetitionManager;
		}
		
		// Each slot gets its own copy of the shared material so a downloaded avatar changes only
		// that slot; the original is kept to restore its placeholder texture. The loop assumes at
		// least three winners.
		oldWinnerMaterial = winners[0].image.material;
		for (int i=0;i<3;i++)
		{
			winners[i].image.material = new Material(oldWinnerMaterial);
			winners[i].defaultLabel = winners[i].label.text;
		}
		oldCompetetionImageMaterial = competetionImage.material;
		// Copied for the same reason as the winner materials, with the originals kept for their
		// placeholder textures.
		competetionImage.material = new Material(competetionImage.material);
		oldCompetetionBigImageMaterial = competetionBigImage.material;
		competetionBigImage.material = new Material(competetionBigImage.material);
		refreshImages = true;
		// A Current handed in before Start is shown at once; otherwise the newest competition is
		// fetched.
		if (Current != null)
		{
			setInfo();
		}
		else
		{
			StartCoroutine("getCompetition", AllCompetitionID[AllCompetitionID.Count - 1]);
		}
	}
	public Vector2 cellSize;
	
	private void clearInfo(){
		utiles.ClearChildren (this.transform);
	}
	
	void setInfo()
	{
		clearInfo();
		
		// Cancels pending fetches, refresh loops and image downloads of the previously shown
		// competition. When setInfo runs inside a fetch that refreshPlayers is waiting on, that
		// loop is stopped too, and the refreshPlayers started next replaces it and refills at
		// once.
		StopAllCoroutines();
		StartCoroutine("refreshPlayers");
		
		if (refreshImages)
		{
			// Puts the placeholder back first so the previous competition's image is not left
			// showing while the new one downloads or when it has no URL.
			competetionImage.material.mainTexture = oldCompetetionImageMaterial.mainTexture;
			if(!string.IsNullOrEmpty(Current.Detail.ImageURL))
			{
				StartCoroutine("loadImage", Current.Detail.ImageURL);
			}
			competetionBigImage.material.mainTexture = oldCompetetionBigImageMaterial.mainTexture;
			if(!string.IsNullOrEmpty(Current.Detail.ImageURL2))
			{
				StartCoroutine("loadBigImage", Current.Detail.ImageURL2);
			}
		}
		// Copies the countdown text into infoLabel once a second, starting one second from now.
		InvokeRepeating("updateCompetitionTime", 1f, 1f);
		if (Current == null)
		{
			throw new System.Exception("Current is null ");
		}
		// Previous and next are hidden at the two ends of AllCompetitionID.
		if (Current.Detail.ID == AllCompetitionID[0])
		{
			prevButton.SetActive(false);
		}
		else
		{
			prevButton.SetActive(true);
		}
		if (Current.Detail.ID == AllCompetitionID[AllCompetitionID.Count - 1])
		{
			nextButton.SetActive(false);
		}
		else
		{
			nextButton.SetActive(true);
		}
		
		// Now and End are compared as text, which matches numeric order when both have the same
		// digit count. For a finished competition, the podium is shown with one slot per winner,
		// e.g. two entries in Top hide the third slot, and the prize button is hidden.
		if (Current.Now.CompareTo(Current.Detail.End) > 0)
		{
			winners[0].image.transform.parent.parent.gameObject.SetActive(true);
			
			if (Current.Top.Count < 3)
			{
				winners[2].image.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				winners[2].image.transform.parent.gameObject.SetActive(true);
			}
			if (Current.Top.Count < 2)
			{
				winners[1].image.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				winners[1].image.transform.parent.gameObject.SetActive(true);
			}
			if (Current.Top.Count < 1)
			{
				winners[0].image.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				winners[0].image.transform.parent.gameObject.SetActive(true);
			}
			
			prizeButton.SetActive(false);
		}
		else
		{
			// While running, the prize button is shown and the whole podium is hidden.
			prizeButton.SetActive(true);
			winners[0].image.transform.parent.parent.gameObject.SetActive(false);
		}
		
		// When a big image exists it covers the list, so the list camera is switched off.
		if(string.IsNullOrEmpty(Current.Detail.ImageURL2))
		{
			competetionBigImage.gameObject.SetActive(false);
			grid.camera.enabled = true;
		}
		else
		{
			competetionBigImage.gameObject.SetActive(true);
			grid.camera.enabled = false;
		}

		// At most three podium entries; with fewer players only those slots are filled.
		int cnt = Mathf.Min(Current.Top.Count, 3);
		for (int i=0;i<cnt;i++)
		{
			winners[i].image.material.mainTexture = oldWinnerMaterial.mainTexture;
			if (Current.Now.CompareTo(Current.Detail.End) > 0)
			{
				// Names and avatars are shown only once the competition has finished; before that
				// the slot keeps its default text.
				StartCoroutine("loadWinnerImage", i);
			}
			else
			{
				winners[i].label.text = winners[i].defaultLabel;
			}
			
			// Falls back to the configured default flag when the player has no country code.
			string flagFile = ConfigFile.defaultFlag;
			if (!string.IsNullOrEmpty(Current.Top[i].country_code))
			{
				flagFile = Current.Top[i].country_code;
			}
			winners[i].flag.File = "flags/flag_" + flagFile;
		}
	}
	
	/// <summary>
	/// Fills rows once, then every five seconds fetches with ID -1, which sends no id field, and
	/// refills, stopping as soon as Now passes End.
	/// </summary>
	private IEnumerator refreshPlayers(){
		DoFilling();
		while(true)
		{
			if (Current.Now.CompareTo(Current.Detail.End) > 0)
			{
				yield break;
			}
			yield return new WaitForSeconds(5);
			StopCoroutine("getCompetition");
			
			refreshImages = false;
			yield return StartCoroutine("getCompetition",-1);
			DoFilling();
		}
	}
	
	private IEnumerator loadWinnerImage(int id)
	{
		CompetitionManager.GetScorePlayer3 info = Current.Top[id];
		string playerName = info.name;
		// The name is set before any download so it shows even when the player has no image or the
		// download fails.
		winners[id].label.text = playerName;
		if (string.IsNullOrEmpty(info.image_url))
		{
			yield break;
		}
		WWW www = RequestManager.Get(info.image_url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			winners[id].image.material.mainTexture = www.texture;
		}
		else
		{
			Debug.LogError(www.error);
		}
	}
	
	/// <summary>
	/// Shows "Finished" after End; otherwise copies the manager's countdown text.
	/// </summary>
	void updateCompetitionTime(){
		if (Current.Now.CompareTo(Current.Detail.End) > 0)
		{
			infoLabel.text = "Finished";
		}
		else
		{
			infoLabel.text = compManager.infoLabel.text;
		}
	}
	
	private IEnumerator loadBigImage(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			yield break;
		}
		WWW www = RequestManager.Get(url);
		yield return www;
		// Only a completed download with no error and a texture replaces the placeholder;
		// otherwise the error is logged.
		if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
		{
			if (www.texture != null)
			{
				competetionBigImage.gameObject.SetActive(true);
				competetionBigImage.material.mainTexture = www.texture;
			}
		}
		else
		{
			Debug.LogError("Error loading competetion image: " + www.error);
		}
	}
	
	private IEnumerator loadImage(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			yield break;
		}
		// Same flow as loadBigImage, applied to the small header image.
		WWW www = RequestManager.Get(url);
		yield return www;
		if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
		{
			if (www.texture != null)
			{
				competetionImage.gameObject.SetActive(true);
				competetionImage.material.mainTexture = www.texture;
			}
		}
		else
		{
			Debug.LogError("Error loading competetion image: " + www.error);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Does nothing until the manager has fetched server time.
		if (compManager == null || !CompetitionManager.serverTimeFetched)
		{
			return;
		}

		for(int i = 0;i < transform.childCount;i ++) 
		{
			GameObject go = transform.GetChild( i ).gameObject;

			Vector3 vec = new Vector3();

			// Row i slides toward (-i*cellSize.x, -i*cellSize.y) at one local unit per second;
			// e.g. with cellSize (0,40), row 2 heads for (0,-80). The drag camera is rebound every
			// frame.
			vec.x = 0 - i * cellSize.x;
			vec.y = 0 - i * cellSize.y;

			go.transform.localPosition   = Vector3.MoveTowards(go.transform.localPosition, vec, Time.deltaTime);

			UIDragCamera dragCamera  = go.GetComponent<UIDragCamera>();

			if(dragCamera)
			{
				dragCamera.draggableCamera = viewCamera;
				dragCamera.draggableCamera.rootForBounds = rootForBounds;
			}
		}
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		// Stops refresh, fetch and image coroutines and the repeating countdown update when the
		// board is hidden.
		StopAllCoroutines();
		CancelInvoke();
	}
	
	/// <summary>
	/// Writes the player's rank and score labels, then builds one row per entry in Current.Top,
	/// reusing existing row children in order, creating new ones from leaderBoardItemIcon when they
	/// run out, and destroying any left over. Any exception, such as a missing field in the reply,
	/// is caught and logged, leaving the rows partly built.
	/// </summary>
	void DoFilling()
	{
		leaderBoardDifficultyButton2.DoSelect();
		try
		{
			int rank = Current.Rank;
			int score = Current.Score;
			string userId = ConfigFile.UserId;
			
			if(rankLabel)
			{	
				rankLabel.TextKey = string.Empty + rank + string.Empty;
				rankLabel.color = myColor;
				compManager.rankLabel.text = "Rank: " + rank;
			}
			
			if(xpLabel)
			{	
				xpLabel.TextKey = string.Empty + score + string.Empty;
				xpLabel.color = myColor;
			}
			
			if (hideRows)
			{
				utiles.ClearChildren(this.transform);
				return;
			}
			
			List<LeaderBoardItemIcon> leaderBoardItems = new List<LeaderBoardItemIcon>(GetComponentsInChildren<LeaderBoardItemIcon>());
			
			for (int i = 0; i < Current.Top.Count; i ++)
			{
				CompetitionManager.GetScorePlayer3 item = Current.Top[i];
				// The player's own row is matched by user ID and drawn in myColor.
				bool isPlayerItem = (userId == item.guid);
				
				if (isPlayerItem)
				{
					// A rank of 0 from the server is replaced by the list position; e.g. the
					// player at index 4 shows rank 5.
					if (rank == 0)
					{
						rank = i + 1;
						rankLabel.TextKey = string.Empty + rank + string.Empty;
					}
				}
				
				Vector3 defaultPosition = Vector3.zero;
				Vector3 defaultScale = leaderBoardItemIcon.transform.localScale;
				GameObject itemObj = null;
				
				// Reused rows are taken from the front of the list so leftovers stay at the end
				// for removal below.
				if ( leaderBoardItems.Count == 0 )
				{
					itemObj = (GameObject)Instantiate(leaderBoardItemIcon, defaultPosition, Quaternion.identity);
				}
				else
				{
					// Reuse object
					itemObj = leaderBoardItems[0].gameObject;
					leaderBoardItems.RemoveAt(0);
				}	
				
				UILabel curUiLabel = utiles.findChildByName<UILabel>(itemObj,"scoreLabel");
				curUiLabel.text = item.score.ToString();
				curUiLabel.color = (isPlayerItem) ? myColor : notPlayerItemColor;
				
				curUiLabel = utiles.findChildByName<UILabel>(itemObj,"playerlabel");
				curUiLabel.text = item.name;
				curUiLabel.color = (isPlayerItem) ? myColor : notPlayerItemColor;
				
				curUiLabel = utiles.findChildByName<UILabel>(itemObj,"idLabel");
				curUiLabel.text = (i+1).ToString();
				curUiLabel.color = (isPlayerItem) ? myColor : notPlayerItemColor;
				
				UITextureDynamic flagImg = utiles.findChildByName<UITextureDynamic>(itemObj,"flag");
				
				flagImg.File = "flags/flag_" + ConfigFile.defaultFlag;
				if (!string.IsNullOrEmpty(item.country_code))
				{
					flagImg.File = "flags/flag_" + item.country_code;
				}
				
				// Rows are named by index and reset to the origin; Update then slides them into
				// place.
				itemObj.name = "player_" + i;
				
				itemObj.transform.parent = transform;
				itemObj.transform.localPosition = defaultPosition;
				itemObj.transform.localScale = defaultScale;
				
				UIPanel uiPanel  = itemObj.GetComponent<UIPanel>();
				
				if(uiPanel)
				{
					// Each row's own panel is removed.
					Object.DestroyObject(uiPanel);
				}
				
				UIDragCamera dragCamera  = itemObj.GetComponent<UIDragCamera>();
				
				if(dragCamera)
				{
					dragCamera.draggableCamera = viewCamera;
					dragCamera.draggableCamera.rootForBounds = rootForBounds;
				}
	
			}
			
			// Rows beyond Top.Count from an earlier fill are destroyed.
			while(leaderBoardItems.Count > 0)
			{
				DestroyImmediate(leaderBoardItems[0].gameObject,true);
				leaderBoardItems.RemoveAt(0);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Unexpected answer from server!" + e.Message);
		}
	}

	void NextButtonClicked()
	{
			if (Current == null)
			{
				return;
			}
			// Finds the shown competition in the ID list and fetches the one after it; at the last
			// entry nothing happens. The pending fetch is stopped so a late reply cannot overwrite
			// the new choice.
			int currentID = Current.Detail.ID;
			for (int i=0;i<AllCompetitionID.Count;i++)
			{
				if (AllCompetitionID[i] == currentID)
				{
					if (i < AllCompetitionID.Count - 1)
					{
						refreshImages = true;
						StopCoroutine("getCompetition");
						StartCoroutine("getCompetition", AllCompetitionID[i+1]);
					}
					break;
				}
			}
	}
	
	
	void PrevButtonClicked()
	{
			if (Current == null)
			{
				return;
			}
			// Mirror of NextButtonClicked, fetching the entry before the current one; at the first
			// entry nothing happens.
			int currentID = Current.Detail.ID;
			for (int i=0;i<AllCompetitionID.Count;i++)
			{
				if (AllCompetitionID[i] == currentID)
				{
					if (i > 0)
					{
						refreshImages = true;
						StopCoroutine("getCompetition");
						StartCoroutine("getCompetition", AllCompetitionID[i-1]);
					}
					break;
				}
			}
	}
	void onClickBigImage()
	{
		if (!string.IsNullOrEmpty(Current.Detail.CompetitionURL))
		{
			Application.OpenURL(Current.Detail.CompetitionURL);
		}
	}
	void ShowPrize()
	{
		// Opens the prize and rules popup and fills one car slot per reward; e.g. three slots and
		// two rewards hide the third slot.
		GameObject go = Resources.Load<GameObject>("Prize&RulesCompetition");
		GameObject winnerPopup = (GameObject)Instantiate(go);
		PrizeRulesCompetition pop = winnerPopup.GetComponent<PrizeRulesCompetition>();
		for (int i=0;i<pop.cars.Length;i++)
		{
			if (i >= Current.Detail.Rewards.Count)
			{
				pop.cars[i].gameObject.SetActive(false);
				continue;
			}
			pop.cars[i].CarId = Current.Detail.Rewards[i];
		}
	}

	private IEnumerator getCompetition(int id)
	{
		// The newest competition is reused from Last with no request when available.
		if (id == AllCompetitionID[AllCompetitionID.Count - 1] && Last != null)
		{
			Current = Last;
			setInfo();
			yield break;
		}
		downloading = true;
		
		WWWForm form = new WWWForm();
	 	form.AddField("list",0);
	    form.AddField("version",2);
		// ID -1 omits the id field.
		if (id != -1)
		{
	    	form.AddField("id",id);
		}
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
	
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp", form);
		yield return www;
		
		// On a request error the fetch ends with downloading still true and Current unchanged.
		if(www != null && !string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}
		downloading = false;
		// Only the first line of the response is parsed as JSON.
		CompetitionManager.Get_competition_2Reply replayTemp = JsonMapper.ToObject<CompetitionManager.Get_competition_2Reply>(www.text.Split('\n')[0]);
		
		if(string.IsNullOrEmpty(replayTemp.Error))
		{
			Current = replayTemp;
			// Keeps Last current so navigating back to the newest competition shows the latest
			// data.
			if (Last != null && Current.Detail.ID == Last.Detail.ID)
			{
				Last = Current;
			}
			setInfo();
		}
	}
	
	void OnDestroy()
	{
		GuiManager.DestroyLastProgress();
	}
}

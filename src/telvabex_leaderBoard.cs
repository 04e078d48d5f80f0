/*
 * Shows a filtered online leaderboard. Filter widgets send onTimeChanged, onArenaChanged,
 * onLevelChanged and onModeChanged with string arrays. Each handler replaces its filter list and
 * starts DoRequest. DoRequest clears the rows, waits two frames and stops the component's other
 * coroutines, so only one fetch goes out. It then starts Request, which posts every filter as a
 * comma-joined field, parses the JSON reply, sorts it by descending score and builds one row of
 * labels per record. A mode change first runs changeModeLabels, which switches between the level
 * and time column groups.
 */
using UnityEngine;
using System.Collections;
using System; //for sorting
using System.Collections.Generic; //for sorting
using System.Text;//for sorting
using System.Text.RegularExpressions; //for regrtx

public class telvabex_leaderBoard : MonoBehaviour {
    /// <summary>
    /// Handle of the most recent fetch; each Request run replaces it.
    /// </summary>
    WWW www;


    /// <summary>
    /// One leaderboard entry. LitJson fills these public fields by matching JSON property names.
    /// </summary>
    public class ScoreRecord
    {
        public string name;
        public float score;
        public string mode;
        public string arena;
        public string level;
 public string time;

    }

  

    /// <summary>
    /// Reply shape: a success flag plus the array of entries that Request sorts and displays.
    /// </summary>
    public class ScoreReplay
    {
        public bool succeed;
        public ScoreRecord[] scores;
		
		
		
    }

    /// <summary>
    /// Current value lists of the four filters. They are created in OnEnable or lazily by the
    /// handlers and sent comma-joined by Request.
    /// </summary>
    List<string> selectedTime;
    List<string> selectedArena;
    List<string> selectedLevel;
    List<string> selectedMode;



    public GameObject loading;


  public GameObject  levels;
  public GameObject  times;
  /// <summary>
  /// Vertical gap between rows in world units: row n sits (n-1)*cellHeight below the column
  /// anchors.
  /// </summary>
  public float cellHeight;
  /// <summary>
  /// Anchors for the six columns in order: rank, name, score, mode, arena, and level or time.
  /// AddRecord reads indexes 0 to 5, so six are needed.
  /// </summary>
  public Transform[] colomns;


  void Start () {
	  loading.SetActiveRecursively(false);
	
	}
	
	void OnEnable () {

        if (selectedTime==null)
        selectedTime = new List<string>() ;

        if (selectedArena == null)
            selectedArena = new List<string>();

        if (selectedLevel == null)
            selectedLevel = new List<string>();

        if (selectedMode == null)
            selectedMode = new List<string>();
    
    
    }

    /// <summary>
    /// True while changeModeLabels waits for its frame. During that time onTimeChanged and
    /// onLevelChanged return without changing anything.
    /// </summary>
    bool isChangeModeLabels = false;

    void onTimeChanged(string[] times)
    {
        if (isChangeModeLabels)
        return;

        Debug.Log("onTimeChanged to " +times);

        if (selectedTime == null)
            selectedTime = new List<string>();

        selectedTime.Clear();
        foreach (string s in times)
            selectedTime.Add(s);

      
            StartCoroutine("DoRequest");
        
        
    }
    void onArenaChanged(string[] arenas)
    {
        // This handler does not check isChangeModeLabels, so arena changes always restart the
        // fetch.
        Debug.Log("onArenaChanged to " + arenas);

        if (selectedArena == null)
            selectedArena = new List<string>();

        selectedArena.Clear();
        foreach (string s in arenas)
            selectedArena.Add(s);

        StartCoroutine("DoRequest");
    }


    void onLevelChanged(string[] levels)
    {
        if (isChangeModeLabels)
            return;
        Debug.Log("onLevelChanged to " + levels);

        if (selectedLevel == null)
            selectedLevel = new List<string>();

        selectedLevel.Clear();
        foreach (string s in levels)
            selectedLevel.Add(s);

        StartCoroutine("DoRequest");
    }

    /// <summary>
    /// After the frame ends, "path" (any case) shows the level group and "time" shows the times
    /// group; other modes leave both as they are. An empty selectedMode makes indexing [0] throw.
    /// </summary>
    private IEnumerator changeModeLabels()
    {
        isChangeModeLabels = true;
        yield return new WaitForEndOfFrame();

        if (selectedMode[0].ToLower() == "path")
        {
            levels.SetActiveRecursively(true);
            times.SetActiveRecursively(false);
        }

        if (selectedMode[0].ToLower() == "time")
        {
            levels.SetActiveRecursively(false);
            times.SetActiveRecursively(true);
        }
        isChangeModeLabels = false;

        StartCoroutine("DoRequest");

    }


    void onModeChanged(string[] modes)
    {
        Debug.Log("onModeChanged to " +modes);

        if (selectedMode == null)
            selectedMode = new List<string>();

        selectedMode.Clear();

        foreach (string s in modes)
            selectedMode.Add(s);
        StartCoroutine("changeModeLabels");
    }


    private IEnumerator DoRequest()
    {

        // Rows are removed immediately so stale results vanish while the fetch is delayed.
        ClearRecords();
        yield return new WaitForEndOfFrame();

        // Handlers fired in the same frame each start a DoRequest. After these waits, whichever
        // resumes first stops the others, so one Request is sent using the filter lists as they
        // stand by then.
        yield return new WaitForEndOfFrame();

        // This also stops a changeModeLabels still waiting for its frame, so it is started again
        // here and issues the request itself.
        StopAllCoroutines();

        if (isChangeModeLabels)
        {
            StartCoroutine("changeModeLabels");
            yield break;
        }

        StartCoroutine("Request");


        
    }




    /// <summary>
    /// Asks get_scores.jsp for the scores matching the selected filters (each sent comma separated)
    /// and adds one row per record, highest score first.
    /// </summary>
    private IEnumerator Request()
    {
        loading.SetActiveRecursively(true);
        WWWForm form = new WWWForm();
        // For example, a list of "day" and "week" is sent as "day,week", and an empty list as an
        // empty string.
        form.AddField("time", string.Join(",", selectedTime.ToArray()));
        form.AddField("arena", string.Join(",", selectedArena.ToArray()));
        form.AddField("level", string.Join(",", selectedLevel.ToArray()));
        form.AddField("mode", string.Join(",", selectedMode.ToArray()));
        form.AddField("bundle", GameConfig.bundleIdentifier);
        www = RequestManager.Get(ConfigFile.SERVER_URL + "get_scores.jsp", form);
        yield return www;
        loading.SetActiveRecursively(false);
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("get_scores.jsp : " + www.error);
            yield break;
        }
        ScoreReplay reply = LitJson.JsonMapper.ToObject<ScoreReplay>(www.text);
        // An unsuccessful reply or a null scores array leaves the table empty, since the rows were
        // already cleared.
        if (!reply.succeed || reply.scores == null)
            yield break;
        // Compare orders the entries highest score first, so row 1 is the top score.
        Array.Sort(reply.scores, Compare);
        Transform players = transform.Find("Camera/Anchor/Panel/window/playersView/Anchor/players");
        foreach (ScoreRecord sr in reply.scores)
            AddRecord(players, sr);
	}



    void ClearRecords()
    {
        Transform t = transform.Find("Camera/Anchor/Panel/window/playersView/Anchor/players");


        foreach (Transform c in t)
        {
            GameObject.Destroy(c.gameObject);
        }
        // Resetting the count makes the next AddRecord place its row at the top again.
        recordsCount = 0;

    }

    int recordsCount;

    void AddRecord(Transform parent, ScoreRecord sr)
    {

       // Loaded from Resources on every call. Its localScale is re-applied after each parenting so
       // the parent's scale does not change the label size.
       GameObject label =  Resources.Load("leaderBoardLabel")as GameObject;
       
        recordsCount++;
        Vector3 pos = colomns[0].position;
        Vector3 scale = label.transform.localScale;
        // With cellHeight 0.1, the third record is placed 0.2 below the anchors.
        pos.y -= (recordsCount-1) * cellHeight;
        
        //instanciate a record label
        GameObject go =(GameObject)Instantiate(label, pos, Quaternion.identity);

        // Rank is the 1-based order in which AddRecord is called, so it follows the sorted order.
        go.GetComponent<UILabel>().text = recordsCount.ToString();

        go.transform.parent = parent;

        go.transform.localScale = scale;

        pos = colomns[1].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject go2 = (GameObject)Instantiate(label, pos, Quaternion.identity);
        go2.GetComponent<UILabel>().text = sr.name;
        go2.transform.parent = parent;
        go2.transform.localScale = scale;

        pos = colomns[2].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject go3 = (GameObject)Instantiate(label, pos, Quaternion.identity);
        go3.GetComponent<UILabel>().text = sr.score.ToString();
        go3.transform.parent = parent;
        go3.transform.localScale = scale;

        pos = colomns[3].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject go4 = (GameObject)Instantiate(label, pos, Quaternion.identity);
        go4.GetComponent<UILabel>().text = sr.mode;
        go4.transform.parent = parent;
        go4.transform.localScale = scale;

        pos = colomns[4].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject go5 = (GameObject)Instantiate(label, pos, Quaternion.identity);
        go5.GetComponent<UILabel>().text = sr.arena;
        go5.transform.parent = parent;
        go5.transform.localScale = scale;

        pos = colomns[5].position;
        pos.y -= (recordsCount - 1) * cellHeight;

        // The sixth column compares the exact lowercase "path" or "time", unlike changeModeLabels,
        // which lowercases first; any other mode value gets no sixth label.
        if (selectedMode[0] == "path")
        {
            GameObject go6 = (GameObject)Instantiate(label, pos, Quaternion.identity);
            go6.GetComponent<UILabel>().text = sr.level;
            go6.transform.parent = parent;
            go6.transform.localScale = scale;
        }
        else if (selectedMode[0] == "time")
        {
            GameObject go6 = (GameObject)Instantiate(label, pos, Quaternion.identity);
            go6.GetComponent<UILabel>().text = sr.time;
            go6.transform.parent = parent;
            go6.transform.localScale = scale;
        }


    }
	
	
	
	
	#region sorting

    public static int Compare(ScoreRecord x, ScoreRecord y)
    {
        // Comparing y to x inverts the order: for x 10 and y 30 the result is positive, so x sorts
        // after y.
        int retval = y.score.CompareTo(x.score);
        // reversing the return value beacuse we want to from larget value to smallest
        return retval;
    }
    #endregion

}

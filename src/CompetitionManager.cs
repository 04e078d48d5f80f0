/*
 * Polls the competition service once a minute, keeps the latest successful reply in static state
 * and turns the reply's Start, End and Now millisecond strings into a live countdown in infoLabel.
 * Each successful reply sets a clock offset so the countdown follows local elapsed time between
 * requests, and flips serverTimeFetched, which both this class and CompetitionBoard wait for.
 * Replies are also written to encrypted prefs. Clicking opens the CompetitionBoard GUI and hands
 * it the competition ID list and, when the reply has a real Start, the reply itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System;

using ch.sycoforge.Decal;

using LitJson;

public class CompetitionManager : MonoBehaviour {
    [HideInInspector]
    public string imageUrl;
    public UILabel infoLabel;
    public UITexture competetionImage;
    /// <summary>
    /// Static, so every instance and the static countdown method share one set of times and one
    /// offset.
    /// </summary>
    private static long startCompetitionTime = 0;
    private static long endCompetitionTime = 0;
    private static long lastServerTime = 0;
    [HideInInspector]
    public static bool serverTimeFetched = false;
    static long serverTimeDiffrent = 0;

    private static Get_competition_2Reply lastSuccees;

    public UILabel rankLabel;

    /// <summary>
    /// Reply shapes filled by LitJson's JsonMapper, which matches field names to JSON keys.
    /// </summary>
    public class GetScorePlayer3
    {
        public string name;
        public int score;
        public string guid;
        public string country_code;
        public string image_url;
        public string update_time;
    }

    public class CompetitionInfoDetail
    {
        public string Name = "";
        /// <summary>
        /// "-1" marks a reply with no active competition; the code checks Start for it.
        /// </summary>
        public string Start = "-1";
        public string End = "-1";
        public int ID = 0;
        public string ImageURL;
        public List<string> Rewards = new List<string>();
        public string Message = "You have won this on competition";
        public string Type;
        public string ImageURL2;
        public string CompetitionURL;
        public int NumberOfWinners;
    }

    public class Get_competition_2Reply 
    {
        public CompetitionInfoDetail Detail;
        public string Now;
        public List<GetScorePlayer3> Top;
        public List<int> list;
        public string Error;
        public int Rank;
        public int Score;
    }


    void Awake()
    {
        rankLabel.text = "Rank :0";
    }

    void Start()
    {
        StartCoroutine(getCompetition());
    }

    static long NowMillSecs
    {
        get
        {
            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds since year 1.
            return DateTime.Now.Ticks / 10000;
        }
    }
    static long NowSecs
    {
        get
        {
            return DateTime.Now.Ticks / 10000000;
        }
    }
    static long ServerTime
    {
        get
        {
            // After the first reply, local milliseconds plus the stored offset; before it,
            // Photon's network time in milliseconds.
            return serverTimeFetched ? NowMillSecs + serverTimeDiffrent : (long)(PhotonNetwork.time * 1000);
        }
    }
    static long ServerTimeSeconds
    {
        get
        {
            return ServerTime / 1000;
        }
    }

    static long ServerTimeTicks
    {
        get
        {
            // Milliseconds times 10000 gives DateTime ticks.
            return ServerTime * 10000;
        }
    }

    void SetCompetitionTime(Get_competition_2Reply cReply)
    {
        // long.Parse throws on non-numeric strings; the default "-1" parses to -1.
        startCompetitionTime = long.Parse(cReply.Detail.Start);
        endCompetitionTime = long.Parse(cReply.Detail.End);
        lastServerTime = long.Parse(cReply.Now);
        imageUrl = cReply.Detail.ImageURL;
        string currentImageUrl = PlayerPrefsWrapper.GetString("LastCompetetionImage");
        if (currentImageUrl != imageUrl)
        {
            currentImageUrl = imageUrl;
            PlayerPrefsWrapper.SetString("LastCompetetionImage", currentImageUrl);
        }

        // Offset such that ServerTime equals the server's Now at this moment and then advances
        // with the local clock; e.g. Now 5000 with local 2000 gives 3000, and ten seconds later
        // ServerTime reads 15000.
        serverTimeDiffrent = lastServerTime - NowMillSecs;
        updateCompetitionTime();

        if (competetionImage)
        {
            competetionImage.gameObject.SetActive(true);
        }

        if (infoLabel)
        {
            infoLabel.gameObject.SetActive(true);
        }

        if (rankLabel)
        {
            rankLabel.text = "Rank:" + cReply.Rank;
        }

        // Set last, after the times are stored, so Update and CompetitionBoard never format with
        // stale times.
        serverTimeFetched = true;

    }

    #region GetTime
    /// <summary>
    /// Builds the countdown text. Values of zero or less leave that DateTime at its minimum. Before
    /// start it returns "Starts in:" plus days, hours, minutes and seconds; between start and end
    /// just the parts, e.g. " 1d 2h 0m 5s"; otherwise "Results". An End of -1 therefore shows
    /// "Results" once start is reached.
    /// </summary>
    public static string updateCompetitionTime()
    {
        DateTime nowTime = new DateTime();
        DateTime startTime = new DateTime();
        DateTime endTime = new DateTime();

        string time = "";

        if (ServerTimeTicks > 0)
        {
            nowTime = new DateTime(ServerTimeTicks);
            // The same shift is applied to now, start and end, so comparisons between them stay
            // consistent.
            nowTime = nowTime.AddYears(1970);
        }
        else
        {
            time = "";
        }
        if (startCompetitionTime > 0)
        {
            startTime = new DateTime(startCompetitionTime * 10000);
            startTime = startTime.AddYears(1970);
        }
        else
        {
            time = "";

        }
        if (endCompetitionTime > 0)
        {
            endTime = new DateTime(endCompetitionTime * 10000);
            endTime = endTime.AddYears(1970);
        }
        else
        {
            time = "";
        }

        if (nowTime < startTime) //Till starts
        {
            TimeSpan leftTime = startTime.ToLocalTime().Subtract(nowTime.ToLocalTime());
            time = "";
            if (leftTime.Days >= 1)
            {
                time += " " + leftTime.Days.ToString("0") + "d";
            }
            else
            {
                time += " 0d";
            }
            if (leftTime.Hours >= 1)
            {
                time += " " + leftTime.Hours.ToString("0") + "h";
            }
            else
            {
                time += " 0h";
            }

            if (leftTime.Minutes >= 1)
            {
                time += " " + leftTime.Minutes.ToString("0") + "m";
            }
            else
            {
                time += " 0m";
            }
            if (leftTime.Seconds >= 1)
            {
                time += " " + leftTime.Seconds.ToString("0") + "s";
            }
            else
            {
                time += " 0s";
            }
            time = "Starts in:" + time;
        }
        else if (nowTime >= startTime && nowTime < endTime) // In between start and end.
        {
            TimeSpan leftTime = endTime.ToLocalTime().Subtract(nowTime.ToLocalTime());

            time = "";
            if (leftTime.Days >= 1)
            {
                time += " " + leftTime.Days.ToString("0") + "d";
            }
            else
            {
                time += " 0d";
            }
            if (leftTime.Hours >= 1)
            {
                time += " " + leftTime.Hours.ToString("0") + "h";
            }
            else
            {
                time += " 0h";
            }

            if (leftTime.Minutes >= 1)
            {
                time += " " + leftTime.Minutes.ToString("0") + "m";
            }
            else
            {
                time += " 0m";
            }
            if (leftTime.Seconds >= 1)
            {
                time += " " + leftTime.Seconds.ToString("0") + "s";
            }
            else
            {
                time += " 0s";
            }
        }
        else
        {
            time = "Results";
        }

        return time;
    }
    #endregion


    void Update()
    {
        if (!serverTimeFetched)
            return;

        infoLabel.text = updateCompetitionTime();

    }

    /// <summary>
    /// Requests the competition list every 60 seconds. Any request error ends the coroutine, so
    /// polling stops until a new instance starts it.
    /// </summary>
    private IEnumerator getCompetition()
    {
        while (true)
        {
            WWWForm form = new WWWForm();
            form.AddField("list", 1);
            form.AddField("version", 2);
            form.AddField("userID", ConfigFile.UserId);
            form.AddField("accessToken", ConfigFile.UserToken);
            form.AddField("bundle", GameConfig.bundleIdentifier);

            WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp", form);
            yield return www;

            if (www != null && !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield break;
            }
            // Only the first line of the response is parsed.
            string responseText = www.text.Split('\n')[0];
            Get_competition_2Reply replayTemp = JsonMapper.ToObject<Get_competition_2Reply>(responseText);
            if (string.IsNullOrEmpty(replayTemp.Error))
            {
                // Only this first reply becomes lastSuccees; the follow-up reply below is stored
                // in prefs only.
                lastSuccees = replayTemp;
                SetCompetitionTime(replayTemp);
                // With no active competition but a non-empty list, the same form, which still
                // holds all earlier fields, is sent again with the newest ID added.
                if (lastSuccees.Detail.Start.Equals("-1") && replayTemp.list.Count > 0)
                {
                    int last_id = replayTemp.list[replayTemp.list.Count - 1];
                    form.AddField("id", last_id);
                    form.AddField("bundle", GameConfig.bundleIdentifier);
                    www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp", form);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError(www.error);
                        yield break;
                    }
                    responseText = www.text.Split('\n')[0];
                    replayTemp = JsonMapper.ToObject<Get_competition_2Reply>(responseText);
                    if (string.IsNullOrEmpty(replayTemp.Error))
                    {
                        EncryptedPlayerPrefs.SetString("get_competition_2", responseText);
                        EncryptedPlayerPrefs.Save();
                    }
                }
                else if (!lastSuccees.Detail.Start.Equals("-1"))
                {
                    EncryptedPlayerPrefs.SetString("get_competition_2", responseText);
                    EncryptedPlayerPrefs.Save();
                }
            }
            yield return new WaitForSeconds(60);
        }
    }

    void OnClick()
    {
        if (!serverTimeFetched)
            return;

        // Nothing opens when there is neither a listed nor an active competition.
        if (lastSuccees.list.Count == 0 && lastSuccees.Detail.Start.Equals("-1"))
        {
            Debug.LogError("no competition found");
            return;
        }

        GameObject go = GuiManager.SetGui("CompetitionBoard", string.Empty);

        if (lastSuccees != null)
        {
            CompetitionBoard board = go.GetComponentInChildren<CompetitionBoard>();
            board.AllCompetitionID = new List<int>(lastSuccees.list);
            // The active competition's ID is appended so it is the board's last entry, which the
            // board shows first and serves from Last.
            if (!lastSuccees.Detail.Start.Equals("-1"))
            {
                board.Current = lastSuccees;
                board.Last = lastSuccees;
                board.AllCompetitionID.Add(lastSuccees.Detail.ID);
            }
        }
    }
}

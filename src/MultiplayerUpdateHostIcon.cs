/*
 * Fills one host row of a server list from the HostInformation on the same object and keeps its
 * ping label current. All rows share three static collections. Every live row registers in Awake
 * and leaves in OnDestroy. Fix either reuses a ping already measured for the row's first IP or
 * queues the row. UpdatePings serves that queue before cycling through all rows, storing each
 * result per IP so later rows for the same address show it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerUpdateHostIcon : MonoBehaviour
{
	public UILabelDynamic hostLabel ;
	public UITextureDynamic trackIcon ;
	public UITextureDynamic difficultyIcon ;
	public UITextureDynamic modeIcon ;
	public UILabelDynamic playersLabel ;
	public UILabelDynamic pingLabel ;
	public String trackFile = "tracksList";
	
	TrackListData tracksData;
	ModeListData modes ;
	DifficultyListData difficulties;

    /// <summary>
    /// Every live row, added in Awake and removed in OnDestroy; UpdatePings walks it by index once
    /// the queue is empty.
    /// </summary>
    static List<MultiplayerUpdateHostIcon> allHostIcons = new List<MultiplayerUpdateHostIcon>();
    /// <summary>
    /// Rows still waiting for a first ping, served first-in first-out; Fix and OnDestroy keep each
    /// row in it at most once.
    /// </summary>
    static List<MultiplayerUpdateHostIcon> allHostNotPinggedIcons = new List<MultiplayerUpdateHostIcon>();
    /// <summary>
    /// Last ping per IP string; being static it outlives the rows and is shared by all of them.
    /// </summary>
    static Dictionary<string, int> allPings = new Dictionary<string, int>();

    string ipAdress;

	void Awake()
	{
        allHostIcons.Add(this);
		tracksData = TrackListData.Get ();
		modes = ModeListData.Get();
		difficulties = DifficultyListData.Get();
	}

	void Start ()
	{
    }
    
    /// <summary>
    /// Returns false when the comment has no '['. Otherwise it reads the text between '[' and ':'
    /// as the master address and the text between ':' and ']' as a port, then returns true. For
    /// example, "room [host:25000]" gives "host" and 25000. A missing ':' or ']', or a non-numeric
    /// port, makes Remove or int.Parse throw.
    /// </summary>
    bool isPorxyAddress(HostData host)
    {
        string proxyAddress = host.comment;
        if (proxyAddress.IndexOf("[") < 0)
        {
            return false;
        }
        proxyAddress = proxyAddress.Remove(0, proxyAddress.IndexOf("[") + 1);
        string masterIP = proxyAddress.Remove(proxyAddress.IndexOf(":"));
        proxyAddress = proxyAddress.Remove(0, proxyAddress.IndexOf(":") + 1);
        int port = int.Parse(proxyAddress.Remove(proxyAddress.IndexOf("]")));
        return true;
    }

    /// <summary>
    /// Fix this instance.
    /// this method is called from unity3d by message, anychance not to change this method name.
    /// </summary>
	public void Fix()
	{
		HostInformation hInfo = this.gameObject.GetComponent<HostInformation>();
		// Without host data the row is left untouched and is not queued for a ping.
		if(hInfo.hostData == null)
			return;
		
		string a = hInfo.hostData.gameName;
		// Names keep their first 10 characters, e.g. "MyRacingRoom1" becomes "MyRacingRo".
		if(a.Length>10)
		{
			a=a.Remove(10);
		}
		hostLabel.TextKey = a;
		trackIcon.File = TrackListData.GetDataOf(hInfo.level).icon;
		modeIcon.enabled = false;
		difficultyIcon.enabled = false;
		
		playersLabel.TextKey = hInfo.hostData.connectedPlayers + "/" + hInfo.hostData.playerLimit;
		pingLabel.TextKey = " ";
        // Only the first listed IP is used, both as the allPings key and as the address
        // UpdatePings measures.
        ipAdress = hInfo.hostData.ip[0];
        // if ip already pingged, use ping from list
        if (allPings.ContainsKey(ipAdress))
        {
            pingLabel.TextKey = allPings[ipAdress].ToString();
        }
        else if(allHostNotPinggedIcons.IndexOf(this) < 0)
        {
            // put this host to ping list
            allHostNotPinggedIcons.Add(this);
        }
    }
    
    /// <summary>
    /// Pings the host's first IP forever. It polls once a second and abandons an attempt after more
    /// than 5 s, about 6 s with the 1 s steps. A timeout keeps the old label, and it waits 1 s
    /// between rounds.
    /// </summary>
    IEnumerator _update(HostInformation hInfo)
    {
        while (true)
        {
            Ping pingChecker = new Ping(hInfo.hostData.ip[0]);
            float oldTime = Time.realtimeSinceStartup;
            while (pingChecker.isDone == false)
            {
                float newTime = Time.realtimeSinceStartup;
                if (newTime - oldTime > 5)
                {
                    break;
                }
                yield return new WaitForSeconds(1);
            }
            if (pingChecker.isDone)
            {
                int ping = pingChecker.time;
                pingLabel.TextKey = ping.ToString();
                Debug.Log(" ping to host " + playersLabel.TextKey + " is " + ping.ToString());
            }
            pingChecker.DestroyPing();
            yield return new WaitForSeconds(1);
        }
    }
    
    IEnumerator UpdatePings()
    {
        int pIndex = 0;
        while (true)
        {
            // Wraps the cursor past the end, which also covers rows removed since the last step.
            if (pIndex >= allHostIcons.Count)
            {
                pIndex = 0;
            }
            MultiplayerUpdateHostIcon hpIcon = allHostIcons[pIndex];
            // if has host which icon is not pingged, update it
            if (allHostNotPinggedIcons.Count > 0)
            {
                // get first not pingged host icon
                hpIcon = allHostNotPinggedIcons[0];
                // remove it from list
                allHostNotPinggedIcons.Remove(hpIcon);
            }
            else // all hosts has ping, update each of them
            {
                // cycle for all hosts
                ++pIndex;
            }
            // Same timeout as _update; a timed-out attempt leaves the dictionary and label
            // unchanged.
            Ping pingChecker = new Ping(hpIcon.ipAdress);
            float oldTime = Time.realtimeSinceStartup;
            while (pingChecker.isDone == false)
            {
                float newTime = Time.realtimeSinceStartup;
                if (newTime - oldTime > 5)
                {
                    break;
                }
                yield return new WaitForSeconds(1);
            }
            if (pingChecker.isDone)
            {
                int ping = pingChecker.time;
                // set value in dictionary
                if (allPings.ContainsKey(pingChecker.ip))
                {
                    allPings[pingChecker.ip] = ping;
                }
                else
                {
                    allPings.Add(pingChecker.ip, ping);
                }
                // set value to ui label
                hpIcon.pingLabel.TextKey = ping.ToString();
                Debug.Log(" ping to host " + playersLabel.TextKey + " is " + ping.ToString());
            }
            pingChecker.DestroyPing();
        }
    }
    
    void OnSelectItem()
    {
    }

    void OnUnSelectItem()
    {
    }
    
    void OnDestroy()
    {
        // Dropping the row from both static lists stops UpdatePings from reaching a destroyed
        // object through them.
        allHostIcons.Remove(this);
        if (allHostNotPinggedIcons.IndexOf(this) >= 0)
        {
            allHostNotPinggedIcons.Remove(this);
        }
    }
}

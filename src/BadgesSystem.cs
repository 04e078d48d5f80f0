/*
 * Holds the player's badges fetched from the server and the badge pinned to their profile.
 * LoadBadges runs a coroutine that waits for InboxManager authentication, then requests
 * get_badge.jsp and parses the JSON into BadgesReply. On success it replaces ownedBadges,
 * pinnedBadge and the static isAdmin flag before calling onSuccess; transport or reply errors go
 * to onError instead. PostPinnedBadge sends the chosen badge to post_badge.jsp and only logs the
 * outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;

public class BadgesReply
{
	public string[] badges;
	public string selectedBadge;
	public string error;
}

public class BadgesSystem : MonoBehaviour {

    public static BadgesSystem Instance = null;
	/// <summary>
	/// Replaced with a new list on each successful load, so entries from an earlier load never
	/// survive a reload.
	/// </summary>
	public List<string> ownedBadges;
	public static bool isAdmin;

	public string pinnedBadge = string.Empty;

    void Awake()
    {
        Instance = this;
    }

	void Start () {
	
	}

    public void LoadBadges( Action onSuccess = null, Action<string> onError = null )
    {
        StartCoroutine( _LoadBadges( onSuccess, onError ) );
    }

    IEnumerator _LoadBadges( Action onSuccess = null, Action<string> onError = null)
    {
        // If InboxManager.instance is null the wait is skipped; otherwise it polls every 0.1
        // seconds until authenticated is true.
        while (InboxManager.instance != null && InboxManager.instance.authenticated == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle", GameConfig.bundleIdentifier);

        var www = RequestManager.Get(ConfigFile.SERVER_URL + "get_badge.jsp", form);
        yield return www;
        if (string.IsNullOrEmpty(www.error) == true)
        {
            Debug.Log("Badges reply : " + www.text);
            var reply = JsonMapper.ToObject<BadgesReply>(www.text);
            if (string.IsNullOrEmpty(reply.error) == true)
            {
                ownedBadges = new List<string>();
                ownedBadges.AddRange(reply.badges.ToList());
                pinnedBadge = reply.selectedBadge;
                // isAdmin is true only when the list holds an exact "admin" entry.
                isAdmin = ownedBadges.Exists(x => x.Equals("admin"));
                if (onSuccess != null)
                    onSuccess();
            }
            else
            {
                Debug.LogError("Get badge replay error : " + reply.error);
                if (onError != null)
                    onError(reply.error);
            }
        }
        else
        {
            Debug.LogError("Get badge error : " + www.error);
            if (onError != null)
                onError(www.error);
        }
    }

    public void PostPinnedBadge( string badge )
    {
        StartCoroutine( _PostPinnedBadge( badge ) );
    }

    IEnumerator _PostPinnedBadge(string badge)
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("token", ConfigFile.UserToken);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("badge", badge);

        var www = RequestManager.Get(ConfigFile.SERVER_URL + "post_badge.jsp", form);
        yield return www;

        if (string.IsNullOrEmpty(www.error) == true)
        {
            Debug.Log("post_badge reply : " + www.text);
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

	public string GetPinnedBadge()
	{		
		// An empty or null pin maps to "no_badge", which LoadBadgesGui uses as the icon file name.
		if( string.IsNullOrEmpty( pinnedBadge ) == true )
			return "no_badge";
		return pinnedBadge;
	}
}

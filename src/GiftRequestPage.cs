/*
 * Keeps one list of every sent and received gift request, newest first, and has the BetterList
 * size itself to that count. Refresh runs on enable and whenever GiftingPage.OnClaim or
 * InboxManager.OnNewGiftRecieved fires, and both subscriptions are dropped on disable. UpdateItems
 * binds each row to its request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class GiftRequestPage : MonoBehaviour {
	public List<GiftRequest> allGiftRequests = new List<GiftRequest>();

	public BetterList betterList;

	UIGridSelected grid;

    void Start()
    {

    }

	void OnEnable(){
        GiftingPage.OnClaim += Refresh;
        InboxManager.OnNewGiftRecieved += OnNewGiftRecieved;

        if (grid == null)
        {
            // Finds the garage car grid under _Inst_GarageScene, carView, camera. It stays null if
            // any part is absent, and it is handed to every row's car icon.
            GameObject prefab = GameObject.Find("_Inst_GarageScene");
            if (prefab != null)
            {
                GameObject childGrid = utiles.findChildByName(prefab, "carView");
                grid = utiles.findChildByName<UIGridSelected>(childGrid, "camera");
            }
        }

        Refresh();
	}

	void OnDisable()
	{
        GiftingPage.OnClaim -= Refresh;
        InboxManager.OnNewGiftRecieved -= OnNewGiftRecieved;
	}

	void OnNewGiftRecieved(bool anim)
	{
        Refresh();
	}

	void Refresh()
	{
        allGiftRequests = new List<GiftRequest>(GiftingPage.Instance.SentItems);
        allGiftRequests.AddRange(GiftingPage.Instance.ReceiveItems);
		// The comparison is reversed, so later times sort first.
		allGiftRequests.Sort((x,y)=>{return -1 * x.time.CompareTo(y.time);});
		betterList.DoFilling(allGiftRequests.Count);
	}

    public void UpdateItems(int index)
    {
        List<string> giftIds = new List<string>();
        GiftRequestIcon[] icons = betterList.transform.GetComponentsInChildren<GiftRequestIcon>();
        for(int i=0;i<icons.Length;++i){
            icons[i].carIcon.grid = grid;
            icons[i].carIcon.handler = gameObject;
            // index counts from one: index 1 puts request 0 in row 0, and index 5 puts request 6
            // in row 2. Rows past the end get null and collapse.
            int giftIndex = i + index;
            giftIndex--;
            if (allGiftRequests.Count > giftIndex && giftIndex >= 0)
            {
                GiftRequest f = allGiftRequests[giftIndex];

                icons[i].Setup(f, giftIndex);
                giftIds.Add(f.id.ToString());
            }
            else
            {
                icons[i].Setup(null, -1);
            }
        }
    }
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The gifting page: the player's gift inventory (cars owned for gifting) and the gift requests
/// sent and received, from get_inventory.jsp; its GiftCarButtons are set up from the inventory. ClaimGift answers a received gift
/// (response_gift.jsp) and raises OnClaim so the lists redraw.
/// </summary>
public class GiftingPage : MonoBehaviour
{
	public static GiftingPage Instance;
	public static bool Visible;
	public static Action OnClaim;

	public List<InventoryItem> MyItems = new List<InventoryItem>();
	public List<GiftRequest> SentItems = new List<GiftRequest>();
	public List<GiftRequest> ReceiveItems = new List<GiftRequest>();

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		Visible = true;
		GetGiftingCars();
	}

	void OnDisable()
	{
		Visible = false;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	WWWForm NewForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		return form;
	}

	public void GetGiftingCars()
	{
		StopCoroutine("getInventory");
		StartCoroutine("getInventory");
	}

	IEnumerator getInventory()
	{
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_inventory.jsp", NewForm());
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("get_inventory.jsp : " + www.error);
			yield break;
		}
		InventoryReply reply = JsonMapper.ToObject<InventoryReply>(www.text);
		if (!string.IsNullOrEmpty(reply.error))
		{
			Debug.LogError("get_inventory.jsp : " + reply.error);
			yield break;
		}
		MyItems = reply.items ?? new List<InventoryItem>();
		SentItems = reply.requests ?? new List<GiftRequest>();
		ReceiveItems = reply.receiveRequests ?? new List<GiftRequest>();
		// The page's car buttons show what is owned now.
		foreach (GiftCarButton car in GetComponentsInChildren<GiftCarButton>())
		{
			car.Setup();
		}
		if (OnClaim != null)
		{
			OnClaim();
		}
	}

	/// <summary>
	/// status is a GiftStatus value: accepted or refused.
	/// </summary>
	public void ClaimGift(int giftId, int status)
	{
		StartCoroutine(claimGift(giftId, status));
	}

	IEnumerator claimGift(int giftId, int status)
	{
		WWWForm form = NewForm();
		form.AddField("giftID", giftId);
		form.AddField("status", status);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "response_gift.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("response_gift.jsp : " + www.error);
			yield break;
		}
		ResponseGiftReply reply = JsonMapper.ToObject<ResponseGiftReply>(www.text);
		if (!string.IsNullOrEmpty(reply.error))
		{
			Debug.LogError("response_gift.jsp : " + reply.error);
			yield break;
		}
		GiftRequest gift = ReceiveItems.Find(x => x.id == giftId);
		if (gift != null)
		{
			gift.status = status;
		}
		if (OnClaim != null)
		{
			OnClaim();
		}
		// An accepted car is in the inventory now.
		if (status == (int)GiftStatus.STATUS_ACCEPTED)
		{
			GetGiftingCars();
		}
	}
}

/*
 * Admin screen for inspecting one player and switching that player's bans. GetPlayerInfo fetches
 * the record and Setup shows it. Each ban button flips a local flag and posts only the flags that
 * now differ from the last server-confirmed record. After a successful post, that record is
 * updated. A PM ban first collects a reason and a period through a dialog. Warnings are sent as
 * inbox messages.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// LitJson fills these public fields by matching them to keys of the same name in the
/// player_inspect.jsp response. A non-empty error means the lookup failed.
/// </summary>
public class PlayerInspect {
		
	public string name;
	public string playerId;
	public string countryCode;
	public string ip;
	public string device;
	
	public bool reviewBan;
	public bool avatarBan;
	public bool giftBan;
	public bool pmBan;	
	public string timeRemaining;
	public string reason;
	public string error;
}

public class AdminPanel : MonoBehaviour {
	
	public UILabel name;
	public UILabel playerId;
	public UILabel country;
	public UILabel ip;
	public UILabel device;
	
	public GameObject reviewBanBtn;
	public GameObject avatarBanBtn;
	public GameObject giftBanBtn;
	public GameObject pmBanBtn;
	public GameObject warningBtn;
	
	
	/// <summary>
	/// Holds the last server-confirmed state. The four flags below hold the state the admin has
	/// chosen, and postInfo compares the two.
	/// </summary>
	PlayerInspect player;
	
	bool reviewBan;
	bool avatarBan;
	bool giftBan;
	bool pmBan;
	
	string pmBanReason;
	int pmBanPeriod;

	// Use this for initialization
	void Start () {
	}
		
	void Setup()
	{
		name.text = player.name;
		playerId.text = player.playerId;
		country.text = player.countryCode;
		ip.text = player.ip;
		device.text = player.device;
		
		SetActive(reviewBanBtn, player.reviewBan);
		SetActive(avatarBanBtn, player.avatarBan);
		SetActive(giftBanBtn, player.giftBan);
		SetActive(pmBanBtn, player.pmBan);
		
		reviewBan = player.reviewBan;
		avatarBan = player.avatarBan;
		giftBan = player.giftBan;
		pmBan = player.pmBan;
	}
	
	void NoPlayerFound()
	{
		name.gameObject.SetActive(false);
		playerId.gameObject.SetActive(false);
		country.gameObject.SetActive(false);
		ip.gameObject.SetActive(false);
		device.gameObject.SetActive(false);
		
		reviewBanBtn.SetActive(false);
		avatarBanBtn.SetActive(false);
		giftBanBtn.SetActive(false);
		warningBtn.SetActive(false);
		pmBanBtn.SetActive(false);
		
	}
		
	void OnReviewBan() 
	{
		reviewBan = !reviewBan;
		
		SetActive(reviewBanBtn, reviewBan);
		
		StartCoroutine(postInfo(player.playerId));
	}
	void OnAvatarBan() 
	{
		avatarBan = !avatarBan;
		
		SetActive(avatarBanBtn, avatarBan);
		
		StartCoroutine(postInfo(player.playerId));
	}
	
	void OnGiftingBan() 
	{
		giftBan = !giftBan;
		
		SetActive(giftBanBtn, giftBan);
			
		StartCoroutine(postInfo(player.playerId));
	}
	
	/// <summary>
	/// Turning the PM ban on waits for the dialog to supply a reason and a period. Turning it off
	/// toggles straight away.
	/// </summary>
	void OnPMBan()
	{
		if(!pmBan) {
			GuiManager.ShowAdminBanMessage(onAdminPanDone);
			return;
		}
		doPMBan();
	}
	
	void onAdminPanDone(string message, int period)
	{
		pmBanReason = message;
		pmBanPeriod = period;
		doPMBan();
	}
	
	void doPMBan()
	{
		pmBan = !pmBan;
		
		SetActive(pmBanBtn, pmBan);
			
		StartCoroutine(postInfo(player.playerId));
	}
	
	void OnWarning()
	{
		GuiManager.ShowSendWarningMessage(onSendWarningDone);
	}
	
	void onSendWarningDone(string message)
	{
		InboxManager.instance.SendIMessage(player.playerId, player.name, message, "banWarning");
	}
	
	/// <summary>
	/// Each button is expected to have children named "enable" and "disable". Exactly one of them
	/// is shown to reflect the state.
	/// </summary>
	void SetActive(GameObject go, bool state)
	{
		utiles.findChildByName(go, "enable").SetActive(state);
		utiles.findChildByName(go, "disable").SetActive(!state);
	}
	
	public void GetPlayerInfo(string id) {
		StartCoroutine(getInfo(id));
	}
	
	/// <summary>
	/// On a request error, or when the response carries an error, every label and button is hidden
	/// instead of shown.
	/// </summary>
	IEnumerator getInfo(string id)
	{	
		GuiManager.ShowPleaseWait(gameObject);		
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("playerID", id);
		
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer+"player_inspect.jsp", form);
		
		yield return(www);
		
		GuiManager.DestroyLastProgress();
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("Got player inspect "+www.text);
			player = LitJson.JsonMapper.ToObject<PlayerInspect>(www.text);
			
			if(player != null && string.IsNullOrEmpty(player.error)) {
				Setup();
			}
			else {
				NoPlayerFound();
				Debug.LogError(player.error);
			}
		}
		else {
			NoPlayerFound();
			Debug.LogError(www.error);
		}		
	}
	
	IEnumerator postInfo(string id)
	{
		string debug_text = string.Empty;
		GuiManager.ShowPleaseWait(gameObject);
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("playerID", id);
		
		// Flags equal to the confirmed record are left out of the form, so only the changes are
		// sent.
		if(avatarBan != player.avatarBan) {
			debug_text =debug_text+"avatar ban changet to "+avatarBan+Environment.NewLine;
			form.AddField("avatarBan", avatarBan.ToString().ToLower());
		}
		if(reviewBan != player.reviewBan) {
			debug_text =debug_text+"reviewBan ban changet to "+reviewBan+Environment.NewLine;
			form.AddField("reviewBan", reviewBan.ToString().ToLower());
		}
		if(giftBan != player.giftBan) {
			debug_text =debug_text+"giftBan ban changet to "+giftBan+Environment.NewLine;
			form.AddField("giftBan", giftBan.ToString().ToLower());
		}
		if(pmBan != player.pmBan) {
			debug_text =debug_text+"pmBan ban changet to "+pmBan+Environment.NewLine;
			form.AddField("pmBan", pmBan.ToString().ToLower());
			if(pmBan) {
				// The period is in days and is sent as milliseconds. For example, 3 days gives
				// 3*1000*60*60*24 = 259200000. The cast to long happens before multiplying, so
				// long periods do not overflow int.
				form.AddField("period", ((long)pmBanPeriod*1000*60*60*24).ToString());
				form.AddField("reason", pmBanReason.ToString().ToLower());
			}
		}
		
		Debug.Log(debug_text);
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer+"player_inspect_action.jsp", form);
			
		yield return(www);
			
		GuiManager.DestroyLastProgress();
			
		// Copying only on success means that after a failed post, the changed flag still differs
		// from player. It is then sent again with the next toggle.
		if(string.IsNullOrEmpty(www.error)){
			
			if(avatarBan != player.avatarBan) {
				player.avatarBan = avatarBan;	
			}
			if(reviewBan != player.reviewBan) {
				player.reviewBan = reviewBan;	
			}
			if(giftBan != player.giftBan) {
				player.giftBan = giftBan;	
			}
			if(pmBan != player.pmBan) {
				player.pmBan = pmBan;	
			}
			
			Debug.Log(www.text);
		}
		else {
			Debug.LogError(www.error);
		}
	}
}

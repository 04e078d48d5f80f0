/*
 * Presents pending competition rewards one at a time and claims the chosen item from the server.
 * Initialize links the car buttons to the grid and shows the first reward. showClaim then fills
 * the message, the image and up to cars.Count buttons from the reward's first merged entry. A
 * click opens a confirmation, and OnYes runs _claim, which posts the claim and credits consumable
 * counts to player prefs. It then either shows the next reward through RewardsChecker or, when
 * none remain, refreshes cars and destroys the panel. Destroying the panel without a successful
 * claim re-enables the checker's button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using P31RestKit;

public class RewardClaimGui : MonoBehaviour {
	
	public List<RewardsChecker.MergedReward> Rewards = new List<RewardsChecker.MergedReward>();
	private RewardsChecker.MergedReward currentReward;
	public UIGridSelected carsGrid;
	
	
	/// <summary>
	/// Index into Rewards of the next reward to show; showClaim advances it after each call.
	/// </summary>
	int competitionId;

	public UITexture CompetitionImage;
	public UILabel CompetitionMessage;

	public List<CarButton> cars = new List<CarButton>();
	
	private List<CarInformations> carsInfo = new List<CarInformations>();
	
	private CarInformations selectedCar;

	private CarButton selectedButton;
	public int debugIndex;
	public ToggleUnlockButton unlockToggleButton;

	RewardsChecker checker;
	
	/// <summary>
	/// Set by a successful claim so that OnDestroy leaves the checker's button hidden.
	/// </summary>
	bool claimSucceed;
	void Awake(){
		checker = FindObjectOfType(typeof(RewardsChecker)) as RewardsChecker;
	}
	// Use this for initialization
	void Start () {

	}
	void OnDestroy(){
		 Debug.Log("Destroy  RewardClaimGui "+debugIndex);
		if(!claimSucceed){
			checker.checkRewardsButton.SetActive(true);
		}
	}
	public void Initialize ()
    {
		int id = gameObject.GetInstanceID();
		
		// An empty reward list destroys the panel at once, before any button is wired.
		if (id != -1 && Rewards == null || Rewards.Count == 0) {
			Debug.LogError("No competitions wins");
			DestroyImmediate(gameObject);
			return;
		}
		for (int i=0; i<cars.Count; i++) {
			CarButton car = cars [i].GetComponent<CarButton>();
			car.grid = carsGrid;
		}
		
		for (int i=0; i<carsGrid.SortedChilds.Count; i++) {
			CarInformations info = (carsGrid.SortedChilds [i]).GetComponent<CarInformations> ();
			carsInfo.Add(info);
		}
		
		// competitionId is 0 on first use, so the first reward appears.
		showClaim (Rewards[competitionId]);
	}
	
	void showClaim (RewardsChecker.MergedReward c)
	{
		currentReward = c;
		competitionId ++;
		
		if (!String.IsNullOrEmpty (c.Merged[0].ImageURL)) {
			
			// The coroutine is started by name so that this StopCoroutine can cancel an earlier
			// image download that is still running.
			StopCoroutine("loadImage");
			StartCoroutine("loadImage",c.Merged[0]);
		}
		CompetitionMessage.text = c.Merged[0].Message;
		for (int i=0; i<cars.Count; i++) {
			if(i>=c.Merged[0].Rewards.Count){
				cars[i].gameObject.SetActive(false);
			}else{
				cars[i].gameObject.SetActive(true);
				cars[i].SetCar(c.Merged[0].Rewards[i]);
				cars[i].Data = i;
				cars[i].setInfo();
			}
		}
		for (int i=0; i<cars.Count; i++) {
			if(i>=c.Merged[0].Rewards.Count){
				cars[i].gameObject.SetActive(false);
			}else{
				cars[i].gameObject.SetActive(true);
				cars[i].SetCar(c.Merged[0].Rewards[i]);
				cars[i].Data = i;
				cars[i].setInfo();
			}
		}
		// Recentres fewer buttons: with one reward, button 0 moves by the full gap between buttons
		// 0 and 1; with two, both buttons move by half that gap. With buttons 200 apart, one
		// reward shifts button 0 right by 200, and two rewards shift both by 100. The gap is a
		// vector length, so the shift is never leftward.
		if(c.Merged[0].Rewards.Count == 1){
			float dis = (cars[1].transform.localPosition - cars[0].transform.localPosition).magnitude;
			Vector3 pos = cars[0].transform.localPosition;
			pos.x += dis;
			cars[0].transform.localPosition = pos;
		}else if(c.Merged[0].Rewards.Count == 2){
			float dis = (cars[1].transform.localPosition - cars[0].transform.localPosition).magnitude*.5f;
			Vector3 pos = cars[0].transform.localPosition;
			pos.x += dis;
			cars[0].transform.localPosition = pos;
			pos = cars[1].transform.localPosition;
			pos.x += dis;
			cars[1].transform.localPosition = pos;
		}
	}
	IEnumerator loadImage(RewardsChecker.Reward c){
		// Copying the material keeps the texture change off the shared material; the placeholder
		// from Resources shows until the download finishes or fails.
		CompetitionImage.material = new Material(CompetitionImage.material);
		CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/test");
		WWW www = RequestManager.Get (c.ImageURL);
		yield return www;
		if(www!=null && www.isDone && string.IsNullOrEmpty (www.error)){
			CompetitionImage.material.mainTexture = www.texture;
		}else{
			Debug.LogError("Error loading competetion image: "+c.ImageURL+"   --> "+www.error);
		}
		yield break;
		
	}
	
	private int getIconIndex (string car)
	{
		for (int i=0; i<carsInfo.Count; i++) {
			if(carsInfo[i].carID == car)
				return carsInfo[i].IconIndex;
		}
		Debug.LogError("Can not find car "+car);
		return -1;
	}

	/// <summary>
	/// Blocks repeat clicks while a confirmation is open; OnNo clears it.
	/// </summary>
	bool  OnClick_clicked;

	void OnClick (object sender)
	{
		if(OnClick_clicked){
			return;
		}
		OnClick_clicked = true;
		Debug.Log("OnClick claim reward "+debugIndex);
		StopCoroutine ("_onClick");
		StartCoroutine ("_onClick", sender);
	}

	GameObject messageObject;
	
	IEnumerator _onClick (object sender)
	{
		selectedButton = (CarButton)sender;
		
		// Waits in 0.2-second steps until carsGrid is assigned.
		while (carsGrid == null) {
			yield return new WaitForSeconds (0.2f);
		}
		
		if (selectedButton.grid == null) {
			selectedButton.grid = carsGrid;
		}
		
		selectedCar = selectedButton.getCarInfo (); 
		if(selectedCar){
			selectedCar.Data = selectedButton.Data;
			Debug.Log ("car " + selectedCar.carName + " selected ");
			messageObject = GuiManager.ShowItemClaimConfirmation (gameObject, selectedCar.carName);
		}
		else if(currentReward.Merged.Count == 1){
			string carName = selectedButton.CarId.Replace("_", " ");
			messageObject = GuiManager.ShowItemClaimConfirmation (gameObject, carName);

		}else{
			string reward = currentReward.Merged[0].Rewards[0];
			string [] items = reward.Split(new char[]{'_'});
			reward = items[0]+" "+currentReward.count;
			messageObject = GuiManager.ShowItemClaimConfirmation (gameObject, reward);
		}
		GuiManager.SetGui (messageObject, "claim_reward");
	}
	void OnSelect (object sender)
	{
		StopCoroutine ("_onSelect");
		StartCoroutine ("_onSelect", sender);
	}
	
	IEnumerator _onSelect (object sender)
	{
		CarButton s = (CarButton)sender;
		
		while (carsGrid == null) {
			yield return new WaitForSeconds (0.2f);
		}

		if(s.grid == null)
		  s.grid = carsGrid;

		selectedCar = s.getCarInfo();
		selectedCar.Data = s.Data;
		Debug.Log ("car " + selectedCar.carName + " selected ");
	}
	void OnYes(){
		Debug.Log("Destroy for ok Claim Confirm of "+debugIndex);
		Destroy(messageObject);
		StartCoroutine(_claim());
	}
	void OnNo(){
		OnClick_clicked = false;
		Debug.Log("Destroy Claim Confirm of "+debugIndex);
		Destroy(messageObject);
	}
	IEnumerator _claim(){
		Debug.Log(" do claim for"+selectedCar);
		long id = currentReward.Merged[0].ID;

		string product = string.Empty;
		for(int i = 0 ; i < currentReward.Merged[0].Rewards.Count ; i ++){
			// The match ignores case but keeps the reward's own casing; product stays empty if no
			// reward matches the button's id.
			if(currentReward.Merged[0].Rewards[i].ToLower() == selectedButton.CarId.ToLower()){
				product = currentReward.Merged[0].Rewards[i];
				break;
			}
		}

		WWWForm form = new WWWForm();
		
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		// A merged reward sends the id and product arrays built from it in one request; a single
		// reward sends its own id and the matched product.
		if(currentReward.Merged.Count > 1){
			int[] ids = currentReward.GetIdsArray();
			string[] products = currentReward.GetProducts();
			form.AddField("competitionIDs", JsonMapper.ToJson(ids));
			form.AddField("products", JsonMapper.ToJson(products));
		}else{
			form.AddField("competitionIDs", JsonMapper.ToJson(new int[]{(int)id}));
			form.AddField("products", JsonMapper.ToJson(new string[]{product}));
		}
		
		form.AddField("version", 2);
		WWW www  = RequestManager.Get(ConfigFile.InAppVerificationServer+"claim_reward.jsp", form);
		yield return www;
		// A transport error reports failure and destroys the panel; since claimSucceed is still
		// false, OnDestroy re-shows the checker's button.
		if(!string.IsNullOrEmpty(www.error)){
			Debug.LogError(www.error);
			GuiManager.ShowClaimFailed(checker.gameObject);
			Destroy(gameObject);
			yield break;
		}
		
		// Only the first line of the response body is parsed as the reply.
		CompetitionClaimReplay replayTemp = JsonMapper.ToObject<CompetitionClaimReplay>(www.text.Split(new char[]{'\n'})[0]);
		if(replayTemp == null){
			Debug.LogError("empty replay");
			GuiManager.ShowClaimFailed(checker.gameObject);
		}else if(!string.IsNullOrEmpty(replayTemp.Error)){
			Debug.LogError(replayTemp.Error);
			GuiManager.ShowClaimFailed(checker.gameObject);
			
		}else{
			// This bundle uses prefixed type names, so the matching tokens change per bundle.
			string nos_str = "nos";
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars"){
				nos_str = "dws_nos";
			}
			
			string smoke_str = "smoke";
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars"){
				smoke_str = "dws_smoke";
			}
			
			string effect_str = "effect";
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars"){
				effect_str = "dws_effect";
			}

			// A merged reward adds currentReward.count to the prefs counter chosen by its type; an
			// unmatched type adds nothing.
			if(currentReward.Merged.Count > 1){
				int count = currentReward.count;
				if(currentReward.type.ToLower().Contains(nos_str)){
					int availableNos = PlayerPrefsWrapper.GetInt ("NOS");
					PlayerPrefsWrapper.SetInt ("NOS", availableNos + count);
				}else if(currentReward.type.ToLower().Contains(smoke_str)){
					int availableSmoke = PlayerPrefsWrapper.GetInt ("SMOKE");
					PlayerPrefsWrapper.SetInt("SMOKE", availableSmoke + count);
				}else if(currentReward.type.ToLower().Contains(effect_str)){
					int availableEffect = PlayerPrefsWrapper.GetInt ("EFFECT");
					PlayerPrefsWrapper.SetInt("EFFECT", availableEffect + count);
				}
			}else{
				// A single product carries its amount after the first underscore, so with the
				// default tokens nos_5 adds 5 to NOS. A product whose second part is not an
				// integer credits nothing here.
				string [] product_detail = product.Split(new char[]{'_'});
				int val;
				if(product_detail.Length > 1 &&  int.TryParse(product_detail[1], out val)){
					if(product.ToLower().Contains(nos_str)){
						int availableNos = PlayerPrefsWrapper.GetInt ("NOS");
						PlayerPrefsWrapper.SetInt ("NOS", availableNos + val);
					}else if(product.ToLower().Contains(smoke_str)){
						int availableSmoke = PlayerPrefsWrapper.GetInt ("SMOKE");
						PlayerPrefsWrapper.SetInt("SMOKE", availableSmoke + val);
					}else if(product.ToLower().Contains(effect_str)){
						int availableEffect = PlayerPrefsWrapper.GetInt ("EFFECT");
						PlayerPrefsWrapper.SetInt("EFFECT", availableEffect + val);
					}
				}
			}

			claimSucceed = true;
			// The claimed reward is removed before ShowClaim, so only the remaining rewards are
			// passed on. An empty list ends the flow by hiding the checker's button and refreshing
			// cars from the server.
			Rewards.Remove(currentReward);
			if(Rewards.Count == 0){
				RewardsChecker checker = FindObjectOfType(typeof(RewardsChecker)) as RewardsChecker;
				
				if (checker!=null) {
					checker.checkRewardsButton.SetActive (false);
				}
				unlockToggleButton.GetCarsFromServer();
				Destroy(gameObject);
			}else{
				RewardsChecker.ShowClaim (Rewards, unlockToggleButton, carsGrid);
			}
		}
	}
	public class CompetitionClaimReplay
	{
		public string Message;
		public string Error;
	}
	
}

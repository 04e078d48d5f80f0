/*
 * Shows the player's stored reward-day count against a maximum, as a label and a progress bar. It
 * refreshes on start or whenever Refresh is called, and clicking it opens the profile cars screen
 * unless that screen is already present.
 */
using UnityEngine;
using System.Collections;

public class RewardMeter : MonoBehaviour {
	
	private static RewardMeter _instance;
	public static RewardMeter instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType (typeof(RewardMeter)) as RewardMeter;
			}
			return _instance;
		}
	}
	public UILabelDynamic pbLabel_MonthlyReturn;	
	public progressBarGUI pbGui_MonthlyReturn;
	public string rewardKey = "RewardDays";
	void Awake(){
		pbLabel_MonthlyReturn.TextKey = "-";
		pbGui_MonthlyReturn.progress = 0;
	}
	// Use this for initialization
	void Start () {
		Refresh ();
	}
	public void Refresh(){
		StopCoroutine("GetRewardReturn");
		
		StartCoroutine("GetRewardReturn");
	}
	public int _max = 30;

	IEnumerator GetRewardReturn ()
	{
		int rewardDays = PlayerPrefsWrapper.GetInt(rewardKey);
		int _current = rewardDays;
		
		// With 12 stored days and _max 30, the label reads 12/30 and progress is 40.
		float percentage = (float)_current / (float)_max;
		
		pbLabel_MonthlyReturn.TextKey = _current + "/" + _max;
		
		pbGui_MonthlyReturn.progress = Mathf.RoundToInt (percentage * 100);
		
		yield break;
	}

	void OnClick()
	{
	
			// Skips opening when a ProfileCarsGui object already exists.
			if(GameObject.Find("ProfileCarsGui")){
				return;
			}
			GuiManager.SetGui("ProfileCarsGui", string.Empty);
	}
}

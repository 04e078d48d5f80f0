/*
 * When Activate runs, stores one difficulty preset in PlayerPrefsWrapper: difficulty, lap count,
 * AI opponent count, time, XP, money and stars, each under its own configurable key. The laps
 * label always shows the new value, while the opponent, money, XP and star labels are left
 * untouched in practice mode. Start logs an error and disables the component.
 */
using UnityEngine;

public class difficultyInfo : MonoBehaviour {

	public string diffkey = "difficulty";
	public string diffValue ;
	
	public string lapKey = "LapNumber";
	public int lapValue = 1;
	public UILabelDynamic lapsLabel;
	
	public string oppKey = "gameAIPlayers";
	public int oppValue;
	public UILabelDynamic oppLabel;
	
	public string timeKey = "time";
	public int timeValue = 30;
	
	public string xpKey = "quickXP";
	public int xpValue = 10;
	
	public string moneyKey = "quickMoney";
	public int moneyValue  = 100;
	
	public string starKey = "quickStar";
	public int starValue = 15;

	public UILabelDynamic moneyLabel;
	public UILabelDynamic xpLabel;
	public UILabelDynamic starLabel;
	

	public bool clearPrefsOnStart = true;

	// Use this for initialization
	void Start () {
		Debug.LogError("prepare to delete. should i keep this ");
		this.enabled = false;
	}
	
	void Activate(){
		// The game type is read from "selected_gameType", defaults to "lap", and is compared in
		// lower case.
		string gameLogicType = PlayerPrefsWrapper.GetString("selected_gameType","lap");	

		if(!Manager.Instance.Release)
			Debug.Log("OnClick");
		PlayerPrefsWrapper.SetString(diffkey, diffValue);
		PlayerPrefsWrapper.SetInt(lapKey, lapValue);
		if( lapsLabel != null )
			lapsLabel.TextKey = lapValue.ToString();

		PlayerPrefsWrapper.SetInt(oppKey, oppValue);
		// Both conditions must hold: the label is assigned and the game type is not practice.
		if( oppLabel != null )
		if(gameLogicType.ToLower() != "practice")
		{
			oppLabel.TextKey = oppValue.ToString();
		}
		
		// Time is saved but has no label.
		PlayerPrefsWrapper.SetInt(timeKey, timeValue);
		
		PlayerPrefsWrapper.SetInt(xpKey, xpValue);
		
		PlayerPrefsWrapper.SetInt(moneyKey, moneyValue);
		if( moneyLabel != null )
		if(gameLogicType.ToLower() != "practice")
		{
			moneyLabel.TextKey = moneyValue.ToString();
		}

		PlayerPrefsWrapper.SetInt(xpKey, xpValue);
		if( xpLabel != null )
		if(gameLogicType.ToLower() != "practice")
		{
			xpLabel.TextKey = xpValue.ToString();
		}
		
		PlayerPrefsWrapper.SetInt(starKey, starValue);
		if( starLabel != null )
		if(gameLogicType.ToLower() != "practice")
		{
			starLabel.TextKey = starValue.ToString();
		}

	}
}

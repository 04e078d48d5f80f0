/*
 * When Activate runs, saves the selected game type name under key and shows it on gameTypeLabel.
 * Start logs an error and disables the component.
 */
using UnityEngine;

public class gameTypeInfo : MonoBehaviour {
	public string key = "gameLogicType";
	public string name ;
	public UILabelDynamic gameTypeLabel;
	public UILabelDynamic oppLabel;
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


		if(!Manager.Instance.Release)
			Debug.Log("OnClick");
		PlayerPrefsWrapper.SetString(key, name);
		
		if(gameTypeLabel != null)
			gameTypeLabel.TextKey = name;

		// Any casing of "practice" sets the opponent, money, XP and star labels to "0"; other
		// types leave them as they are.
		if(name.ToLower() == "practice")
		{
			if(oppLabel != null)
				oppLabel.TextKey = 0.ToString();

			if(moneyLabel != null)
				moneyLabel.TextKey = 0.ToString();

			if(xpLabel != null)
				xpLabel.TextKey = 0.ToString();

			if(starLabel != null)
				starLabel.TextKey = 0.ToString();
		}
		

		
	}
}

/*
 * Gates entry behind a fixed key. A matching entry is optionally saved with EncryptedPlayerPrefs
 * and then loads scene index 1. Awake checks the saved key first, so an earlier match skips the
 * screen.
 */
using UnityEngine;

public class enterCDKey : MonoBehaviour {
	
	private string cdkeyvalue = string.Empty;
	private string checkvalue = string.Empty;
	public UILabel cdkeylabel;
	public UILabel wrongAnswer;
	
	private string keyValue = "502468382216";
	private bool userHasHitReturn = false;
	
	bool checkCDKeyValue(bool saveit)
	{
		bool yep = false;
		if(cdkeyvalue == keyValue)
			yep = true;
		
		if(yep){
			if(saveit)
				EncryptedPlayerPrefs.SetString("CDKey", cdkeyvalue);
			Application.LoadLevel(1);
		}
		return yep;
	}
	
	void Start () {
	
	}
	
	void Awake ()
	{
		// The wrong-answer label starts hidden and its dynamic behaviour disabled.
		wrongAnswer.gameObject.GetComponent<UILabelDynamic>().enabled = false;
		wrongAnswer.enabled = false;
		cdkeyvalue = EncryptedPlayerPrefs.GetString("CDKey");
		checkCDKeyValue(false);
		// Cleared so the saved value cannot leak into OnClick's comparisons.
		cdkeyvalue = string.Empty;
	}
	void OnClick ()
	{
		cdkeyvalue = cdkeylabel.text;
		if(!checkCDKeyValue(true))
			checkvalue = cdkeyvalue;
		if(checkvalue != string.Empty)
		{
			// A wrong, non-empty entry has just been copied into checkvalue, so this branch plays
			// the animation at once. An empty entry plays nothing.
			if(checkvalue == cdkeyvalue){
				wrongAnswer.animation.Play();
			}
			else {
				checkvalue = string.Empty;
			}
		}
	}
}

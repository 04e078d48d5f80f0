/*
 * Binds a text input on the same object to one player-prefs string. The value is read on Start and
 * OnEnable and written back on submit and on every input change. A non-empty profileKey sends both
 * reads and writes through the profile-scoped prefs calls.
 */
using UnityEngine;

public class SetUsername : MonoBehaviour {

	public string key;
	public UIInputDynamic input;
	
	public string profileKey = string.Empty;

	// Use this for initialization
	void Start () 
	{
		RefreshText();
	}
	
	void OnEnable()
	{
		RefreshText();
	}
	
	public void RefreshText()
	{
		input = GetComponent<UIInputDynamic>();
		if(profileKey == string.Empty)
		{
			input.text = PlayerPrefsWrapper.GetString(key,string.Empty);
		}
		else 
		{
			input.text = PlayerPrefsWrapper.GetStringFromProfile(profileKey,key,profileKey);
		}
		
	}
	
	void OnSubmit()
	{
		if(profileKey == string.Empty)
		{
			PlayerPrefsWrapper.SetString(key,input.text);
		}
		else 
		{
			PlayerPrefsWrapper.SetStringToProfile(profileKey,key,input.text);
		}
		
		if(!Manager.Instance.Release)
			Debug.Log("UIButtonSetPlayerPref : key is " + key +" -- val is   " + input.text );
		PlayerPrefsWrapper.Save();
	}
	
	void OnInputChanged(char c)
	{
		// Each typed character saves the whole current text at once, calling Save each time.
		OnSubmit();
	}
}

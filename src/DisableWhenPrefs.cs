/*
 * In Awake, reads the string stored under key through PlayerPrefsWrapper. If it equals disableAt,
 * it deactivates this object and logs the key and value.
 */
using System.Text;
using UnityEngine;

public class DisableWhenPrefs : MonoBehaviour 
{

    public string key;
    public string disableAt;

    void Awake () 
	{
        string val = PlayerPrefsWrapper.GetString(key);

        if (val == disableAt)
        {
            gameObject.SetActive (false);
            Debug.LogError("Disable ======================= " + key + " : " + disableAt, gameObject);
        }
	}
}

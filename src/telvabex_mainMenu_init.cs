/*
	include initilization  code in this file
*/
using System;
using UnityEngine;

/// <summary>
/// Telvabex main menu init.
/// </summary>
public class telvabex_mainMenu_init : MonoBehaviour {

    public bool enableSingleButton=true;

    // Use this for initialization
    public void Start () {
      	
		// Seeds Unity's random generator from the current millisecond, so the range is 0 to 999.
		UnityEngine.Random.seed =DateTime.Now.Millisecond;
		
		
		string playerName = PlayerPrefsWrapper.GetString("playerName",string.Empty);
		
		// First run gets default player and server names; values already stored are kept.
		if(playerName == string.Empty)
		{
			PlayerPrefsWrapper.SetString("playerName","player");
		}
		
		string serverName = PlayerPrefsWrapper.GetString("serverName",string.Empty);
		if(serverName == string.Empty)
		{
			PlayerPrefsWrapper.SetString("serverName","server_"+UnityEngine.Random.Range(0,100));
		}
		
		//find all gameobject that has ui localize2 component in the scene and fire up OnLocalize message
        GameObject[] allObjects=FindObjectsOfType(typeof(GameObject)) as GameObject[];
         // Sends OnLocalize to every object with UILocalize2 so the labels take the current
         // language at start.
         foreach(GameObject item in allObjects)
             if (item.GetComponent<UILocalize2>())
                 item.SendMessage("OnLocalize");
             
         
        //And now getting back to implementation of level dependent logic.
		string carModel = PlayerPrefsWrapper.GetString("car_body_model");
		// Falls back to a default car when none is saved and stores it.
		if(carModel == string.Empty)
		{
			carModel = "NissanPatrol";
			PlayerPrefsWrapper.SetString("car_body_model",carModel);
		}
		
       
		string carStatus =carModel+"_locked_status";
		// The current car is always marked unlocked, so a saved selection is always usable.
		PlayerPrefsWrapper.SetString(carStatus, "false"); 

        //--------------------------------------------------------
        
		string controlString = null;
		
        
		string controlType = PlayerPrefsWrapper.GetString("ControlType");
        #region define default global control "Steering,Button,......etc"
        controlString = "Steering";
        #endregion
        // An empty or Accelerometer setting is replaced by Steering.
        if (controlType == string.Empty || controlType=="Accelerometer")
		{
			PlayerPrefsWrapper.SetString("ControlType",controlString);
		}

		// swicth to single mode as a default
        if(enableSingleButton)
		GameObject.Find("Button(single)").GetComponent<UIRadioButton>().Activate();
	}

    void Update()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }

    
}

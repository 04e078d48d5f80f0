/*
 * Reacts to a profile change in the garage by rerunning the Start methods of three menu components
 * so they reload from the new data, then reselecting the grid entry whose car name matches the
 * saved "car_body_model".
 */
using UnityEngine;

public class GarageOnProfileChanged : MonoBehaviour 
{

	public GarageOnProfileChanged() 
	{
	}

	void Start () 
	{
		PlayerPrefsWrapper.SetString("ClubEvent", "false");
	}	
	
	void OnEnable() 
	{

	}
	
	void OnUserDataChanged() 
	{	
		//----------------- reload player trucks form player profile ---------------------------
		telvabex_mainMenu_init ss 				= FindObjectOfType(typeof(telvabex_mainMenu_init)) as telvabex_mainMenu_init;
		ss.Start();

		DetectLanguageOnStart od 			= FindObjectOfType(typeof(DetectLanguageOnStart)) as DetectLanguageOnStart;
		od.Start();

		EnterNameChecker enter = FindObjectOfType(typeof(EnterNameChecker)) as EnterNameChecker;
		enter.Start();
		//----------------- reselect current truck ---------------------------------------------
		GameObject pl = GameObject.Find("_Inst_GarageScene");		//get menu obj
		UIGridSelected grid = utiles.findChildByName<UIGridSelected>(pl,"camera",false);
		
		CarInformations[] camList = FindObjectsOfType(typeof(CarInformations)) as CarInformations[];		//get all trucks
		string lastCar = PlayerPrefsWrapper.GetString("car_body_model","no car");		//get last selected car

		// The first matching car wins; the old selection is told it is unselected before the new
		// one is forced, and if nothing matches an error is logged and the selection stays as it
		// was.
		for(int i=0;i<camList.Length;i++)
		{
			if(lastCar == camList[i].GetCarName())
			{
				grid.Selected.SendMessage("OnUnSelectItem");
				grid.ForceSelected(camList[i].gameObject);
				return;
			}	
		}
		Debug.LogError(" can not find car " + lastCar);
	}	
}

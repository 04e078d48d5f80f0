/*
 * Handles a purchase failure: it logs the error, takes the selected car from the scroller grid,
 * and reads the package name that PackageDetails stored under that car's key.
 */
using UnityEngine;
using System;

public class RecieveGUIEvents : MonoBehaviour 
{
	public GameObject unlockGUIPanel; 
	public GameObject scrollNextCarButton; 
	public GameObject label;
	public GameObject garageCamera;
	public String purchaseSuccessMsg = "Successfully purchased!"; 	
	
	
	private void  purchaseFailed ( string error  ){
		Debug.Log ("purchase failed with error: "+error);
		GameObject carToShow = scrollNextCarButton.GetComponent<scrollerNextButton>().grid.Selected;
		CarInformations c = carToShow.GetComponent<CarInformations>();
		String packageType = PlayerPrefsWrapper.GetString(c.carName + "_Package");
		String[] buttons = new string[]{"OK"};
	}	
}

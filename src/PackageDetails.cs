/*
 * At start, records for each listed car the name of this package object, under the car's carName
 * plus "_Package".
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PackageDetails : MonoBehaviour
{ 
	public List<GameObject> items;
	public String packageType = String.Empty;
	public String appleCode = String.Empty;
	public string image;
	public string desc;
	
	private void  Start ()
	{
		foreach(GameObject go in items)
		{
			Debug.Log("Key : " + go.GetComponent<CarInformations>().carName + "_Package");
			// Every item needs a CarInformations component, and a car listed in several packages
			// keeps the name written last.
			PlayerPrefsWrapper.SetString(go.GetComponent<CarInformations>().carName + "_Package", gameObject.name);
		}
	}
	
}

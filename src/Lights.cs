/*
 * Drives the car's startup lights. Two seconds after Start or Reset, a coroutine finds the
 * CarControl and the "Startupobjects" and "Startuplights" children. It turns the lights on only
 * when no "Sun" scene parameter exists, and plays the matching animation. Two seconds later it
 * sets startUpdate. From then on, Update mirrors carControl.lightsOn each frame, toggling the
 * startup object and crossfading only when the state changes.
 */
using UnityEngine;
using UnitySteer;
using System.Collections;

public class Lights : MonoBehaviour {
	
	public string lightsUp = "lightsUp";
	public string lightsDown = "lightsDown";
   
	// Use this for initialization
	void Start () {
		Reset();
	}
	
	/// <summary>
	/// Each call starts a new coroutine, but startUpdate is not cleared, so after an earlier run
	/// Update stays active during the delays.
	/// </summary>
	internal void Reset()
	{
		StartCoroutine(StartAnimation());
	}
	
	IEnumerator StartAnimation()
	{
		yield return new WaitForSeconds(2);
		if (carControl == null)
			carControl = GetComponent<CarControl>();
		if (startupObject == null)
			startupObject = utiles.findChildByName<Transform>(transform, "Startupobjects",false);
		if (lightAnimation == null)
			lightAnimation = utiles.findChildByName<Animation>(transform, "Startuplights", false);
	
		if (startupObject == null)
		{
			Debug.LogError("=============== no Startuplights on the car ", gameObject);
			yield break;
		}
		// Example: a "Sun" parameter hides the startup objects, sets lightsOn false and crossfades
		// to lightsDown if the lights were up.
		bool isSunFound = SceneParameters.ParamExist("Sun");
		startupObject.gameObject.SetActive(!isSunFound);
		carControl.lightsOn=!isSunFound;
		
				
		if(isSunFound){
			if(isLightOn){
				if (lightAnimation != null)
				{
					lightAnimation.CrossFade(lightsDown);
			}
				isLightOn=false;
			}
		}else{
			if(!isLightOn){
				if (lightAnimation != null)
				{
					lightAnimation.CrossFade(lightsUp);
				}
				isLightOn=true;
			}
		}
		yield return new WaitForSeconds(2);
		startUpdate=true;	
	}
	public bool isLightOn = false;
	/// <summary>
	/// Keeps Update idle until the startup sequence has finished.
	/// </summary>
	bool startUpdate=false;
	// Update is called once per frame
	void Update () {
		if(startUpdate==false)
			return;
		if (carControl == null || startupObject == null)
			return;
		
		if (carControl.lightsOn == true)
		{
			if (startupObject.gameObject.activeSelf == false)
			{
				startupObject.gameObject.SetActive(true);
			}
		
			if (lightAnimation != null && isLightOn == false)
			{
				lightAnimation.CrossFade(lightsUp);
				isLightOn = true;
			}
		}
		else
		{
			
			if (startupObject.gameObject.activeSelf == true)
			{
				startupObject.gameObject.SetActive(false);
			}
		
			if (lightAnimation != null && isLightOn == true)
			{
				lightAnimation.CrossFade(lightsDown);
				isLightOn = false;
			}
		}		
	}
	
	CarControl carControl;
	public Transform startupObject;
	public Animation lightAnimation;
}

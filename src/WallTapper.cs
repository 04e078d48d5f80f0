/*
 * Measures how long the car moves faster than minSpeed while at least one ChangeColorOnHit is
 * registered. Objects are added through RegisterHit and removed through UnRegisterHit, and any
 * collision clears the list. Each run builds up in currentTime and is added to totalTime when the
 * run ends. Nothing is counted once the session is over.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WallTapper : MonoBehaviour {
	
	public float currentTime = 0.0f;
	public float totalTime = 0.0f;
	public float minSpeed = 50.0f; //our velocity must be above 50 for this to activate at all
	public float rigidVelocity = 0;
	public float timeOffset = 0.1f;
	float tempElapsed = 0.0f;
	CarControl carControl;
	RelayGUIInput rlInput;
	GameSession session;
	public List<ChangeColorOnHit> walltaps = new List<ChangeColorOnHit>();
	
	// Use this for initialization
	void Start ()
	{
		carControl = GetComponent<CarControl>();
		if (rlInput == null)
		{
			rlInput = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
		}
		session=GameSession.instance;
	}
																					
	public void RegisterHit(ChangeColorOnHit changeColorOnHit)
	{
		if (walltaps == null)
			walltaps = new List<ChangeColorOnHit>();
		
		// Duplicates are ignored, so the count is the number of distinct objects.
		if (!walltaps.Contains(changeColorOnHit))
			walltaps.Add(changeColorOnHit);
		
		Debug.Log("Wall Taps Count : " + walltaps.Count);
	}
	
	public void UnRegisterHit(ChangeColorOnHit changeColorOnHit)
	{
		if (walltaps.Contains(changeColorOnHit))
			walltaps.Remove(changeColorOnHit);
		
		Debug.Log("Wall Taps Count : " + walltaps.Count);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (session.isGameOver)
		{
			return;
		}
		
		if (carControl == null)
		{
			return;
		}
		
		bool TouchingWall = false;
		
		if (walltaps != null)
		{
			if (walltaps.Count > 0)
			{
				TouchingWall = true;
			}
		}
		
		this.rigidVelocity = this.rigidbody.velocity.magnitude;		
		if(rigidVelocity > minSpeed && TouchingWall)
		{
			tempElapsed += Time.deltaTime;
			if(tempElapsed > 0)
				currentTime = tempElapsed;
		}
		else
		{
			// tempElapsed restarts at -timeOffset, so a later run counts only after timeOffset
			// seconds; a 0.5 s run with a 0.1 offset adds 0.4 to totalTime.
			if (tempElapsed > -timeOffset)
			{
				Debug.Log("One time call");
				if(currentTime > 0)
					Debug.Log("currentTime: " + currentTime);
				tempElapsed = -timeOffset;
			}
			
			if(currentTime > 0)
			{
				totalTime += currentTime;
				currentTime = 0;
			}
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		Debug.Log ("WallTapper->OnCollisionEnter : " + collision.gameObject.name);
		
		// Any collision empties the list, so the next Update ends the current run.
		if (walltaps != null && walltaps.Count > 0)
			walltaps.Clear();
	}
}

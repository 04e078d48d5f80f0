/*
 * Holds a list of speed fines, each a speed in mph, which Start creates empty, plus a last fine
 * time. Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarSpeedFines : MonoBehaviour {
	public struct SpeedFine
	{
		public float speed; //mph
	}
	
	public List<SpeedFine> fines;
	
	[HideInInspector]
	public float lastFineTime = 0;
	
	void Start () 
	{		
		fines = new List<SpeedFine>();		
	}
	
	void Update () 
	{	
	}
}

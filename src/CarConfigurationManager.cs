/*
 * Holds the list of car configurations. The static field points to whichever instance ran Awake
 * last.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarConfigurationManager : MonoBehaviour {
	public List<CarConfiguration> CarConfigs;
	
	public static CarConfigurationManager Instance = null;
	
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
	}
}

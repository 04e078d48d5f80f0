using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On click, logs and then calls a method on a null reference, which throws NullReferenceException;
/// Update only grows a list while start is true.
/// </summary>
public class CrashApp : MonoBehaviour {

	bool start;
	List<double> doubles = new List<double>();
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnClick()
	{
		Debug.Log("CrashApp");
		TestClass test = null;
		test.TestFunc();
		
	}

	void Update()
	{
		if (start == false)
		{
			return;
		}
		for (int i=0;i<100000;i++)
		{
			doubles.Add(756656);
		}
	}
}

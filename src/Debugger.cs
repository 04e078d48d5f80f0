/*
 * Logs this object's name at awake, start, enable, disable, destroy and scene load, so the order
 * of these callbacks can be followed in the console.
 */
using UnityEngine;

public class Debugger : MonoBehaviour
{
   

    void Awake()
    {
        Debug.Log(gameObject.name+" Awake ");
    }

	// Use this for initialization
	void Start () {
		Debug.Log(gameObject.name+" Start ");
	}
	
	void OnEnable()
	{
		Debug.Log(gameObject.name+" OnEnable ");
	}
	
	void OnDisable()
	{
		Debug.Log(gameObject.name+" OnDisable ");
	}
	
	void OnDestroy()
	{
		Debug.Log(gameObject.name+" OnDestroy ");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnLevelWasLoaded()
	{
		Debug.Log(gameObject.name+ " OnLevelWasLoaded "+Application.loadedLevelName);
	}
}

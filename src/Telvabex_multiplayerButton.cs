/*
 * Its Start, Activate and DeActivate methods have empty bodies, so attaching it changes nothing at
 * run time.
 */
using UnityEngine;

public class Telvabex_multiplayerButton : MonoBehaviour {

    
    private GameObject multiPlayerMain;
    private GameObject serverScreen;

	// Use this for initialization
	void Start () {
	
	}
    void Activate()
    {
    }
    void DeActivate()
    {
    }
}

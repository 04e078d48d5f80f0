/*
 * Logs an error and disables itself as soon as Start runs; its Activate and DeActivate methods
 * have empty bodies.
 */
using UnityEngine;

public class Telvabex_singlePlayerButton : MonoBehaviour {

    private GameObject singlePlayerArena;
    private GameObject singlePlayer_buttons;

	// Use this for initialization
	void Start () {
        Debug.LogError("prepare to delete. should i keep this ");
        enabled = false;
	}
    void Activate()
    {
    }
    void DeActivate()
    {
    }

}

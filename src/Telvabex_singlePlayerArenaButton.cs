using UnityEngine;

/// <summary>
/// Activate and DeActivate have empty bodies.
/// </summary>
public class Telvabex_singlePlayerArenaButton : MonoBehaviour {

    private GameObject arena;

	// Use this for initialization
	void Start () {
	
	}
    void Activate()
    {
    }
    void DeActivate()
    {
    }
	// Update is called once per frame
	void Update () {
	
	}
}

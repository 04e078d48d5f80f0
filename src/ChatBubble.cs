using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon; // needed for Hashtable

/// <summary>
/// Holds no state; Start and Update are both empty.
/// </summary>
public class ChatBubble : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

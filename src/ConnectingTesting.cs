/*
 * When enabled, resets the NetworkLobby to "InitState", polls Network.TestConnection every 0.1
 * seconds until the result is determined, shows the result on the label, and deactivates its own
 * object 0.9 seconds later.
 */
using UnityEngine;
using System.Collections;

public class ConnectingTesting : MonoBehaviour {

    public UILabel message;

	void Start ()
    {
	}
    void OnEnable()
    {
        StartCoroutine("testConnection");
    }

    IEnumerator testConnection()
    {
        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        lobby.NextState("InitState");
        message.text = "checking connection";
        ConnectionTesterStatus result = Network.TestConnection();

        while (result == ConnectionTesterStatus.Undetermined)
        {
            yield return new WaitForSeconds(0.1f);
            result = Network.TestConnection();
        }
        message.text = result.ToString();
        Debug.Log("ConnectingTesting : " + result.ToString());

        yield return new WaitForSeconds(0.9f);
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Disabling stops the polling, so enabling again starts a fresh test.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

	// Update is called once per frame
	void Update () {
	
	}
}

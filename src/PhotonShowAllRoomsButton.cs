using UnityEngine;
using System.Collections;

/// <summary>
/// Connects to Photon and opens the list of all rooms; lobby failures press it again to go back to
/// the list.
/// </summary>
public class PhotonShowAllRoomsButton : MonoBehaviour
{
	public static PhotonShowAllRoomsButton Instance;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			GameManager.roomType = string.Empty;
			StopCoroutine("connect");
			StartCoroutine("connect");
		}
	}

	IEnumerator connect()
	{
		while (NetworkLobby.FindingBestRegion)
		{
			yield return null;
		}
		NetworkLobby.Connect();
		while (!PhotonNetwork.connected)
		{
			yield return new WaitForSeconds(0.5f);
		}
		GuiManager.DestroyLastProgress();
		GameManager.gameType = "multiplayer";
		GuiManager.SetGui("photon_AllRooms", "photon_multiplayer_menu");
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player list of the room screen: one row (a copy of playerIcon, which carries
/// MultiplayerPlayerInformation and PhotonPlayerInformation) per player of the Photon room, in
/// join order. The rows are drawn again whenever a player comes or goes, changes name or state,
/// gets ready or becomes the master client.
/// </summary>
public class MultiplayerPlayersFiller : MonoBehaviour
{
	public GameObject playerIcon;
	public UITable table;

	List<GameObject> rows = new List<GameObject>();
	string shown;

	void OnDisable()
	{
		shown = null;
	}

	void Update()
	{
		string now = string.Empty;
		if (PhotonNetwork.inRoom)
		{
			foreach (PhotonPlayer p in PhotonNetwork.playerList)
			{
				now += p.ID + "|" + p.name + "|" + p.isMasterClient + "|" + p.customProperties["state"] + "|" + p.customProperties["readyToStart"] + ";";
			}
		}
		if (now != shown)
		{
			shown = now;
			Fill();
		}
	}

	void Fill()
	{
		foreach (GameObject row in rows)
		{
			row.SetActive(false);
			Destroy(row);
		}
		rows.Clear();
		if (PhotonNetwork.inRoom)
		{
			foreach (PhotonPlayer player in PhotonNetwork.playerList)
			{
				GameObject row = (GameObject)Instantiate(playerIcon);
				row.name = "player_" + player.ID;
				row.transform.parent = table.transform;
				row.transform.localScale = playerIcon.transform.localScale;
				row.SetActive(true);
				row.GetComponent<MultiplayerPlayerInformation>().Set(player);
				row.GetComponent<PhotonPlayerInformation>().Set(player);
				rows.Add(row);
			}
		}
		table.Reposition();
	}
}

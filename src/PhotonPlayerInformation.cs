using UnityEngine;

/// <summary>
/// The Photon player a room row stands for. Set also prepares the row's kick buttons, which only
/// the master client sees on other players' rows.
/// </summary>
public class PhotonPlayerInformation : MonoBehaviour
{
	public PhotonPlayer player;

	public void Set(PhotonPlayer photonPlayer)
	{
		player = photonPlayer;
		foreach (PhotonCickPlayer kick in GetComponentsInChildren<PhotonCickPlayer>(true))
		{
			kick.Set(this);
		}
	}
}

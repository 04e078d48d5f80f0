using UnityEngine;
using System.Collections;

/// <summary>
/// Creates a multiplayer game for the saved track through NetworkLobby, then reports back by
/// SendMessage to the object that asked: onSucceed once the room is joined, onFailed when it is
/// not within timeout seconds.
/// </summary>
public class ButtonMultiplayerCreate : MonoBehaviour
{
	[HideInInspector]
	public GameObject sender;
	[HideInInspector]
	public string onSucceed;
	[HideInInspector]
	public string onFailed;
	public float timeout = 30f;

	IEnumerator create()
	{
		NetworkLobby lobby = NetworkLobby.Instance;
		if (lobby == null)
		{
			sender.SendMessage(onFailed, SendMessageOptions.DontRequireReceiver);
			Destroy(this);
			yield break;
		}
		float start = Time.realtimeSinceStartup;
		lobby.StartCoroutine(lobby.Create_Room(PlayerPrefsWrapper.GetString("gameTrack")));
		while (!PhotonNetwork.inRoom && Time.realtimeSinceStartup - start < timeout)
		{
			yield return new WaitForSeconds(0.2f);
		}
		sender.SendMessage(PhotonNetwork.inRoom ? onSucceed : onFailed, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	public static void Create(GameObject sender, string onFinishCall, string onFailCall)
	{
		ButtonMultiplayerCreate createButton = sender.AddComponent<ButtonMultiplayerCreate>();
		createButton.sender = sender;
		createButton.onSucceed = onFinishCall;
		createButton.onFailed = onFailCall;
		createButton.StartCoroutine(createButton.create());
	}
}

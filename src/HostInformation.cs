using UnityEngine;

/// <summary>
/// Data of one host row in the host list: the master server's entry and the track it runs.
/// MultiplayerUpdateHostIcon.Fix draws the row from it.
/// </summary>
public class HostInformation : MonoBehaviour
{
	public HostData hostData;
	public string level;
}

using UnityEngine;

/// <summary>
/// A track entry (index into the tracks list) of the track screen, linked to its left and right
/// neighbours for keyboard moves. Choosing it stores the track as "gameTrack".
/// </summary>
public class TrackButton : MonoBehaviour
{
	public int index;
	public TrackButton left;
	public TrackButton right;

	void OnClick()
	{
		TrackListData list = TrackListData.Get();
		if (list == null || index < 0 || index >= list.tracks.Length)
		{
			Debug.LogError("TrackButton wrong track data");
			return;
		}
		PlayerPrefsWrapper.SetString("gameTrack", list.tracks[index].name);
		PlayerPrefsWrapper.SetString("scene", list.tracks[index].name);
	}
}

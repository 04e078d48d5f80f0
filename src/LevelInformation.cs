using UnityEngine;

/// <summary>
/// A track (or path) entry; its object's name is the track's scene name. loadLevelInfoData shows
/// the track's readable name on the entry's label. Choosing an unlocked track (click or radio
/// activation) stores it as the track to play ("gameTrack" and "scene").
/// </summary>
public class LevelInformation : MonoBehaviour
{
	public int trackIndex;
	public bool isLocked;
	public TrackData data;

	public void loadLevelInfoData()
	{
		TrackListData list = TrackListData.Get();
		data = null;
		if (list != null && list.tracks != null)
		{
			foreach (TrackData t in list.tracks)
			{
				if (t.name == name)
					data = t;
			}
		}
		if (data == null)
			return;
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = data.readableName;
	}

	void OnClick()
	{
		choose();
	}

	void Activate()
	{
		choose();
	}

	void choose()
	{
		// Path entries (no track data) are stored by telvabex_pathdriftSetter instead.
		if (isLocked || data == null)
			return;
		PlayerPrefsWrapper.SetString("gameTrack", name);
		PlayerPrefsWrapper.SetString("scene", name);
	}
}

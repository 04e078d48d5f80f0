using UnityEngine;

/// <summary>
/// The garage's photo director: while it exists the garage's buy buttons and the news gestures
/// are ignored; SnapShotMode is on while the GUI is hidden for a photo.
/// </summary>
public class DirectorGarage : MonoBehaviour
{
	public static DirectorGarage instance;

	public bool SnapShotMode;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}

using UnityEngine;

/// <summary>
/// Tells its object "OnLayoutChanged" with the screen's aspect (width / height) at start and
/// whenever the aspect changes.
/// </summary>
public class UILayout : MonoBehaviour
{
	private float aspect = -1f;

	void Update()
	{
		if (Screen.height <= 0)
			return;
		float a = (float)Screen.width / Screen.height;
		if (Mathf.Approximately(a, aspect))
			return;
		aspect = a;
		SendMessage("OnLayoutChanged", aspect, SendMessageOptions.DontRequireReceiver);
	}
}

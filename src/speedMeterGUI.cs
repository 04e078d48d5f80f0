using UnityEngine;

/// <summary>
/// The speedometer on a car: shows speedValue on speedLabel and turns the needle with rpmValue
/// (0 at minAngle, maxRpm at maxAngle).
/// </summary>
public class speedMeterGUI : MonoBehaviour
{
	public int speedValue;
	public int rpmValue;

	public UILabel speedLabel;
	public Transform needle;
	public float maxRpm = 80f;
	public float minAngle = 0f;
	public float maxAngle = -270f;

	void Update()
	{
		if (speedLabel != null)
			speedLabel.text = speedValue.ToString();
		if (needle != null)
		{
			float t = Mathf.Clamp01(rpmValue / maxRpm);
			needle.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(minAngle, maxAngle, t));
		}
	}
}

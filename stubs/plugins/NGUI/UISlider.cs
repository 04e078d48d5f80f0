// Stands in for NGUI's UISlider, written from the game's calls: it keeps a value from 0 to 1 (snapped to
// numberOfSteps when that is 2 or more) and, when the value changes, sends functionName with the new value to
// eventReceiver. The bar is not drawn.
using UnityEngine;

public partial class UISlider : MonoBehaviour
{
	public static UISlider current;

	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			if (numberOfSteps < 2) return rawValue;
			return Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
		}
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before == after || eventReceiver == null || string.IsNullOrEmpty(functionName)) return;
			current = this;
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}

// Stands in for NGUI's UISlider's key handling: while selected, the left and right arrow keys move the value by one
// step (an eighth when the slider has no steps), as a player nudges a slider without dragging it.
using UnityEngine;

public partial class UISlider
{
	void OnKey(KeyCode key)
	{
		float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		if (key == KeyCode.LeftArrow) sliderValue = rawValue - step;
		else if (key == KeyCode.RightArrow) sliderValue = rawValue + step;
	}
}

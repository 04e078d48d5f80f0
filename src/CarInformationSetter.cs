/*
 * Receives the selected car object and copies its CarInformations name and three stat values onto
 * a label and three progress bars; the colored name is used whenever it is non-empty.
 */
using UnityEngine;

public class CarInformationSetter : MonoBehaviour {

	public	UILabel			name;
	public	progressBarGUI 	handling;
	public	progressBarGUI 	topSpeed;
	public	progressBarGUI	acceleration;

	void Start () {
	}
	
	void OnSelectItem(GameObject car)
	{
		CarInformations ci = car.GetComponent<CarInformations>();
		if (ci) {
			if (string.IsNullOrEmpty(ci.coloredName))
				name.text = ci.carName;
			else
				name.text = ci.coloredName;
			handling.progress = ci.handling;
			topSpeed.progress = ci.topSpeed;
			acceleration.progress = ci.acceleration;
		}
	}

}

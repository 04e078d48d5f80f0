/*
 * Shows a label for onScreenTime seconds after its text changes, then hides the object and clears
 * the text.
 */
using UnityEngine;

public class TimerLabel : MonoBehaviour {
	
	public UILabel label;
	public float onScreenTime = 2.0f;
	public void Set(string value)
	{
		if (label == null)
			label = GetComponent<UILabel>();
		// Repeating the same text does not extend the display time.
		if (label.text == value)
		{
			return;
		}
		
		label.text = value;
		elapsedTime = onScreenTime;
		gameObject.SetActive(true);
	}
	
	float elapsedTime; 
	// Use this for initialization
	void Start () {
		if(label == null)
			label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		elapsedTime -= Time.deltaTime;

		if (elapsedTime <= 0)
		{
			gameObject.SetActive(false);
			label.text = string.Empty;
		}
	}
}

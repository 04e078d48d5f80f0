/*
 * Shows a five-second countdown panel for a car and then plays the ad playlist. StartTimer resets
 * the countdown, activates the panel and binds carButton to the grid found in the garage scene.
 * Update drains remainingTime every frame for the progress bar, but it refreshes the label and
 * checks for the end only once per interval. At the end, FinishTimer shows the ads and destroys
 * the panel, while Close destroys it without showing ads.
 */
using UnityEngine;

public class AdsPlaylist : MonoBehaviour {

	public UILabel textLabel;
	public CarButton carButton;
	public progressBarGUI progressBar;

	private bool startTimer = false;
	
	private float elapsed = 0f;
	
	private float interval = 1f;
	
	private float totalTime = 5f;
	private float remainingTime = 5f;

	private string carId;

	// Use this for initialization
	void Start () {
	}

	public void StartTimer(string cId) {
		carId = cId;
		gameObject.SetActive(true);
		startTimer = true;
		totalTime = 5;
		remainingTime = 5;
		textLabel.text = ((int) remainingTime).ToString ();
		// remainingTime equals totalTime here, so the bar always starts at 100.
		float prc = (remainingTime / totalTime) * 100;
		progressBar.progress = (int)prc;

		//setup carButton
		GameObject canvas = GameObject.Find ("_Inst_GarageScene");
		if (canvas != null) {
			GameObject carview = utiles.findChildByName(canvas, "carView", false);
			UIGridSelected grid = utiles.findChildByName<UIGridSelected>(carview, "camera", false);
			if (grid != null) {
				carButton.grid = grid;
				carButton.SetCar(cId);
			}
		}
		
	}

	public void FinishTimer() {
		startTimer = false;
		AdManager.ShowAdPlaylist ();
		Destroy (gameObject);
	}

	public void Close() {
		Destroy (gameObject);
	}

	// Update is called once per frame
	void Update () {
		if (!startTimer) {
			return;
		}
		remainingTime -= Time.deltaTime;
		progressBar.progress = (int)((remainingTime / totalTime) * 100);


		elapsed += Time.deltaTime;
		if (elapsed >= interval) {
			elapsed = 0f;
		} else {
			return;
		}

		UpdateTimer ();
	}

	void UpdateTimer() {
		if (remainingTime <= 0) {
			FinishTimer ();
			return;
		}

		// Ceil rounds a fractional time up, so 4.3 seconds shows as 5.
		textLabel.text = (((int) Mathf.Ceil(remainingTime))).ToString();
	}

	void OnDestroy() {
	}

}

/*
 * On start, compares QualityManager.DeviceQuality with the threshold quality. A device strictly
 * above it activates hdObjects and deactivates sdObjects; otherwise the reverse happens. Null
 * entries are skipped.
 */
using UnityEngine;

public class SetQuality : MonoBehaviour {

	public int quality = 50;
	public GameObject[] hdObjects;
	public GameObject[] sdObjects;
	
	// Use this for initialization
	void Start () {
		setQuality();
	}
	
	void setQuality(){
		// The comparison is strict: with quality 50, a device quality of exactly 50 gets the SD
		// set.
		if(QualityManager.DeviceQuality > quality){
			for (int i = 0; i < hdObjects.Length; i++) {
				if(hdObjects[i] == null)
					continue;
				hdObjects[i].SetActive(true);
			}
			for (int i = 0; i < sdObjects.Length; i++) {
				if(sdObjects[i] == null)
					continue;
				sdObjects[i].SetActive(false);
			}
		}else{
			for (int i = 0; i < hdObjects.Length; i++) {
				if(hdObjects[i] == null)
					continue;
				hdObjects[i].SetActive(false);
			}
			for (int i = 0; i < sdObjects.Length; i++) {
				if(sdObjects[i] == null)
					continue;
				sdObjects[i].SetActive(true);
			}
		}
	}
}

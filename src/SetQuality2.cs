/*
 * Switches object groups by device quality using a list of ranges, each with its own threshold.
 * setQuality first deactivates every range, then activates at most one range.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class QualityRange {
	public GameObject[] Objects;
	public int Quality;
}

public class SetQuality2 : MonoBehaviour {

	public List<QualityRange> Ranges;
	
	// Use this for initialization
	void Start () {
		setQuality();
	}
	
	void enableObjects(QualityRange range) {
		for (int i = 0; i < range.Objects.Length; i++) {
			if(range.Objects[i] == null)
				continue;
			range.Objects[i].SetActive(true);
		}
	}
	
	void disableObjects(QualityRange range) {
		for (int i = 0; i < range.Objects.Length; i++) {
			if(range.Objects[i] == null)
				continue;
			range.Objects[i].SetActive(false);
		}
	}
	
	void disableAllExcept(QualityRange range) {
		for (int i = 0; i < Ranges.Count; ++i) {
			if (Ranges[i] == range)
				continue;
			disableObjects(Ranges[i]);
		}
	}
	
	public void setQuality() {
		for (int i = 0; i < Ranges.Count; ++i) {
			QualityRange range = Ranges[i];
			
			disableObjects(range);
		}
		
		// Scans from the end of the list and enables only the first range whose Quality is below
		// DeviceQuality. Example: thresholds 0, 40, 80 and device 60 enable the 40 range. If none
		// qualify, everything stays off.
		for (int i = Ranges.Count - 1; i >= 0; --i) {
			QualityRange range = Ranges[i];
			if ( QualityManager.DeviceQuality > Ranges[i].Quality ) {
				enableObjects(range);
				
				break;
			}
		}
	}
}

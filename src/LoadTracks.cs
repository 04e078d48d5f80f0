/*
 * Builds one menu entry per TrackListData track by instantiating each track's prefab from
 * Resources under this object, then fills in its level info.
 */
using UnityEngine;



/// <summary>
/// Initialize Levels Scripts
/// </summary>
public class LoadTracks : MonoBehaviour {
	
	public string trackFile = "tracksList"; 
	
	void Start() {
		// Load Creator Scripts
		TrackListData tracksList = TrackListData.Instance;
		
		int i=0;
		foreach (TrackData t in tracksList.tracks) {
					
			GameObject trackPrefab = (GameObject) Resources.Load(t.trackPrefab);
	        GameObject track = (GameObject) Instantiate(trackPrefab);
			
			//Hold Transform values
			Vector3 scale = track.transform.localScale;
			Vector3 position = track.transform.localPosition;
			
			// Setting parent keeps world values and changes the local ones, so the prefab's local
			// scale and position are saved above and restored below.
			track.transform.parent = transform;
			
			//Apply transform back
			track.transform.localScale =  scale;
			track.transform.localPosition = position;
			
			UIRadioButton rButton = track.GetComponent<UIRadioButton>();
			
			if(Application.loadedLevelName == "career_menu"){
				rButton.trigger = UIRadioButton.Trigger.None;	
			}
			
			LevelInformation info = track.GetComponent<LevelInformation>();
			info.name = t.name;
			// i counts loop passes, so trackIndex matches the track's position in the tracks
			// array.
			info.trackIndex = i;
			info.loadLevelInfoData();
			
			UIPanel uiPanel =track.GetComponent<UIPanel>();
			if(uiPanel){
				DestroyImmediate(uiPanel);
			}
			
			//activate the first one
			if(i==0){
				// Only the first entry gets Activate, and having no receiver is allowed.
				track.SendMessage("Activate",SendMessageOptions.DontRequireReceiver);	
			}
			
					
			i+=1;
		}
								
	}	
	
}

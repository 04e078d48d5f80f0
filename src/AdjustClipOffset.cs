/*
 * Each frame, reads the height of the object tagged "MainCamera" and picks a clip-plane offset for
 * the MirrorReflection on this object. It finds the pair of neighbouring heightClipRange entries
 * that brackets that height and interpolates between their offsets. If no camera is found, height
 * 0 is used. The result is written to m_ClipPlaneOffset.
 */
using UnityEngine;

// Use this script to adjust the clipPlane offset parameter in MirrorReflection script based on player height

[ExecuteInEditMode]
public class AdjustClipOffset : MonoBehaviour {
	
	private MirrorReflection m_mirrorReflection;
	
	private Transform mainCameraTransform;
	
	/// <summary>
	/// One table point. The entries are read as sorted by ascending height. The first and last
	/// entries also set the range used when no pair brackets the height.
	/// </summary>
	[System.Serializable]
	public class HeightClipOffset {
		public float height;
		public float clipOffset;
	}
	
	public HeightClipOffset[]	heightClipRange;
	
	// Height values changed to prevent really bad performance
	float minReflectHeight = -20.0f;
	float maxReflectHeight = 20.0f;
	
	// Clip offset values changed to prevent really bad performance
	float minClipOffset = -3.56f;
	float maxClipOffset = 54.9f;
	
	void  Awake (){

		m_mirrorReflection = GetComponent<MirrorReflection>();
		GameObject mainCamObj = GameObject.FindGameObjectWithTag("MainCamera");
		
		if (mainCamObj) {
			mainCameraTransform = mainCamObj.transform;
		}
		
	}
	
	void  Update (){
		
		float currentHeight = mainCameraTransform ? mainCameraTransform.position.y : 0.0f;
		
		if(heightClipRange != null && heightClipRange.Length > 0) {
			
			minReflectHeight = heightClipRange[0].height;
			maxReflectHeight = heightClipRange[heightClipRange.Length - 1].height;
			
			minClipOffset = heightClipRange[0].clipOffset;
			maxClipOffset = heightClipRange[heightClipRange.Length - 1].clipOffset;
			
		}
		
		if(heightClipRange.Length > 1) {
			
			for(int i = 0; i < heightClipRange.Length; i++) {
				
				// The first neighbouring pair whose heights enclose the current height wins. A
				// height equal to a shared boundary picks the lower pair.
				if(i+1 < heightClipRange.Length && currentHeight >= heightClipRange[i].height && currentHeight <= heightClipRange[i+1].height) {
					
					minReflectHeight = heightClipRange[i].height;
					maxReflectHeight = heightClipRange[i+1].height;
					
					minClipOffset = heightClipRange[i].clipOffset;
					maxClipOffset = heightClipRange[i+1].clipOffset;
					
					break;
				}
			}
		}	
		
		float targetClipAmount = 0.0f;
		
		// Heights outside the range clamp to the end offsets. For example, with heights -20 and
		// 20, a camera at 0 gives val 20 and range 40, so the offset is halfway. A camera at -30
		// gives val 0, which is the min offset. A camera at 30 gives val equal to range, which is
		// the max offset.
		float val = currentHeight - Mathf.Min(currentHeight, minReflectHeight);
		float range = Mathf.Max(currentHeight, maxReflectHeight) - Mathf.Min(currentHeight, minReflectHeight);
		
		if(range != 0.0f) {
		  targetClipAmount = val / range;	
		}
		
		float clipAmount = Mathf.Lerp(minClipOffset, maxClipOffset, targetClipAmount);
		
		// Apply new clip offset value
		if(m_mirrorReflection)
			m_mirrorReflection.m_ClipPlaneOffset = clipAmount;
	}
}

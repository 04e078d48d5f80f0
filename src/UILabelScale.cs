/*
 * Each frame, multiplies the object's local scale by TargetWidth over the label's text width. If
 * that scale's y component would exceed MaxHeight, it uses MaxHeight over the text height instead.
 * Nothing happens until both targets are positive.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelScale : MonoBehaviour {

    UILabel label;

    public float TargetWidth;
    public float MaxHeight;

    public Vector3 debugSize;

    void Awake() {
        label = GetComponent<UILabel>();
        debugSize = label.TextSize;
    }

    void Update() {

        if (TargetWidth <= 0)
		return;

        if (MaxHeight <= 0)
		return;
            
        debugSize = label.TextSize;
		
        float s1 = TargetWidth / debugSize.x; 		
		float s2 = MaxHeight / debugSize.y; 		
		
		Vector3 sss1 = transform.localScale * s1;
		Vector3 sss2 = transform.localScale * s2;
		
		if ( sss1.y > MaxHeight)
			transform.localScale = sss2;
		else
			transform.localScale = sss1;
    }
}

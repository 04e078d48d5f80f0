/*
 * Each frame, when hideOnTouchEnded is on, tints the GUI texture visibleColor while the pointer is
 * over it and hiddenColor otherwise. Start uses this object's own GUITexture if none is assigned.
 */
using UnityEngine;

public class HideUnhide : MonoBehaviour {
	public GUITexture guiTexture;
	public bool hideOnTouchEnded = false;
	public Color hiddenColor;
	public Color visibleColor;
	// Use this for initialization
	void Start () {
		if (!guiTexture) guiTexture = (GUITexture)GetComponent("GUITexture");
	}
	
	// Update is called once per frame
	void Update () {
		if (hideOnTouchEnded)
		{
			if(guiTexture.HitTest ((new Vector3(Input.mousePosition.x,Input.mousePosition.y,Input.mousePosition.z))))
			{
				guiTexture.color = visibleColor;
			}
			else
			{
				guiTexture.color = hiddenColor;
			}
		}
	}
}

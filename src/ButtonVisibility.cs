/*
 * Hides every direct child of this object on Start and shows them again when this object gets a
 * mouse-down event.
 */
using UnityEngine;

public class ButtonVisibility : MonoBehaviour {
	
	public bool shouldHide;
	
	void Start()
	{
		hideButton(true);
	}
	
	void OnPress (bool isPressed)
	{
	}
	void OnHover (bool isOver)
	{
	}
	
	void OnMouseDown() {
			hideButton(false);
	}
	
	void hideButton(bool flag)
	{
		if(flag)
		{
			// Only direct children are switched; deeper descendants follow their parent's active
			// state.
			foreach (Transform child in transform)
			{
				child.gameObject.active = false;
			}
		}
		else
		{
			foreach (Transform child in transform)
			{
				child.gameObject.active = true;
			}
		}
	}
}

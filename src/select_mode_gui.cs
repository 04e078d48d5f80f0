/*
 * Adds keyboard control to a mode-selection grid. A or Left Arrow and D or Right Arrow move the
 * selection to the selected ModeButton's left or right neighbour, and Return sends OnClick to the
 * selected object.
 */
using UnityEngine;

public class select_mode_gui : MonoBehaviour
{
	public UIGridSelected grid;
	// Use this for initialization
	void Awake ()
	{
	}
	private T getSelected<T> () where T:Component
	{
		GameObject t;
		t=grid.Selected;
		if(t!=null){
			return t.GetComponent<T>();
		}
		return null;
	}
	void Update ()
	{

		if(Input.GetKeyDown (KeyCode.A)||Input.GetKeyDown (KeyCode.LeftArrow)){

			ModeButton t;
			t=getSelected<ModeButton>();
			// A missing neighbour leaves the selection where it is.
			if(t!=null &&t.left!=null){
				grid.Selected=t.left.gameObject;
			}
		}else if(Input.GetKeyDown (KeyCode.D)||Input.GetKeyDown (KeyCode.RightArrow)){
		
			ModeButton t;
			t=getSelected<ModeButton>();
			if(t!=null &&t.right!=null){
				grid.Selected=t.right.gameObject;
			}
		}else 
			if(Input.GetKeyDown (KeyCode.Return)){
			UICamera.selectedObject=null;	
			grid.Selected.SendMessage("OnClick");
		}
	}
}

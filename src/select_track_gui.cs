/*
 * Adds keyboard control to a track-selection grid. A or Left Arrow and D or Right Arrow move the
 * selection to the selected TrackButton's left or right neighbour, and Return sends OnClick to the
 * selected object.
 */
using UnityEngine;

public class select_track_gui : MonoBehaviour
{
	public UIGridSelected grid;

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
			
			TrackButton t;
			t=getSelected<TrackButton>();
			// A missing neighbour leaves the selection where it is.
			if(t!=null &&t.left!=null){
				grid.Selected=t.left.gameObject;
			}
		}else if(Input.GetKeyDown (KeyCode.D)||Input.GetKeyDown (KeyCode.RightArrow)){
			
			TrackButton t;
			t=getSelected<TrackButton>();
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

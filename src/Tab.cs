/*
 * A clickable tab that reports itself to its parent: on click, or on enable when activateOnStart
 * is set, it sends "Activate" with itself to the parent transform.
 */
using UnityEngine;

public class Tab : MonoBehaviour {
	[HideInInspector]
	public Transform icon;
	[HideInInspector]
	public Transform icon_d;

	public bool activateOnStart;
	public Transform activateObject;
	public Transform[] activateObjects;

	/// <summary>
	/// Each tab starts with its icon child shown and its icon_d child hidden; either child may be
	/// missing.
	/// </summary>
	void Awake(){
		icon = transform.FindChild("icon");
		icon_d = transform.FindChild("icon_d");

		if(icon != null)
			icon.gameObject.SetActive(true);
		if(icon_d != null)
			icon_d.gameObject.SetActive(false);
	}

	// Use this for initialization
	void OnEnable () {
		if(activateOnStart){
			OnClick();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Icons are looked up again while null. SendMessage needs a receiver, so the parent must have
	/// an Activate method or Unity logs an error.
	/// </summary>
	void OnClick(){
		if(this.icon == null){
			this.icon = transform.FindChild("icon");
		}
		if(this.icon_d == null){
			this.icon_d = transform.FindChild("icon_d");
		}
		transform.parent.SendMessage("Activate", this);
	}
}

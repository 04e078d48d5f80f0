using UnityEngine;

public class BindMessageKey : MonoBehaviour 
{
	[HideInInspector]
	public string actionKey;
	public GameObject sender;
	public string method;
	// Use this for initialization
	void Start () 
	{
	
	}	
	
	// Update is called once per frame
	void Update () 
	{
		// Fires on the frame the key bound to actionKey goes down; the message goes to sender,
		// else to this object.
		if( XInput.instance!=null && Input.GetKeyDown(XInput.instance.GetKeyFor(actionKey)) )
		{
			if( sender!=null)
			{
				sender.SendMessage( method );
			}
			else
			{
				gameObject.SendMessage(method );	
			}
		}
	}
}

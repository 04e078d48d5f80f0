/*
 * Holds the tiger's current task and a string event queue that clickable parts append to and that
 * the task reads each frame.
 */
using System.Collections.Generic;

using UnityEngine;

public class Tiger : MonoBehaviour
{
	private TigerTask behaviour;
	public List<string> Events = new List<string>();

	public TigerTask Behaviour
	{
		get
		{
			return behaviour;
		}
		set
		{
			// Reassigning the same task does nothing; a new one gets this Tiger as owner and is
			// started at once with no caller.
			if (behaviour != value) {
				behaviour = value;
				behaviour.Owner = this;
				behaviour.Start(null);
			}
		}
	}
	
	void Start()
	{
		Behaviour = new TigerBehaviour();
	}

	void Update()
	{
		behaviour.Update();
	}
}

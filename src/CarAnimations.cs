/*
 * Fires door triggers on the first child Animator: offline, Start opens the door, and a
 * Photon-instantiated car closes it instead. Each method finds the Animator lazily and does
 * nothing if there is none.
 */
using UnityEngine;

public class CarAnimations : MonoBehaviour 
{
	Animator animator = null;

	bool shouldStartOnAwake = true;

	void Start()
	{
		// For single player mode, check if not connected:
		if(PhotonNetwork.connected == false)
		{
			if (animator == null) animator = GetComponentInChildren<Animator>();
			
			if (shouldStartOnAwake)
				StartAnimation();	
		}
	}

	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		if (animator == null) animator = GetComponentInChildren<Animator>();
		
		if (animator)
			animator.SetTrigger("closeDoor");
	}

	public void StartAnimation()
	{
		if (animator == null) animator = GetComponentInChildren<Animator>();
		
		if (animator)
			animator.SetTrigger("openDoor");
	}

	public void EndAnimation()
	{
		if (animator == null) animator = GetComponentInChildren<Animator>();
		
		if (animator)
			animator.SetTrigger("closeDoor");
	}
}

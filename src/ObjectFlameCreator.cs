/*
 * While onFire, fires a flame effect each time the object has moved more than creationDist from
 * the last recorded point. The flame instance is created on first use.
 */
using UnityEngine;

public class ObjectFlameCreator : MonoBehaviour {
	public bool onFire;
	public BackedSkinnedFlame instance;
	public CarWheel carWheel;
	public float creationDist = 1.0f;
	private Vector3 lastOnFirePos = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		if(!onFire)
			return;

		var distance = Vector3.Distance(transform.position, lastOnFirePos);
		if(distance > creationDist)
		{
			// Since lastOnFirePos starts at zero, the first move only records a position without
			// placing a flame.
			if(lastOnFirePos != Vector3.zero)
			{
				if(instance == null)
				{
					instance = BackedSkinnedFlame.CreateInstance();
				}
				Vector3 atPos = transform.position;
				// The point is lowered by half of the wheel radius plus half the suspension
				// distance. For example, radius 0.4 and suspension 0.2 give (0.4 + 0.1) × 0.5 =
				// 0.25 down.
				Vector3 wheelAdjustment = Vector3.down * (carWheel.getWheelCollider().radius + carWheel.getWheelCollider().suspensionDistance*0.5f)*0.5f;

				instance.FireItUp(atPos + wheelAdjustment);
			}
	
			lastOnFirePos = transform.position;
		}

	}
}

/*
 * Turns this object toward target; the turn rate restarts at zero on every enable or disable and
 * climbs by 0.1 per second up to maxSpeed.
 */
using UnityEngine;

public class LookAtForHover : MonoBehaviour
{
	public Transform target;
	
	public float speed = 1f;
	
	public float maxSpeed = 1f;
	
	private Transform mTrans;

	void OnEnable()
	{
		speed = 0.0f;
	}
	
	void OnDisable()
	{
		speed = 0.0f;
	}
		
	void Start () { mTrans = transform; }
	
	// Update is called once per frame
	void Update ()
	{
		if (target != null)
		{
			speed = Mathf.MoveTowards(speed, maxSpeed, Time.deltaTime*0.1f);
			
			Vector3 dir = (target.position - mTrans.position);
			float mag = dir.magnitude;
	
			// Skipped when the object is almost at the target, since LookRotation needs a nonzero
			// direction.
			if (mag > 0.001f)
			{
				Quaternion rot = Quaternion.LookRotation(dir);
				// The Slerp fraction is speed times deltaTime, clamped to 0..1; for example, speed
				// 0.5 at 0.02 s moves 1% of the way.
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, rot, Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}

/*
 * When attached to the player's car, copies this car's damping and camera Y and Z position into
 * the session's look-at camera once at start. On any other car it changes nothing.
 */
using UnityEngine;

public class CamSmoothLookAtFromPosOverride : MonoBehaviour {
	//damping
	public float Damping = 6;
	public float PositionZ = -8.5f;
	public float PositionY = 2f;
	
	GameSession session ;
	
	// Use this for initialization
	void Start () {
		session = GameSession.instance;
		if(session.PlayerCar == gameObject)
		{
			session.camLookAt.damping = Damping;
			session.camLookAt.positionZ = PositionZ;
			session.camLookAt.positionY = PositionY;
		}
		Debug.LogError("================================= check this");
	}
}

/*
 * Switches between the high and low detail interior and steering models, and shows the in-car
 * speedometer with the high set; Start hides the high set. ReTarget points coneDir at the
 * ChangeTarget target if there is one, otherwise at the ball during a football game, otherwise at
 * the session's next cone or at nothing.
 */
using UnityEngine;

public class CarInterior : MonoBehaviour 
{
	public GameObject Interior_hi;
    public GameObject Interior_lo;
	public GameObject steering_hi;
    public GameObject steering_lo;
	public GameObject incarSpeedometer;

	public LookAtTheTarget coneDir;
	
	GameSession session;

	void Start () 
	{
		session = GameSession.instance;
		ShowInterior (false);
	}

	public void ReTarget() 
	{
		if (ChangeTarget.instance != null && ChangeTarget.instance.Target != null) {
			coneDir.target = ChangeTarget.instance.Target.transform;
		} else if(FootballGameController.Instance != null) {
            coneDir.moveSpeed = 5;
            coneDir.target = NetworkBall.MyBall.transform;
		} else {
			coneDir.target = session.nextCone != null ? session.nextCone.transform : null;
		}
	}
	
    public void ShowInterior(bool show) 
	{
		// Each part is optional, and unassigned parts are skipped.
		if (Interior_hi){
			Interior_hi.SetActive (show);
        }
        if (Interior_lo){
			Interior_lo.SetActive (!show);
        }
		if (steering_hi){
			steering_hi.SetActive (show);
        }
        if (steering_lo){
			steering_lo.SetActive (!show);
        }  
		if (incarSpeedometer) {
			incarSpeedometer.SetActive (show);
		}	
	}
}

using UnityEngine;

public class Airborne : MonoBehaviour
{
    GameObject main;
    CarControl carControl;
	NetworkRigidbody nbody;
	GameSession session;
	public float rigidVelocity;
    //the 1f in TimeOffset is how long it trakes before the airtime is damped
	public float timeOffset = 1f;
	// we don't want a car that is slideing on the ground accruing airtime like crazy so use this to shut it off
	float tempElapsed;

	public bool isAirborne;
    public float totalAirtime;
	public float currentAirTime;
	private Vector2 vel;
	public float speed;
	void Awake()
	{
		carControl = GetComponent<CarControl>();
		nbody = GetComponent<NetworkRigidbody>();
		main = GameObject.Find("MAIN");
	}
	void Start()
	{
		session = GameSession.instance;
	}
	void Update ()
	{
        if (carControl == null)
        {
            return;
        }

		if(RelayGUIInput.instance != null && session.isGameOver)
		{
			return;
		}

		Vector3 v = rigidbody.velocity;
		v.y = 0;

		vel.x = Vector3.Dot(v, transform.forward);
		vel.y = Vector3.Dot(v, transform.right);

		speed = vel.magnitude;

		// check the grounded state of all 4 wheels
		if (carControl.grounded)
		{
			valid = true;
		}
		// Becomes valid again only after touching the ground, so a collision in mid-air ends the
		// jump until the car lands. Slow drift under 1 unit/s never counts.
		if (!carControl.grounded && speed > 1 && valid)
		{
			if(!isAirborne)
			{
				// get the time elapsed 
				currentAirTime = 0f;
                //the timeOffset is how long it trakes before the airtime is damped
                tempElapsed = -timeOffset;
				isAirborne = true;
			}

			tempElapsed += Time.deltaTime;
			
			if (tempElapsed > 0)
			{
				currentAirTime = tempElapsed;
			}
		}
		else
		{
			if (isAirborne)
			{
				saveTime();
			}
		}
	}

	private bool valid;

	void OnCollisionEnter(Collision col)
	{

        if (isAirborne) {

            valid = false;

			saveTime();

        }
    }
	/// <summary>
	/// Reports only positive airtime, then resets for the next jump.
	/// </summary>
	void saveTime()
	{
		if (currentAirTime > 0) {
			GameData.AirTime(currentAirTime);
		}

		totalAirtime += currentAirTime;
		currentAirTime = 0;
        tempElapsed = -timeOffset;
		isAirborne = false;
	}
	
	/// <summary>
	/// Adds an unfinished jump; calling this twice during the same jump counts it twice.
	/// </summary>
	public float getFinalScore()
	{
		if (currentAirTime > 0) {
			totalAirtime += currentAirTime;
		}
		
		return totalAirtime;
	}

}

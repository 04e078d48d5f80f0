using UnityEngine;

//Put this script on a car, and its speed is shown on the speedometer found among the car´s children. Speedo must have speedMeterGUI script!
public class AttachSpeedo : MonoBehaviour 
{
	private speedMeterGUI speedoMeter;
	private CarSound carSound;
	public float speed;

	private void CleanNumberPlates()
	{
		FocusAreaClass[] plates = gameObject.GetComponentsInChildren<FocusAreaClass>();
		for (int i=0; i<plates.Length; i++)
		{
			Collider platesCollider = plates[i].transform.parent.collider;
			if (platesCollider) Destroy (platesCollider);
			DestroyObject (plates[i].gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Cars with AI4EdyVehiclePhysics get number plates linked instead and lose this component,
		// so no speedo is driven for them.
		if (GetComponent<AI4EdyVehiclePhysics>()) 
		{
			NumbersPlatesPrefabs plates = FindObjectOfType(typeof(NumbersPlatesPrefabs)) as NumbersPlatesPrefabs;
			if (plates) plates.LinkToCar(gameObject,"Abu Dhabi","F","21997");
			Destroy(this);
			return;
		}
		
		else if (PhotonNetwork.connected && !GetComponent<Photon.MonoBehaviour>().photonView.isMine)
		{
			// Remote Photon copies stop updating, so only the owning client drives its speedo.
			enabled = false;
			return;
		}

		speedoMeter = GetComponentInChildren<speedMeterGUI>();

		if (speedoMeter != null)
			speedoMeter.speedValue = 0;
		
		else
			Debug.Log("Speedo script is null...");

		carSound = GetComponent<CarSound>();
	}
	
	// Update is called once per frame
	void Update () 
	{

		Vector2 velo = Vector2.zero;
		// Only the forward and sideways parts count, so vertical speed is ignored; m/s times 3.6
		// gives km/h, e.g. 10 m/s shows 36.
		velo.x = Vector3.Dot(rigidbody.velocity, transform.forward);
		velo.y = Vector3.Dot(rigidbody.velocity, transform.right);
		speed = velo.magnitude * 3.6f;

		if( PhotonNetwork.isMasterClient || Network.isClient) {
			if (!GetComponent<Photon.MonoBehaviour>().photonView.isMine) {
				return;
			}
		}
		if (speedoMeter != null) {
			speedoMeter.speedValue = (int)speed;
			if (carSound != null) {
				// The readout is engine RPM in hundreds, e.g. 6500 rpm shows 65.
				speedoMeter.rpmValue = (int)(  (carSound.engineRPM / 100) * 1.0f);
			}
		}
	}
}

/*
 * Drives a drone-style camera around targetCar. Start loads a joystick control prefab, finds its
 * two joysticks and hides it. EnableDrone puts the camera at the car's Drone child (or the car
 * itself), then tweens it to startPosition while it looks at the car; OnFinishLaunch then shows
 * the controls and turns on joystick-driven physics. Update turns the right stick into relative
 * torque and the left stick into relative force on the rigidbody, and hands rotation back to
 * LookAtForHover once the stick is released and the spin has nearly stopped. startPosition and
 * targetCar must be assigned before EnableDrone.
 */
using UnityEngine;
using System.Collections;

public class HoverCem : MonoBehaviour 
{	
	private GameObject hoverControls;
	private string _hoverControlPrefab = "HoverControls";
	/// <summary>
	/// The joystick paths are appended to "/" plus the instance name, so the instance must carry
	/// exactly the prefab name for GameObject.Find to reach them.
	/// </summary>
	private string _rightJoystick = "/Camera/Anchor - Right/Panel/Joystick";
	private string _leftJoystick = "/Camera/Anchor - Left/Panel/Joystick";
	
  	private Transform cameraTransform;
	private Transform cameraPivot;
	
	private bool doMovement;
	private bool doRotation;
	
	private UIJoystick moveJoystick;
	private UIJoystick rotateJoystick;
	
	public Vector2 movementSpeed;
	public Vector2 rotationSpeed;
	
	[HideInInspector()]public Transform startPosition;
	[HideInInspector()]public Transform targetCar;
	
	private bool isDroneOut = false;
	
	private bool shouldLookAt = true;
	
	private LookAtForHover lookAtTarget;
	
	private bool tweenInProgress;
	
	private void Awake()
	{
		// The look-at starts disabled so it does not turn the camera before a launch.
		lookAtTarget = GetComponent<LookAtForHover>();
		lookAtTarget.enabled = false;
		
		cameraTransform = transform;
		
		// A child named pivot is required; it stays hidden until EnableDrone shows it.
		cameraPivot = transform.FindChild("pivot");
		cameraPivot.gameObject.SetActive(false);
	}
	
	void  Start () {
		GameObject hoverControlsPrefab = (GameObject) Resources.Load(_hoverControlPrefab);
		if(hoverControlsPrefab)
		{
			hoverControls = (GameObject)Instantiate(hoverControlsPrefab, hoverControlsPrefab.transform.localPosition, hoverControlsPrefab.transform.localRotation);
			// Renaming drops Unity's "(Clone)" suffix, which the joystick paths below depend on.
			hoverControls.name = _hoverControlPrefab;
		}
		
		GameObject joystickObject = GameObject.Find("/"+hoverControls.name + _rightJoystick);
		if(joystickObject)
		{
			rotateJoystick = joystickObject.GetComponent<UIJoystick>();			
		}
		
		GameObject leftJoystickObject = GameObject.Find("/"+hoverControls.name + _leftJoystick);
		if(leftJoystickObject)
		{
			moveJoystick = leftJoystickObject.GetComponent<UIJoystick>();
		}
		
		// The controls are hidden only after the lookup, because GameObject.Find does not return
		// inactive objects.
		if(hoverControls){
			hoverControls.SetActive(false);
		}
	}
	
	public bool ShouldLookAt
	{
		get
		{
			return shouldLookAt;	
		}
		// Every assignment runs enableLookAt or disableLookAt, even when the value does not
		// change.
		set 
		{
			shouldLookAt = value;
			if(shouldLookAt)
			{
				enableLookAt();
			}
			else
			{
				disableLookAt();
			}
		}
	}
	
	public  void  EnableDrone () 
	{	
		// Only the first call launches with a tween; later calls go straight to OnFinishLaunch and
		// leave the camera where it is.
		if(!isDroneOut)
		{
			isDroneOut = true;
			
			Transform drone = targetCar.FindChild("Drone");
			if (drone != null)
			{
				cameraTransform.position = drone.position;
			}
			else
			{
				cameraTransform.position = targetCar.position;
			}
			
			// Only the rotation is copied here; the tween brings the camera to startPosition's
			// position.
			cameraTransform.localRotation = startPosition.localRotation;
			
			// Cube children stay hidden during the launch and are shown again in OnFinishLaunch.
			utiles.enableChildrenByName(cameraTransform, false, "Cube");
			
			lookAtTarget.target = targetCar;
			
			DoLaunchTween();
        }
		else
		{
			OnFinishLaunch();
		}	
		
		// The pivot is shown on both paths and hidden again by OnFinishLand.
		cameraPivot.gameObject.SetActive(true);
	}
	
	public  void  DisableDrone () 
	{
		// OnFinishLand runs at once, with no tween; the look-at is then re-enabled after
		// OnFinishLand has switched it off, so the camera keeps turning toward the car.
		OnFinishLand();
		lookAtTarget.enabled = true;
	}
	
	void enableLookAt()
	{
		// Disabling and then enabling the component runs LookAtForHover.OnEnable, which resets
		// speed to 0, so the turn ramps up from rest.
		cameraPivot.localRotation = Quaternion.Euler(0,0,0);
		cameraTransform.LookAt(targetCar);
		
		lookAtTarget.enabled = false;
		lookAtTarget.target = targetCar;
		lookAtTarget.speed = 1.0f;
		lookAtTarget.enabled = true;
		
		rotateJoystick.gameObject.SetActive(true);
	}
	
	void disableLookAt()
	{
		lookAtTarget.enabled = false;
		lookAtTarget.target = targetCar;
		lookAtTarget.speed = 0f;
		rotateJoystick.gameObject.SetActive(false);
	}
	
	void DoLaunchTween()
	{
		// While this is true, Update ignores the joysticks; the oncomplete callback clears it.
		tweenInProgress = true;
		Hashtable tweenParam = new Hashtable();
		tweenParam.Add("position", startPosition);
		tweenParam.Add("looktarget", targetCar);
		tweenParam.Add("time", 2);
		tweenParam.Add("easetype", iTween.EaseType.linear);
		tweenParam.Add("looptype", iTween.LoopType.none);
		// iTween calls OnFinishLaunch by name on this object after the 2-second move to
		// startPosition.
		tweenParam.Add("oncomplete", "OnFinishLaunch");
		iTween.MoveTo(gameObject, tweenParam);
	}
	
	void OnFinishLaunch()
	{
		hoverControls.SetActive(true);
		
		doMovement = true;
		doRotation = true;
		// This straightens the pivot, points the camera at the car and shows the rotate joystick.
		ShouldLookAt = true;
		
		utiles.enableChildrenByName(cameraTransform, true, "Cube");
		
		tweenInProgress = false;
	}
	
	void DoLandTween()
	{
		tweenInProgress = true;
		Hashtable tweenParam = new Hashtable();
		tweenParam.Add("position", targetCar);
		tweenParam.Add("time", 2);
		tweenParam.Add("easetype", iTween.EaseType.linear);
		tweenParam.Add("looptype", iTween.LoopType.none);
		tweenParam.Add("oncomplete", "OnFinishLand");
		iTween.MoveTo(gameObject, tweenParam);
	}
	
	void OnFinishLand()
	{
		hoverControls.SetActive(false);
		
		doMovement = false;
		doRotation = false;
		ShouldLookAt = false;
		
		cameraPivot.gameObject.SetActive(false);
		
		// Stops any tween still running on this object, such as a launch that DisableDrone cut
		// short.
		iTween.Stop(gameObject);
		
		tweenInProgress = false;
	}
	
	void doHover()
	{
		Hashtable tweenParam = new Hashtable();
		tweenParam.Add("amount", new Vector3(0,1,0));
		tweenParam.Add("time", 2);
		tweenParam.Add("easetype", iTween.EaseType.linear);
		tweenParam.Add("looptype", iTween.LoopType.pingPong);
		iTween.MoveBy(cameraPivot.gameObject, tweenParam);
	}
	
	void  Update () 
	{
		
		// Nothing happens until Start has found both joysticks.
		if(moveJoystick == null || rotateJoystick == null) return;
		
		if(tweenInProgress) return;
		
		if(doRotation)
		{
			// The stick is scaled per axis; for example, stick (0.5, -1) with rotationSpeed (10,
			// 4) gives (5, -4), which is applied as torque (4, 5, 0): vertical stick pitches
			// around x and horizontal stick yaws around y.
			Vector2 rotSpeed = rotateJoystick.position;
			rotSpeed.x *= rotationSpeed.x;
			rotSpeed.y *= rotationSpeed.y;
			
			if(rotSpeed.x < 0 || rotSpeed.x >0 || rotSpeed.y < 0 || rotSpeed.y >0 )
			{
				// Any nonzero axis counts as input, and manual rotation switches the look-at off.
				if(lookAtTarget.enabled)
				{
					lookAtTarget.enabled = false;
				}
				
				rigidbody.AddRelativeTorque(-rotSpeed.y, rotSpeed.x, 0, ForceMode.Force);
			}	
			else
			{
				if(!lookAtTarget.enabled)
				{
					// The look-at is re-enabled only after the torque-driven spin drops below 0.1,
					// so the two do not turn the camera at once.
					if(rigidbody.angularVelocity.magnitude < 0.1f)
					{
						lookAtTarget.enabled = true;		
					}
				}
			}
		}
		
		if(doMovement)
		{
			Vector2 moveForce = moveJoystick.position;
			Vector2 rotateForce = rotateJoystick.position;
			
			// The left stick's x moves sideways and y moves forward along local axes; for example,
			// (0, 1) with movementSpeed (3, 5) gives force (0, 0, 5).
			moveForce.x *= movementSpeed.x;
			moveForce.y *= movementSpeed.y;
			
			if(moveForce.x < 0 || moveForce.x >0 || moveForce.y < 0 || moveForce.y >0 )
			{

				rigidbody.AddRelativeForce(moveForce.x, 0,moveForce.y, ForceMode.Force);
			}	
			else
			{
				if(rigidbody.velocity.magnitude < 0.1f)
				{
					
				}
			}			
		}
		
				
		
	}	
}

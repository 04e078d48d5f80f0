/*
 * Polls the joystick list once a second and, while a controller is present and enabled in player
 * prefs, turns its buttons, D-pad axes and sticks into game actions each frame. Awake caches
 * RelayGUIInput and removes any Moga_Input component. Start fetches the GameSession and WheelCtrl
 * singletons and starts the polling coroutine. CheckForController flips connected and mogaFound
 * and asks rInput to update its control settings on each change. Update reads input only while
 * both flags are true. Buttons are edge-detected: each pressed flag is compared with the live
 * state, and an action fires only on the change from released to pressed.
 */
using UnityEngine;
using System.Collections;

public class RelayMoga : MonoBehaviour {
	
	//BUTTON KEYCODES
	KeyCode aButtonKeyCode;
	KeyCode bButtonKeyCode;
	KeyCode xButtonKeyCode;
	KeyCode yButtonKeyCode;
	
	KeyCode L1ButtonKeyCode;
	KeyCode L2ButtonKeyCode;
	KeyCode R1ButtonKeyCode;
	KeyCode R2ButtonKeyCode;
	
	KeyCode DPadUpButtonKeyCode;
	KeyCode DPadDownButtonKeyCode;
	KeyCode DPadLeftButtonKeyCode;
	KeyCode DPadRightButtonKeyCode;
	KeyCode SelectButtonKeyCode;
	KeyCode StartButtonKeyCode;
		
	//Moga Device Axes
	string HorizontalAxis;
	string VerticalAxis; 
	string LookHorizontalAxis;
	string LookVerticalAxis;
	string L2Axis;
	string R2Axis;
	
	GameObject mogaManagerObject;
	Moga_ControllerManager mogaManagerScript;
	Moga_Input mogaInputScript;
	
	public bool connected = false;
	public string[] controllers;
	public bool mogaFound  = false;
	
	RelayGUIInput rInput; 
	public bool pressedA = false;
	public bool pressedB = false;
	public bool pressedX = false;
	public bool pressedY = false;
	
	public bool pressedUp = false;
	public bool pressedDown = false;
	public bool pressedLeft = false;
	public bool pressedRight = false;
	public bool pressedL1 = false;
	public bool pressedR1 = false;
	public bool pressedL2 = false;
	public bool pressedR2 = false;
	public bool pressedPause = false;
	public float leftStickX = 0.0f;
	public float rightStickX = 0.0f;

	public bool isPro;

	static RelayMoga _instance;
	/// <summary>
	/// Found through FindObjectOfType on first access and cached; it stays null if the scene has no
	/// RelayMoga.
	/// </summary>
	public static RelayMoga instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(RelayMoga)) as RelayMoga;
			return _instance;
		}
	}

	GameSession session;
	WheelCtrl wheelCtrl;

	public float testL2;
	public float testR2;
	
	void Awake()
	{	
		if (rInput == null)
		{
			rInput = GetComponent<RelayGUIInput>();
		}
		
		RemoveMogaAndroid();

	}
	
	void Start()
	{
		session = GameSession.instance;
		StartCoroutine(CheckForController());
		if (wheelCtrl == null)
		{
			wheelCtrl = WheelCtrl.instance();
		}
	}

	
	IEnumerator CheckForController()
	{
		while(true)
		{
			// The preference is a string, and any value other than "true" counts as disabled.
			// Disabling it while connected is reported as a disconnect.
			bool enableMoga = PlayerPrefsWrapper.GetString("EnableMoga","true") == "true";
			if (enableMoga)
			{
				
				controllers = Input.GetJoystickNames();
				 
				// Presence is judged by the number of joystick names. The connected flag makes
				// each change call MogaInitialized and UpdateControlSettings once rather than
				// every second.
				if(controllers.Length>0 && !connected)
				{
					Debug.Log("Moga Connected");
					GameData.MogaInitialized();
					connected = true;
					mogaFound = true;
					rInput.UpdateControlSettings();
				}
				
				if (controllers.Length==0 && connected)
				{
					Debug.Log("Moga Disconnected");
					connected = false;
					mogaFound = false;
					rInput.UpdateControlSettings();
				}
			}
			else 
			{
				if(connected)
				{
					Debug.Log("Moga Disconnected");
					connected = false;
					mogaFound = false;
					rInput.UpdateControlSettings();
				}
			}
			// One poll per second, for as long as the coroutine runs.
			yield return new WaitForSeconds(1f);
		}
	}
	
	void RemoveMogaAndroid()
	{
		mogaInputScript = GetComponent<Moga_Input>(); 
		if (mogaInputScript != null){
			DestroyObject(mogaInputScript);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// Re-fetched each frame while missing, in case Awake found none.
		if (rInput == null)
		{
			rInput = GetComponent<RelayGUIInput>();
		}
		if (!connected || !mogaFound)
		{
			return;
		}
		GetInputForAndroid();
	}

	void GetInputForAndroid()
	{
		// Example: pressedA is false and the button goes down, so the states differ,
		// SlowButtonClicked fires once, and pressedA becomes true. While the button is held
		// nothing fires, and on release the flag resets without any action.
		if(pressedA != Input.GetKey(KeyCode.JoystickButton0))
		{
			if (rInput && !pressedA)
			{
				session.SlowButtonClicked();
			}
			pressedA =  Input.GetKey(KeyCode.JoystickButton0);
		}

		if(pressedB != Input.GetKey(KeyCode.JoystickButton1))
		{
			if (rInput && !pressedB) 
			{
				rInput.NosOn();
			}
			
			
			pressedB =  Input.GetKey(KeyCode.JoystickButton1);
		}
		
		if(pressedX != Input.GetKey(KeyCode.JoystickButton2))
		{
			if (rInput && !pressedX) 
			{
				rInput.EffectOn();
			}
			pressedX =  Input.GetKey(KeyCode.JoystickButton2);
		}
		if(pressedY != Input.GetKey(KeyCode.JoystickButton3))
		{
			if (rInput && !pressedY) 
			{
				rInput.SmokeOn();
			}
			pressedY =  Input.GetKey(KeyCode.JoystickButton3);
		}
		
		
		
		// D-pad directions come from an axis with a 0.5 threshold: -0.8 counts as left, while 0.3
		// counts as neither direction. Pressing left toggles lights and pressing up toggles the
		// flag; right and down only update their flags.
		if(pressedLeft != Input.GetAxis("Android_Plus_X") < -0.5f)
		{
			if (rInput != null && !pressedLeft)
			{
				rInput.ToggleLights();
			}
			
			pressedLeft =  Input.GetAxis("Android_Plus_X") < -0.5f;
		}
		if(pressedRight != Input.GetAxis("Android_Plus_X") > 0.5f)
		{
			pressedRight =  Input.GetAxis("Android_Plus_X") > 0.5f;
		}
		if(pressedUp != Input.GetAxis("Android_Plus_Y") < -0.5f)
		{
			if (rInput != null && !pressedUp)
			{
				rInput.ToggleFlag();
			}
			pressedUp =  Input.GetAxis("Android_Plus_Y") < -0.5f;
		}
		
		if(pressedDown != Input.GetAxis("Android_Plus_Y") > 0.5f)
		{
			pressedDown =  Input.GetAxis("Android_Plus_Y") > 0.5f;
		}
		
		// L1, L2, R2 and pause are plain level reads that trigger no action here.
		pressedL1 = Input.GetKey(KeyCode.LeftShift);
		if(pressedR1 != Input.GetKey(KeyCode.RightShift))
		{
			if (session.mainCamera != null)
			{
				// On the R1 press edge, and only when isPro is false, sends "Next" to the main
				// camera's parent. DontRequireReceiver avoids an error when nothing handles it.
				if (!isPro && !pressedR1)
					session.mainCamera.transform.parent.gameObject.SendMessage("Next", SendMessageOptions.DontRequireReceiver);
			}
			
			pressedR1 =  Input.GetKey(KeyCode.RightShift);
		}
		pressedR2 = Input.GetAxis("Android_R2") > 0.5f;
		pressedL2 = Input.GetAxis("Android_L2") > 0.5f;
		pressedPause = Input.GetKey(KeyCode.Return);
		leftStickX = Input.GetAxis("Horizontal");
		// The right-stick value is the negated Android_Stick2_Y axis; leftStickX is the raw
		// Horizontal axis.
		rightStickX = -Input.GetAxis("Android_Stick2_Y");
	}

	void GetInputForPC()
	{	
		if(pressedA != Input.GetKey(KeyCode.JoystickButton0))
		{
			if (!pressedA)
			{
				session.SlowButtonClicked();
			}
			pressedA =  Input.GetKey(KeyCode.JoystickButton0);
		}
		else if(pressedA != Input.GetKeyUp(XInput.instance.GetKeyFor("SlowMo"))){
			if (!pressedA)
			{
				session.SlowButtonClicked();
			}
			pressedA =  Input.GetKeyUp(XInput.instance.GetKeyFor("SlowMo"));
		}
		if(pressedB != Input.GetKey(KeyCode.JoystickButton1))
		{
			if (rInput && !pressedB) 
			{
				rInput.NosOn();
			}
			pressedB =  Input.GetKey(KeyCode.JoystickButton1);
		}
		else if(pressedB != Input.GetKeyUp(XInput.instance.GetKeyFor("Nos"))){
			if (rInput && !pressedB) 
			{
				rInput.NosOn();
			}
			
			pressedB =  Input.GetKeyUp(XInput.instance.GetKeyFor("Nos"));
		}
		
		// Releasing the Camera key sends OnClick and then OnPress(true) to the GUI camera button,
		// imitating a tap.
		if (Input.GetKeyUp(XInput.instance.GetKeyFor("Camera")))
        {
            GUIManager.instance.CameraButton.SendMessage("OnClick");
            GUIManager.instance.CameraButton.SendMessage("OnPress", true);
        }

		if(pressedX != Input.GetKey(KeyCode.JoystickButton2))
		{
			if (rInput && !pressedX) 
			{
				rInput.EffectOn();
			}
			pressedX =  Input.GetKey(KeyCode.JoystickButton2);
		}
		else if(pressedX != Input.GetKeyUp(XInput.instance.GetKeyFor("Effects"))){
			if (rInput && !pressedX) 
			{
				rInput.EffectOn();
			}
			
			pressedX =  Input.GetKeyUp(XInput.instance.GetKeyFor("Effects"));
		}
		if(pressedY != Input.GetKey(KeyCode.JoystickButton3))
		{
			if (rInput && !pressedY) 
			{
				rInput.SmokeOn();
			}
			pressedY =  Input.GetKey(KeyCode.JoystickButton3);
		}
		else if(pressedY != Input.GetKeyUp(XInput.instance.GetKeyFor("Smoke"))){
			if (rInput && !pressedY) 
			{
				rInput.SmokeOn();
			}
			pressedY =  Input.GetKeyUp(XInput.instance.GetKeyFor("Smoke"));
		}
		
		if(pressedLeft != Input.GetAxis("PC_Plus_X") < -0.5f)
		{
			if (rInput != null && !pressedLeft)
			{
				rInput.ToggleLights();
			}
			
			pressedLeft = Input.GetAxis("PC_Plus_X") < -0.5f;
		}
		if(pressedRight != Input.GetAxis("PC_Plus_X") > 0.5f)
		{
			pressedRight = Input.GetAxis("PC_Plus_X") > 0.5f;
		}
		if(pressedUp != Input.GetAxis("PC_Plus_Y") < -0.5f)
		{
			if (rInput != null && !pressedUp)
			{
				rInput.ToggleFlag();
			}
			pressedUp = Input.GetAxis("PC_Plus_Y") < -0.5f;
		}
		
		if(pressedDown != Input.GetAxis("PC_Plus_Y") > 0.5f)
		{
			pressedDown = Input.GetAxis("PC_Plus_Y") > 0.5f;
		}
		
		if(pressedL1 != Input.GetButton("PC_L1"))
		{
			pressedL1 = Input.GetButton("PC_L1");
		}
		if(pressedR1 != Input.GetButton("PC_R1"))
		{
			if (session != null)
			{
				if (!isPro)
					if (!pressedR1)
						session.mainCamera.transform.parent.gameObject.SendMessage("Next", SendMessageOptions.DontRequireReceiver);
			}
			
			pressedR1 = Input.GetButton("PC_R1");
		}
		// Pause reads JoystickButton6; among the sticks only rightStickX is updated in this path.
		if(pressedPause != Input.GetKey(KeyCode.JoystickButton6))
		{
			pressedPause = Input.GetKey(KeyCode.JoystickButton6);
		}
		//ANALOGUE STICKS
		rightStickX = -Input.GetAxis("PC_Stick2_Y");
	}
}

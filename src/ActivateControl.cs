/*
 * Keeps exactly one of four control objects active: each activate method first deactivates all
 * four, then re-enables its own.
 */
using UnityEngine;

public class ActivateControl : MonoBehaviour 
{
	public GameObject keyboard;
	public GameObject joypad;
	public GameObject joystick;
	public GameObject accelerometer;

	/// <summary>
	/// Every activate method calls this first, so a previously chosen control never stays on.
	/// </summary>
	void disableAllControls()
	{
		keyboard.active = false;
		joypad.active = false;
		joystick.active = false;
		accelerometer.active = false;	
	}

	void activateKeyboard()
	{
		disableAllControls();
		keyboard.active = true;
	}

	void activateJoypad()
	{
		disableAllControls();
		joypad.active = true;	
	}

	void activateJoystick()
	{
		disableAllControls();
		joystick.active = true;	
	}

	void activateAccelerometer()
	{
		disableAllControls();
		accelerometer.active = true;
	}
}

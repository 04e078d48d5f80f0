// Stands in for the XInput gamepad-binding helper that RelayMoga and BindMessageKey ask for the key bound to a
// race action (GetKeyFor). The bindings are the Xbox pad's face buttons as RelayMoga reads them
// (A = slow motion, B = NOS, X = effects, Y = smoke) and the right bumper for the camera; an unbound action
// gives KeyCode.None. One instance exists for the whole run.
using System.Collections.Generic;
using UnityEngine;

public class XInput
{
	static XInput current;
	public static XInput instance { get { return current ?? (current = new XInput()); } }

	readonly Dictionary<string, KeyCode> bindings = new Dictionary<string, KeyCode>
	{
		{ "SlowMo", KeyCode.JoystickButton0 },
		{ "Nos", KeyCode.JoystickButton1 },
		{ "Effects", KeyCode.JoystickButton2 },
		{ "Smoke", KeyCode.JoystickButton3 },
		{ "Camera", KeyCode.JoystickButton5 },
	};

	public KeyCode GetKeyFor(string action)
	{
		KeyCode key;
		return action != null && bindings.TryGetValue(action, out key) ? key : KeyCode.None;
	}
}

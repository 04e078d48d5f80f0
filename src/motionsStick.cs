/*
 * Radial command menu driven by touch, or by the left mouse button when there are no touches.
 * Update claims a free touch inside effectiveArea, records where the press began and tracks the
 * current position. OnGUI draws the base and knob, lays the commands out in a circle around the
 * press origin, and writes each command's force into a static dictionary shared by all instances.
 * getForceInput and getForceActive read that dictionary. The static fingers array keeps one finger
 * bound to one stick, and activeControl keeps the mouse bound to one stick. On release the forces
 * are zeroed.
 */
using UnityEngine;
using System.Collections.Generic;

public class motionsStick : MonoBehaviour
{

	public Texture joyTexture;
	public Texture selection;
	/// <summary>
	/// Fractions of screen size in input coordinates (y up); e.g. x 0.5, width 0.5 covers the right
	/// half.
	/// </summary>
	public Rect effectiveArea;

	/// <summary>
	/// Texture coordinates: the knob uses the right half of joyTexture and the base uses the left
	/// half.
	/// </summary>
	Rect joyRect = new Rect(0.5f,0.0f, 0.5f,1.0f);
	Rect baseRect = new Rect(0,0.0f, 0.5f,1.0f);
	bool mMouseDown = false;
	public float innerRadius = 20;
	public float radius = 30;
	public Vector2 commandSize = new Vector2(100,20);
	Vector3 crntMouseMovePos, lMouseDownPos;
	int mSelectedCommand = -1;

	/// <summary>
	/// Count of pressed sticks across all instances, raised on press and lowered on release.
	/// </summary>
	static int capturedAreas =0;
	public static bool stickActive = false;

	[System.Serializable]
	public class joystickcommand
	{
		public string command;
	}
	public joystickcommand[] commands = new joystickcommand[0];

	/// <summary>
	/// Keyed by command name and shared by all sticks; z is 1 while a command is selected and 0
	/// otherwise.
	/// </summary>
	static Dictionary<string, Vector3> inputForces = new Dictionary<string, Vector3>();

	int myFingerId = -1;
	/// <summary>
	/// Indexed by touch fingerId, holding the stick that owns each finger.
	/// </summary>
	static motionsStick[] fingers = new motionsStick[10];

	static motionsStick activeControl;

	void Start ()
	{
		mSelectedCommand = -1;
	}
	public static Vector3 getForceInput(string fName)
	{
		if(inputForces.ContainsKey(fName))
		{
			return inputForces[fName];
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Returns whether z &gt; 0. When true, it fills force with the magnitude and angle in radians
	/// of the xy part; e.g. (3,4,1) gives force (5, about 0.93). It also leaves that xy value in
	/// lastCheckValue.
	/// </summary>
	public static bool getForceActive(string fName, ref Vector2 force)
	{
		lastCheckValue =  Vector3.zero;
		if(inputForces.ContainsKey(fName))
		{
			if(inputForces[fName].z > 0)
			{
				lastCheckValue = inputForces[fName];
				lastCheckValue.z = 0;
				force.x = lastCheckValue.magnitude;
				force.y = Mathf.Atan2(lastCheckValue.y, lastCheckValue.x);
			}
			return inputForces[fName].z > 0 ;
		}
		return false;
	}

	public static Vector3 lastCheckValue;
	
	static void setForceInput(string fName, Vector3 val)
	{
		if(inputForces.ContainsKey(fName))
		{
			inputForces[fName] = val;
		}else{
			inputForces.Add(fName, val);
		}
	}
	void zeroForces()
	{
		for(int i=0;i<commands.Length;i++)
		{
			setForceInput(commands[i].command,Vector3.zero);
		}
	}
	void OnGUI()
	{
		stickActive = mMouseDown;
		if(mMouseDown)
		{
			Vector3 mDwn = crntMouseMovePos;
			// GUI y runs top-down, so the input position is flipped.
			mDwn.y = Screen.height - crntMouseMovePos.y;

			GUI.DrawTextureWithTexCoords(new Rect(lMouseDownPos.x-30,Screen.height-lMouseDownPos.y-30, 60,60), joyTexture, baseRect);

			Vector3 dir = crntMouseMovePos - lMouseDownPos;
			float dirmag = dir.magnitude;
			// Inside innerRadius the previous selection is kept, although every command's force is
			// still reset to zero below.
			if(dirmag > innerRadius)
			{
				mSelectedCommand = -1;
			}
			// Negating the angle turns the input-space drag direction into GUI space, where the
			// commands are laid out.
			float selectionrad = -Mathf.Atan2(dir.y,dir.x);

			// Degrees per command; e.g. 4 commands give 90°, placing command 0 above the origin, 1
			// left, 2 below and 3 right.
			float part = 360f / commands.Length;

			for(int i=0;i<commands.Length;i++)
			{
				float rad = -i*part*Mathf.Deg2Rad - Mathf.PI/2;
				Vector3 thisCommandPos = new Vector2(lMouseDownPos.x + radius * Mathf.Cos(rad), Screen.height - lMouseDownPos.y + radius* Mathf.Sin(rad));
				Rect thisCommandRect = new Rect(thisCommandPos.x - commandSize.x/2,thisCommandPos.y - commandSize.y/2 , commandSize.x,commandSize.y);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;	
				
				float delta = Mathf.Abs(Mathf.DeltaAngle(Mathf.Rad2Deg * selectionrad,Mathf.Rad2Deg * rad));
				setForceInput(commands[i].command,Vector3.zero);
				// A command is selected when the drag is beyond innerRadius and within half a
				// slice of its direction, e.g. ±45° for 4 commands.
				if(dirmag > innerRadius && delta*2 < part)
				{
					// The stored force is the finger's GUI position minus the label centre, with z
					// = 1 marking it active.
					thisCommandPos = mDwn - thisCommandPos;
					thisCommandPos.z = 1;
					setForceInput(commands[i].command,thisCommandPos);

					GUI.DrawTexture(thisCommandRect, selection);
					mSelectedCommand =i;
				}
				GUI.Label(thisCommandRect,commands[i].command);
			}

			GUI.DrawTextureWithTexCoords(new Rect(crntMouseMovePos.x-30,Screen.height-crntMouseMovePos.y-30, 60,60), joyTexture, joyRect);
		}
	}
	bool mouseInEffectiveArea(Vector3 mPos)
	{
		return new Rect(Screen.width*effectiveArea.x, Screen.height * effectiveArea.y,
		                Screen.width*effectiveArea.width, Screen.height * effectiveArea.height).Contains(new Vector2(mPos.x,mPos.y));
	}
	/// <summary>
	/// Ended or canceled touches free their finger slot. The first live, unowned touch inside the
	/// area is claimed for obj.
	/// </summary>
	static bool getFreeTouch(motionsStick obj)
	{
		foreach(Touch t in Input.touches)
		{
			if(t.phase != TouchPhase.Canceled && t.phase != TouchPhase.Ended)
			{
				if(fingers[t.fingerId] == null)
				{
					if(obj.mouseInEffectiveArea(t.position))
					{
						fingers[t.fingerId] = obj;
						obj.myFingerId = t.fingerId;
						return true;
					}
				}
			}else{
				fingers[t.fingerId] = null;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the Input.touches index of the owned finger, releasing ownership when that touch
	/// ends or is no longer reported.
	/// </summary>
	int getTouchId()
	{
		if(myFingerId == -1) return -1;
		for(int i=0;i<Input.touchCount;i++)
		{
			Touch t = Input.touches[i];
			if(t.fingerId == myFingerId)
			{
				if(t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)
				{
					fingers[myFingerId] = null;
					myFingerId = -1;
					return -1;
				}
				return i;
			}
		}
		fingers[myFingerId] = null;
		myFingerId = -1;
		return -1;
	}
	void Update ()
	{
		bool mnMouseDwn = false;

		// A new touch is only claimed while this stick is not already pressed.
		if(!mMouseDown)
		{
			if(getFreeTouch(this))
			{
				int fId =getTouchId();
				if(fId !=-1)
				{
					mnMouseDwn = true;
					crntMouseMovePos = Input.touches[fId].position;
				}
			}
		}else{
			int fId =getTouchId();
			if(fId !=-1)
			{
				mnMouseDwn = true;
				crntMouseMovePos = Input.touches[fId].position;
			}
		}


		if(Input.touchCount == 0 && Input.GetMouseButton(0))
		{
			// Once pressed, the mouse keeps driving the stick outside the area; activeControl
			// stops a second stick from taking the same press.
			if(mouseInEffectiveArea(Input.mousePosition) || mMouseDown)
			{
				if(activeControl == null || activeControl == this)
				{
					mnMouseDwn = true;
					crntMouseMovePos = Input.mousePosition;
				}
			}
		}


		if(mnMouseDwn)
		{
			// The press origin is captured only on the first frame of a press.
			if(!mMouseDown)
			{
				lMouseDownPos = crntMouseMovePos;
				activeControl = this;
				capturedAreas++;
			}
			mMouseDown = true;
		}else{
			// On the release frame any selection is printed and every command's force is zeroed.
			if(mMouseDown)
			{
				capturedAreas--;
				if(activeControl == this)
				{
					activeControl = null;
				}
				if(mSelectedCommand !=-1)
				{
					print("selected command : " + commands[mSelectedCommand].command + "  " + mSelectedCommand);
				}
				zeroForces();
			}
			mMouseDown = false;
			mSelectedCommand = -1;
		}
	}
}

/*
 * Runs one driving session as a Unity and Photon component. It owns the session clock CurrentTime
 * and an ordered LinkedList of GameAction records that forms the replay timeline. Most player
 * commands (cars, NOS, smoke, effects, siren, launch, cones, timers) become an action stamped with
 * CurrentTime, appended to actions, then executed by starting its Apply coroutine. recordCarState,
 * recordBallState and recordTyreHealth add periodic state samples only during live play. Start
 * calls StartGamePlay, which clears the timeline and records a session-initialize action; Init,
 * startGame and Reset then set up cars, cameras, buttons and rank boards, and Snapshot with
 * SaveReplay serialize the timeline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Games Session
/// </summary>
public class GameSession : Photon.MonoBehaviour
{
	#region EFFECT

	/// <summary>
	/// Shown by checkButtons only when the current player car has an AxleSupport component.
	/// </summary>
	public GameObject axleButton;

	/// <summary>
	/// Session modes that switchTo and startGame branch on; PathMode only logs an error in both.
	/// </summary>
	public enum GameMode
	{
		FreeMode = 0,
		TimetrialMode = 1,
		MultiplayerMode = 2,
		PathMode = 3
	}

	/// <summary>
	/// Compared with effectTankMax in EffectButtonClicked: a press is refused while this is below
	/// the tank maximum, and resetEffect sets it back to effectTankMax.
	/// </summary>
	public float readyTimeEffect = 5;
	public float effectTankMax = 5;
	internal string effectToUse;

	public ProgressButton effectsButtonPC;
	public progressBarGUI ppGuiEffectPC;

	public ProgressButton effectsButton;
	public progressBarGUI ppGuiEffect;

	/// <summary>
	/// Remaining effect uses are availableEffect minus consumedEffect; AddEffect shows that
	/// difference on the button, and RegisterStats adds consumedEffect to the persisted consumed
	/// count.
	/// </summary>
	public int availableEffect;
	public int consumedEffect;

	/// <summary>
	/// Container of effect prefabs, looked up by name on the first ShowEffect and cached for later
	/// calls.
	/// </summary>
	internal GameObject preloadedEffect;
	/// <summary>
	/// The single live effect clone; ShowEffect and resetEffect destroy it before replacing or
	/// clearing it.
	/// </summary>
	internal GameObject effectIns;
	internal string effectToShow;
	internal bool effectIsOn;
	internal bool effectButtonDisabled;
	internal GameMode gameMode;

	/// <summary>
	/// Set in Awake; the most recent GameSession to wake is the one other code reaches through this
	/// field.
	/// </summary>
	public static GameSession instance;

	#endregion EFFECT

	#region UNITY_OBJECTS

	public GameObject mainCamera;

	public List<GameSessionPlayer> playerList = new List<GameSessionPlayer>();

	/// <summary>
	/// rigidbody
	/// </summary>
	public List<NetworkRigidbody> cars = new List<NetworkRigidbody>();

	public List<NetworkBall> allBalls = new List<NetworkBall>();

	/// <summary>
	/// Backing field for PlayerCar; assigning through the property also caches the car's
	/// components, while writing this field directly skips that.
	/// </summary>
	private GameObject playerCar;

	internal NetworkBall myBall;
	internal NetworkRigidbody rigidPlayer;
	internal CarControl carControl;
	internal Airborne airTime;
	internal WheelieTime wheelieTime;
	internal DetectDonut detectDonut;
	internal SmokeTrigger smokeTrigger;
	internal DriftCalculator driftCalculator;
	internal AxleSupport axleSupport;
	internal PoliceSiren policeSiren;
	internal CarVanish carVanish;
	internal WallTapper wallTapper;
	internal SkidChange skidChange;
	internal GravityPull gravityPull;
	internal PoliceScannerGUI policeScanner;
	internal CarSettings carSettings;
	internal CarSmoke carSmoke;
	internal CarAnimations carAnim;

	public TimedObject styleGui;
	public TimedObject donutGui;
	public TimedObject wheelieGui;

	/// <summary>
	/// Assigning a car wires the session to it: each cached field points at the car's component,
	/// and the components the session relies on (Airborne, WheelieTime, DetectDonut, SmokeTrigger,
	/// DriftCalculator, GravityPull, SkidChange, WallTapper, CarSmoke, Lights) are added when the
	/// prefab lacks them, so later code can use them without null checks. Assigning null only
	/// clears the field and leaves the cached components as they were.
	/// </summary>
	public GameObject PlayerCar
	{
		get
		{
			return playerCar;
		}

		set
		{
			playerCar = value;
			if (playerCar == null)
			{
				return;
			}

			rigidPlayer = playerCar.GetComponent<NetworkRigidbody>();
			carControl = playerCar.GetComponent<CarControl>();
			airTime = playerCar.GetComponent<Airborne>();
			if (airTime == null)
			{
				airTime = playerCar.AddComponent<Airborne>();
			}

			wheelieTime = playerCar.GetComponent<WheelieTime>();
			if (wheelieTime == null)
			{
				wheelieTime = playerCar.AddComponent<WheelieTime>();
			}

			detectDonut = playerCar.GetComponent<DetectDonut>();
			if (detectDonut == null)
			{
				detectDonut = playerCar.AddComponent<DetectDonut>();
			}

			smokeTrigger = playerCar.GetComponent<SmokeTrigger>();
			if (smokeTrigger == null)
			{
				smokeTrigger = playerCar.AddComponent<SmokeTrigger>();
			}

			// Optional parts (police scanner, axle support, siren, vanish, settings, animations)
			// are only looked up, so they stay null on cars without them; checkButtons uses that
			// null to hide the matching buttons.
			policeScanner = playerCar.GetComponentInChildren<PoliceScannerGUI>();

			axleSupport = playerCar.GetComponent<AxleSupport>();

			policeSiren = playerCar.GetComponent<PoliceSiren>();

			carVanish = playerCar.GetComponent<CarVanish>();

			driftCalculator = playerCar.GetComponent<DriftCalculator>();
			if (driftCalculator == null)
			{
				driftCalculator = playerCar.AddComponent<DriftCalculator>();
			}

			gravityPull = playerCar.GetComponent<GravityPull>();
			if (gravityPull == null)
			{
				gravityPull = playerCar.AddComponent<GravityPull>();
			}

			skidChange = playerCar.GetComponent<SkidChange>();
			if (skidChange == null)
			{
				skidChange = playerCar.AddComponent<SkidChange>();
			}

			wallTapper = playerCar.GetComponent<WallTapper>();
			if (wallTapper == null)
			{
				wallTapper = playerCar.AddComponent<WallTapper>();
			}

			// FlameCreator, and DriftBehaviour when enabled, are added without a prior lookup, so
			// each non-null assignment adds one more instance of them.
			playerCar.AddComponent<FlameCreator>();

			// The pref must equal the exact string "true"; any other value, including a missing
			// key, leaves DriftBehaviour off.
			var DriftBehaviourEnabled = PlayerPrefsWrapper.GetString("DriftBehaviour");
			if (DriftBehaviourEnabled == "true")
			{
				playerCar.AddComponent<DriftBehaviour>();
			}

			carSettings = playerCar.GetComponent<CarSettings>();

			carSmoke = playerCar.GetComponent<CarSmoke>();
			if (carSmoke == null)
			{
				carSmoke = playerCar.AddComponent<CarSmoke>();
			}

			carAnim = playerCar.GetComponentInChildren<CarAnimations>();
			if (carAnim)
			{
				carAnim.StartAnimation();
			}

			// In replays every audio source on the car gets a doppler level of 0, so the car's
			// sounds carry no doppler pitch shift.
			if (IsReplay)
			{
				var effects = playerCar.GetComponentsInChildren<AudioSource>();
				for (int i = 0; i < effects.Length; i++)
				{
					effects[i].dopplerLevel = 0;
				}
			}

			utiles.ExecludeFromBlur(playerCar);

			// availableNos is read at assignment time, so it must already hold the session's NOS
			// count before PlayerCar is set for the NOS kit to appear.
			if (availableNos > 0)
			{
				var nostank = utiles.findChildByName(playerCar, "nostank");
				if (nostank != null)
				{
					// The kit is parented under the car's nostank child and then given the
					// prefab's own local position, scale and rotation, so it sits relative to the
					// tank as authored in the prefab.
					var prefab = Resources.Load<GameObject>("NOS_kit");
					if (prefab != null)
					{
						var tmpKit = Instantiate(prefab) as GameObject;
						tmpKit.transform.parent = nostank.transform;

						tmpKit.transform.localPosition = prefab.transform.localPosition;
						tmpKit.transform.localScale = prefab.transform.localScale;
						tmpKit.transform.localRotation = prefab.transform.localRotation;
						utiles.ExecludeFromBlur(nostank);
					}
				}
			}

			var lights = playerCar.GetComponent<Lights>();
			if (lights == null)
			{
				lights = playerCar.AddComponent<Lights>();
			}

			// Every LookAtTarget in the scene is captured here and aimed at the new car;
			// LaserOnPlayer, LaserOnCone and startGame later retarget this same array.
			laserLookAtTarget = FindObjectsOfType<LookAtTarget>();
			foreach (var tmpLookAt in laserLookAtTarget)
			{
				tmpLookAt.target = PlayerCar.transform;
			}
		}
	}

	/// <summary>
	/// Car prefab name that StartGamePlay uses when the car_body_model pref is missing.
	/// </summary>
	internal string defaultCar = "LandCruiser";

	#endregion UNITY_OBJECTS

	/// <summary>
	/// Half-width of the square in which getRandomConePos places cones around coneSpawnPoint;
	/// OnDrawGizmos draws the same square.
	/// </summary>
	public float coneSpawnRadius = 50;

	/// <summary>
	/// time should be aggregated
	/// </summary>
	internal float gameTime = 30f;

	/// <summary>
	/// Difficulty name. It picks the cone prefab ("Cone" + value), the tutorial entry, the stats
	/// key and the SessionStarted difficulty, where only "Easy", "Medium" and "Hard" map to an enum
	/// value.
	/// </summary>
	internal string currentDifficulty = "Easy";

	/// <summary>
	/// In replays a value of 0 makes Update reset every NetworkRigidbody each frame, holding all
	/// cars in place.
	/// </summary>
	internal float speed = 1;
	public float raceTimerDistance = 20.0f;

	#region FOR_RECORDING

	/// <summary>
	/// Free list of reusable ball-sample nodes; recordBallState takes from its end before
	/// allocating a new one. Initial capacity is 100 * 12 = 1200 entries.
	/// </summary>
	private List<LinkedListNode<GameAction>> freeBallActions = new List<LinkedListNode<GameAction>>(100 * 12);

	/// <summary>
	/// should be aggregated, game session action a key frame
	/// </summary>
	[System.NonSerialized]
	public LinkedList<GameAction> actions = new LinkedList<GameAction>();

	/// <summary>
	/// Length of each car-state sample: recordCarState sets TimeEnd to TimeStart plus this, so a
	/// sample taken at 3.0 covers 3.0 to 3.1.
	/// </summary>
	public float recordInterval = 0.1f;

	/// <summary>
	/// Also used by SmokeButtonClicked: with the default 5 and both velocities at 1, a smoke action
	/// ends 5/1 + 5/1 = 10 seconds after it starts.
	/// </summary>
	public float nosTankMax = 5;
	/// <summary>
	/// NosButtonClicked and SmokeButtonClicked both refuse while this is false; resetNos sets it
	/// back to true.
	/// </summary>
	internal bool nosIsDone = true;

	/// <summary>
	/// Free list for car-sample nodes, with an initial capacity of 20 * 60 * 6 = 7200.
	/// </summary>
	private List<LinkedListNode<GameAction>> freeCarActions = new List<LinkedListNode<GameAction>>(20 * 60 * 6);

	internal bool playingAlone = true;

	/// <summary>
	/// AutoRestart decrements before broadcasting, so with 11 the first countdown value shown is
	/// 10.
	/// </summary>
	internal int restartCounter = 11;

	#endregion FOR_RECORDING

	/// <summary>
	/// Awake runs before any Start, so other components can reach instance, rlInput and carMain
	/// from their own Start.
	/// </summary>
	private void Awake()
	{
		instance = this;
		// Time.timeScale persists across scene loads, so a pause that set it to 0 would otherwise
		// carry into this scene.
		Time.timeScale = 1;
		Settings.DirectorTimeScale = 1;
		rlInput = GetComponent<RelayGUIInput>();
		carMain = GetComponent<CarMain>();
	}

	/// <summary>
	/// Builds the session as soon as the scene starts; in a full replay StartGamePlay only marks
	/// the session as a replay.
	/// </summary>
	private void Start()
	{
		StartGamePlay();
	}

	#region RECORD_CAR_BALL_STATE_INCREMNETAL

	/// <summary>
	/// Appends one position and rotation sample of the ball to the timeline. A reused node must no
	/// longer be linked into actions, because LinkedList.AddLast throws InvalidOperationException
	/// for a node that still belongs to a list.
	/// </summary>
	internal void recordBallState(NetworkBall ball)
	{
		if (ball == null)
		{
			return;
		}

		if (recordable == false)
		{
			return;
		}

		LinkedListNode<GameAction> action = null;
		BallStateAction ball_action = null;
		// With an empty free list a fresh action and node are built; otherwise the last free node
		// is taken, so removing it shifts nothing in the list.
		if (freeBallActions.Count == 0)
		{
			ball_action = new BallStateAction();
			action = new LinkedListNode<GameAction>(ball_action);
			action.Value = ball_action;
		}
		else
		{
			int index = freeBallActions.Count - 1;
			action = freeBallActions[index];
			ball_action = (BallStateAction)action.Value;
			freeBallActions.RemoveAt(index);
		}

		ball_action.TimeStart = CurrentTime;
		// A ball sample covers a fixed 0.2 seconds, twice the default car interval.
		ball_action.TimeEnd = ball_action.TimeStart + 0.2f;// + 2 way latency interp
		ball_action.Position = ball.transform.position;
		ball_action.Rotation = ball.transform.rotation;

		actions.AddLast(action);
	}

	/// <summary>
	/// Samples are taken only during live, started, unpaused play that is neither a replay nor
	/// finished; each recorder returns early otherwise.
	/// </summary>
	private bool recordable
	{
		get
		{
			return IsReplay == false && isGameOver == false && gameStarted == true && gamePaused == false;
		}
	}

	/// <summary>
	/// Like recordBallState, but it also stores the car's session id, its four control inputs and a
	/// reference to the car, so one sample holds both pose and controls. car must not be null; its
	/// carControl is fetched on first use.
	/// </summary>
	internal void recordCarState(NetworkRigidbody car)
	{
		if (recordable == false)
		{
			return;
		}

		if (car.carControl == null)
		{
			car.carControl = car.GetComponent<CarControl>();
		}

		LinkedListNode<GameAction> action = null;
		CarStateAction car_action = null;
		if (freeCarActions.Count == 0)
		{
			car_action = new CarStateAction();
			action = new LinkedListNode<GameAction>(car_action);
			action.Value = car_action;
		}
		else
		{
			int index = freeCarActions.Count - 1;
			action = freeCarActions[index];
			car_action = (CarStateAction)action.Value;
			freeCarActions.RemoveAt(index);
		}

		car_action.TimeStart = CurrentTime;
		car_action.TimeEnd = car_action.TimeStart + recordInterval; // + 2 way latency interp
		car_action.CarId = car.sessionId;
		// Position and rotation come from the rigidbody rather than the transform, so the sample
		// holds the physics state.
		car_action.Position = car.rigidbody.position;
		car_action.Rotation = car.rigidbody.rotation;

		car_action.MotorInput = car.carControl.motorInput;
		car_action.SteerInput = car.carControl.steerInput;
		car_action.BrakeInput = car.carControl.brakeInput;
		car_action.HandbrakeInput = car.carControl.handbrakeInput;
		car_action.car = car;

		actions.AddLast(action);
	}

	#endregion RECORD_CAR_BALL_STATE_INCREMNETAL

	#region ACTION_CALLS

	#region TOGGLE_AXLE

	/// <summary>
	/// Toggles the axle of the local player's car; rigidPlayer must be set.
	/// </summary>
	public void ToggleAxle()
	{
		ToggleAxle(rigidPlayer.sessionId);
	}

	/// <summary>
	/// The action-call pattern: build an action stamped at CurrentTime, append it to the timeline,
	/// then run its Apply coroutine. During a full replay the call returns without recording or
	/// applying anything.
	/// </summary>
	public void ToggleAxle(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new AxleButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion TOGGLE_AXLE

	#region COLLECT_CONE

	/// <summary>
	/// A zero-length action; the pickup itself happens in the action's Apply.
	/// </summary>
	internal void CollectCone(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new CollectConeAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion COLLECT_CONE

	#region CREATE_CAR

	/// <summary>
	/// Returns the recorded action so the caller can keep it (ResetActions later reads its car
	/// field), or null during a full replay. The optional player, plate and texture fields default
	/// to empty strings.
	/// </summary>
	public CreateCarAction CreateCar(string prefab, int carId, Vector3 pos, Vector3 forward, bool isAI, string playerName = "",
		string countery = "", string np_area = "", string np_code = "", string np_number = "",
		string bodyTexture = "", string helmetTexture = "", string flagTexture = "", string textureInfo = "")
	{
		if (GameManager.IsFullReplay)
		{
			return null;
		}

		var action = new CreateCarAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			Prefab = prefab,
			CarId = carId,
			Pos = pos,
			Forward = forward,
			IsAI = isAI,
			PlayerName = playerName,
			Countery = countery,
			NP_Area = np_area,
			NP_Code = np_code,
			NP_Number = np_number,
			BodyTexture = bodyTexture,
			HelmetTexture = helmetTexture,
			FlagTexture = flagTexture,
			TextureInfo = textureInfo
		};

		actions.AddLast(action);
		StartCoroutine(action.Apply(this));

		return action;
	}

	#endregion CREATE_CAR

	#region DESTROY_CAR

	/// <summary>
	/// Zero-length action for the given car id; removal happens in the action's Apply.
	/// </summary>
	internal void DestroyCar(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new DestroyCarAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion DESTROY_CAR

	#region EFFECT_BUTTON_CLICK

	/// <summary>
	/// Refused while the tank is not full (readyTimeEffect below effectTankMax) or when
	/// consumedEffect exceeds availableEffect. The action spans two tank lengths: with
	/// effectTankMax 5 and both velocities 1 it ends 5 + 5 = 10 seconds after CurrentTime.
	/// </summary>
	public void EffectButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		if (readyTimeEffect < effectTankMax)
		{
			return;
		}

		var remain = availableEffect - consumedEffect;
		if (remain < 0)
		{
			return;
		}

		var velox1 = 1f;
		var velox2 = 1f;

		var action = new EffectButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime + effectTankMax / velox1 + effectTankMax / velox2
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion EFFECT_BUTTON_CLICK

	#region EFFECT

	/// <summary>
	/// When an effect clone exists, its ShatterScreen, if any, is triggered against the player car.
	/// Clones whose name contains "tnt" or "default" in any letter case also shake the boost
	/// camera. The clone stays in place; resetEffect or the next ShowEffect destroys it.
	/// </summary>
	public void EffectOff()
	{
		if (effectIns != null)
		{
			var shock = effectIns.GetComponent<ShatterScreen>();
			if (shock != null)
			{
				shock.OnCarHit(PlayerCar, rigidPlayer);
			}

			if (effectIns.name.ToLower().Contains("tnt")
					|| effectIns.name.ToLower().Contains("default"))
			{
				boostCamera._ShakeCam(true);
			}
		}

		effectIsOn = false;
		effectToShow = string.Empty;
	}

	/// <summary>
	/// The label shows remaining uses clamped at zero: availableEffect 2 plus count 1 with
	/// consumedEffect 1 shows 2.
	/// </summary>
	public void AddEffect(int count)
	{
		availableEffect += count;
		var remain = availableEffect - consumedEffect;
		if (remain < 0)
		{
			remain = 0;
		}

		effectsButton.SetLabel(remain.ToString());
	}

	/// <summary>
	/// Stores the effect name only; placing a clone is ShowEffect's job.
	/// </summary>
	internal void SetMyEffect(string effect)
	{
		effectToShow = effect;
	}

	/// <summary>
	/// Places the named effect at the next cone. It returns quietly without a cone, and logs and
	/// returns if the preloadedEffect container or the named child is missing. Any exception is
	/// logged instead of propagated, so the caller continues either way.
	/// </summary>
	internal void ShowEffect(string effect)
	{
		try
		{
			if (nextCone == null)
			{
				return;
			}

			if (preloadedEffect == null)
			{
				preloadedEffect = GameObject.Find("preloadedEffect");
				if (preloadedEffect == null)
				{
					Debug.LogError("Can not find preloadedEffect object");
					return;
				}
			}

			var prefab = utiles.findChildByName(preloadedEffect, effect, false);
			if (prefab == null)
			{
				Debug.LogError("Can not find effect object : + " + effect);
				return;
			}

			if (effectIns != null)
			{
				Destroy(effectIns);
			}

			effectIns = Instantiate(prefab) as GameObject;
			effectIns.SetActive(true);
			// The position is copied once, so the effect stays where the cone was at this moment.
			effectIns.transform.position = nextCone.transform.position;
			if (nextConePickable != null)
			{
				// The pickable cone keeps the clone's ShatterScreen, which is null when the clone
				// has none.
				nextConePickable.shatterEffect = effectIns.GetComponent<ShatterScreen>();
			}

			var lookAt_camPlayer = effectIns.GetComponent<LookAtTheTarget>();
			if (lookAt_camPlayer)
			{
				lookAt_camPlayer.target = camLookAt.transform;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	#endregion EFFECT

	/// <summary>
	/// Sets the disabled flag, greys out the mobile effect button and empties its progress bar.
	/// </summary>
	internal void disableEffectButton()
	{
		effectButtonDisabled = true;
		effectsButton.MakeDisabled();
		ppGuiEffect.progress = 0;
	}

	/// <summary>
	/// Hides the PC button. The mobile button is enabled and labelled with availableEffect only
	/// when that count is positive; zero or less gives a disabled button labelled 0.
	/// </summary>
	internal void effectInit()
	{
		effectsButtonPC.gameObject.SetActive(false);

		if (availableEffect <= 0)
		{
			effectsButton.MakeDisabled();
			effectsButton.SetLabel((0).ToString());
		}
		else
		{
			effectsButton.MakeEnabled();
			effectsButton.SetLabel(availableEffect.ToString());
		}
	}

	/// <summary>
	/// Restores the effect state for a new round: button enabled, progress 100, clone destroyed,
	/// and readyTimeEffect equal to effectTankMax so EffectButtonClicked accepts the next press.
	/// </summary>
	internal void resetEffect()
	{
		effectIsOn = false;
		effectsButton.MakeEnabled();
		ppGuiEffect.progress = 100;
		if (effectIns != null)
		{
			Destroy(effectIns);
		}
		effectToShow = string.Empty;
		readyTimeEffect = effectTankMax;
	}

	#endregion ACTION_CALLS

	#region FreeWilly

	/// <summary>
	/// Records an open-window action for the player's car with Open set to true.
	/// </summary>
	internal void FreeWillyOpenWindow(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new FreeWillyWindowAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = rigidPlayer.sessionId,
			Open = true
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// The recorded action leaves Open at its default false, which is what separates closing from
	/// opening.
	/// </summary>
	internal void FreeWillyCloseWindow(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new FreeWillyWindowAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = rigidPlayer.sessionId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion FreeWilly

	/// <summary>
	/// Prepares the session once the car is known. Outside multiplayer it starts the portal refresh
	/// loop, turns chat off, restores normal time and spawns or resets the car. Every mode then
	/// hands carControl to CarMain as slot 0, resets touch input and refreshes the car-specific
	/// buttons. Multiplayer returns early; other modes run the camera fly-by when a LookAtTheTarget
	/// is assigned, or start the game directly, and report the session start to GameData.
	/// </summary>
	internal void Init()
	{
		if (gameLogicType != "multiplayer")
		{
			StartCoroutine(refreshPortalSingle());
			ChatManager.showChat = false;
			ChatManager.enableChat = false;
			Time.timeScale = 1;
			InitCar();
		}

		// carControl comes from the PlayerCar setter, so it belongs to whichever car is current.
		carMain.Cars[0] = carControl;
		carMain.DisableCar(carMain.Cars[0]);
		carMain.SelectCar(carMain.Cars[0]);

		var input = GetComponent<RelayGUIInput>();
		input.callStart(); // reset finger
		input.enabled = true;

		checkButtons();

		var levelName = Application.loadedLevelName;
		var scoreKey = levelName + "_Score";
		var count = PlayerPrefsWrapper.GetFloat(scoreKey, 0f);
		if (gameLogicType == "multiplayer")
		{
			// The intro camera is aimed at the car only before the game starts and while it is not
			// over, so it is not retargeted once play has begun or ended.
			if (isGameOver == false && smLookAt != null && gameStarted == false)
			{
				smLookAt.target = playerCar.transform;
				smLookAt.enabled = true;
			}
			return;
		}

		if (smLookAt != null)
		{
			smLookAt.target = playerCar.transform;
			smLookAt.enabled = true;

			// InitCameraFlyBy starts the fly-by; startGame is called directly only when no intro
			// camera exists.
			InitCameraFlyBy();
		}
		else
		{
			startGame();
		}

		playerName = PlayerPrefsWrapper.GetString("playerName", "Player");
		if (gameLogicType == "time")
		{
			isDriftWar = gameModeStr == "Drift War";

			if (rankObject != null)
			{
				rankObject.gameObject.GetComponent<RankBoard>().Clear();
				rankObject.gameObject.SetActive(false);
			}

			// Difficulty strings other than "Hard", "Medium" or "Easy" leave the enum at None.
			var dif = SessionV0.GameDifficulty.None;
			if (currentDifficulty == "Hard")
			{
				dif = SessionV0.GameDifficulty.Hard;
			}
			else if (currentDifficulty == "Medium")
			{
				dif = SessionV0.GameDifficulty.Medium;
			}
			else if (currentDifficulty == "Easy")
			{
				dif = SessionV0.GameDifficulty.Easy;
			}

			if (isDriftWar)
			{
				GameData.SessionStarted(carModel, SessionV0.GameMode.DriftWare, dif);
			}
			else
			{
				GameData.SessionStarted(carModel, SessionV0.GameMode.DriftAttack, dif);
			}
		}
		else
		{
			// Every non-multiplayer mode other than "time" reports a free session and joins an
			// area named after the loaded scene.
			GameData.SessionStarted(carModel, SessionV0.GameMode.Free, SessionV0.GameDifficulty.None);
			GameData.JoinArea(Application.loadedLevelName);
		}

		if (GoalMarker.instance != null)
		{
			GoalMarker.instance.Hide();
		}
	}


	/// <summary>
	/// With a car already present, it only teleports the car back to spawnPosition and resets it.
	/// Otherwise it loads the prefab named carModel from Resources and sets it up. spawnPosition
	/// must be assigned before either path.
	/// </summary>
	internal void InitCar()
	{
		if (PlayerCar != null)
		{
			rigidPlayer.Teleport(spawnPosition.position, spawnPosition.rotation);
			rigidPlayer.Reset();

			return;
		}

		Debug.Log("current_body_model: " + carModel);

		if (carModel == "Lowrider")
		{
			var radio = FindObjectOfType<RadioChanger>();
			if (radio)
			{
				radio.LoadSong("StillDR");
			}
		}

		// A missing prefab logs and returns, leaving PlayerCar and the cached components unset.
		var tmp = (GameObject)Resources.Load(carModel);
		if (tmp == null)
		{
			Debug.LogError("Can not load prefab " + carModel);
			return;
		}

		// The prefab's PhotonView is disabled and given a random id from 2 to 99 before cloning,
		// since Random.Range with int bounds excludes the maximum. The prefab's view is enabled
		// again afterwards, and the clone is made while it is disabled.
		var _view = tmp.GetComponent<PhotonView>();
		if (_view)
		{
			_view.enabled = false;
			_view.viewID = UnityEngine.Random.Range(2, 100);
		}

		PlayerCar = Instantiate(tmp, spawnPosition.position, spawnPosition.rotation) as GameObject;

		if (_view)
		{
			_view.enabled = true;
		}

		// rigidPlayer was set by the PlayerCar setter on the line above.
		cars.Add(rigidPlayer);

		// In football scenes a ball is spawned with the car and published as NetworkBall.MyBall,
		// which Reset later moves to the centre spot.
		if (FootballGameController.Instance != null)
		{
			var ref_ball = Resources.Load<GameObject>("SoccerBall");
			var curr_ball = Instantiate(ref_ball) as GameObject;
			if (curr_ball != null)
			{
				curr_ball.name = "SoccerBall";
				NetworkBall.MyBall = curr_ball.GetComponent<NetworkBall>();
			}
			else
			{
				Debug.LogError("ball is null");
			}
		}

		// The Projector_Dirt children are enabled only in scenes flagged Snow or Sand, and their
		// tint comes from that scene parameter; Snow wins when both are set.
		var isSnowScene = SceneParameters.ParamExist("Snow");
		var isSandScene = SceneParameters.ParamExist("Sand");

		utiles.enableChildrenByName(PlayerCar.transform, (isSnowScene || isSandScene), "Projector_Dirt");
		if (isSnowScene || isSandScene)
		{
			var projector = utiles.findChildByName<Projector>(PlayerCar.transform, "Projector_Dirt", false);
			if (projector != null && projector.material != null)
			{
				if (isSnowScene)
				{
					var snowColor = (Color)SceneParameters.ParamValue("Snow", ParamError.DebugError);
					projector.material.color = snowColor;
				}
				else if (isSandScene)
				{
					var sandColor = (Color)SceneParameters.ParamValue("Sand", ParamError.DebugError);
					projector.material.color = sandColor;
				}
				else
				{
					// default color
					projector.material.color = new Color32(204, 120, 66, 200);
				}
			}
		}

		// Marks this car as the local player and records whether the session is networked.
		rigidPlayer.IsPlayer = true;
		rigidPlayer.IsMultiplayer = NetworkLobby.IsMultiplayer();

		var neon = PlayerCar.transform.FindChild("Neon");
		if (neon != null && neon.light != null)
		{
			var neonColor = new Color();
			neonColor.a = PlayerPrefsWrapper.GetFloat("NeonColor_a", 1f);
			neonColor.r = PlayerPrefsWrapper.GetFloat("NeonColor_r", 1f);
			neonColor.g = PlayerPrefsWrapper.GetFloat("NeonColor_g", 1f);
			neonColor.b = PlayerPrefsWrapper.GetFloat("NeonColor_b", 1f);
		}
	}

	#region REPLAY_SAVING_OPERTATION

	/// <summary>
	/// Saves the current timeline into the first free replay slot. When GetFreeSlot returns -1, the
	/// user gets a message and nothing is written. Serialization and file errors are logged, not
	/// thrown.
	/// </summary>
	[ContextMenu("SaveReplay")]
	internal void OnSaveReplay()
	{
		// check empty replay
		var index = GameManager.GetFreeSlot();
		if (index == -1)
		{
			GuiManager.ShowCustomMessage("No free slot avaliable");
			Debug.LogError("No free slot avaliable");
			return;
		}

		try
		{
			var r = instance.Snapshot;
			SaveReplay(r, index);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Writes the bytes from replay.Write() to replay&lt;slot&gt;.dat under persistentDataPath, so
	/// slot 2 becomes replay2.dat. Any existing file is overwritten.
	/// </summary>
	internal void SaveReplay(GameSessionData replay, int slot)
	{
		var replayPath = Application.persistentDataPath + "/replay" + slot + ".dat";
		System.IO.File.WriteAllBytes(replayPath, replay.Write());
	}

	#endregion REPLAY_SAVING_OPERTATION

	/// <summary>
	/// An open portal takes precedence over the next cone as the camera look-at target; when no
	/// portal exists, nextCone must be non-null.
	/// </summary>
	internal void UpdateLookAtTarget()
	{
		if (PortalEnter.instance != null)
		{
			camLookAt.SetTarget(PortalEnter.instance.transform);
		}
		else
		{
			camLookAt.SetTarget(nextCone.transform);
		}
	}

	#region SHOW_HIDE_GUI

	/// <summary>
	/// Watchers get the watcher GUI, and everyone else gets the normal GUI plus showEverPlay during
	/// replays. Either way a replay passes false, hiding the live controls.
	/// </summary>
	internal void ShowGUI()
	{
		if (isWatcher)
		{
			GUIManager.instance.showWatcherGUI(IsReplay == false);
		}
		else
		{
			GUIManager.instance.showGUI(IsReplay == false);
			if (IsReplay)
			{
				GUIManager.instance.showEverPlay(true);
			}
		}
	}

	internal void HideGUI()
	{
		GUIManager.instance.showGUI(false);
	}

	#endregion SHOW_HIDE_GUI

	/// <summary>
	/// Football only. Networked players are sorted by their FootballTeam property into red, blue
	/// and no team, and players without a NetworkRigidbody are skipped. The local player's goal
	/// marker points at the opposing goal, so red looks at blueGoal; a local player without a team
	/// hides it. Each board shows only for a team with players and, when a CarMain exists, only
	/// while not paused.
	/// </summary>
	public void updateTeamRank()
	{
		if (FootballGameController.Instance == null)
		{
			return;
		}


		var redPlayers = new List<PhotonPlayer>();
		var bluePlayers = new List<PhotonPlayer>();
		var noTeamPlayers = new List<PhotonPlayer>();

		var isLocalPlayerPlaying = false;

		foreach (var photonPlayer in PhotonNetwork.playerList)
		{
			if (photonPlayer.customProperties.ContainsKey("FootballTeam"))
			{
				var netRigidbody = NetworkRigidbody.Get(photonPlayer);
				if (netRigidbody == null)
				{
					continue;
				}

				// The property is stored as an int and cast to the enum, so values other than Red
				// and Blue land in the no-team branch.
				var playerFootballTeam = (FootballTeam)(int)photonPlayer.customProperties["FootballTeam"];
				if (playerFootballTeam == FootballTeam.Red)
				{
					redPlayers.Add(photonPlayer);

					if (photonPlayer.isLocal)
					{
						GoalMarker.instance.targetToLookAt = FootballGameController.Instance.blueGoal.transform;
						GoalMarker.instance.ShowRedMarker();
					}
					netRigidbody.footballTeam = FootballTeam.Red;
					var readyProxy = netRigidbody.gameObject.GetComponentInChildren<PrepareRacer>();
					if (readyProxy != null)
					{
						readyProxy.SetTeamFlag("RED");
					}
				}
				else if (playerFootballTeam == FootballTeam.Blue)
				{
					bluePlayers.Add(photonPlayer);

					if (photonPlayer.isLocal)
					{
						GoalMarker.instance.targetToLookAt = FootballGameController.Instance.redGoal.transform;
						GoalMarker.instance.ShowBlueMarker();
					}
					netRigidbody.footballTeam = FootballTeam.Blue;
					var readyProxy = netRigidbody.gameObject.GetComponentInChildren<PrepareRacer>();
					if (readyProxy != null)
					{
						readyProxy.SetTeamFlag("BLUE");
					}
				}
				else
				{
					noTeamPlayers.Add(photonPlayer);

					// Deactivate marker if local player has no team
					if (photonPlayer.isLocal)
					{
						GoalMarker.instance.targetToLookAt = null;
						GoalMarker.instance.targetToFollow = null;
						GoalMarker.instance.Hide();
					}

					netRigidbody.footballTeam = FootballTeam.None;
				}

				// Set flag out for every player
				netRigidbody.SetFlagOut();
			}
		}


		var teamRedName = "Red Team";
		var teamBlueName = "Blue Team";
		var teamRedScore = 0;
		var teamBlueScore = 0;

		// Missing room score properties leave both scores at 0.
		if (PhotonNetwork.room.customProperties.ContainsKey("BlueTeamScore"))
		{
			teamRedScore = (int)PhotonNetwork.room.customProperties["BlueTeamScore"];
		}
		if (PhotonNetwork.room.customProperties.ContainsKey("RedTeamScore"))
		{
			teamBlueScore = (int)PhotonNetwork.room.customProperties["RedTeamScore"];
		}

		if (redPlayers != null && redPlayers.Count > 0)
		{
			if (carMain == null || gamePaused == false)
			{
				rankObject.gameObject.SetActive(true);
			}
			rankObject.GetComponent<RankBoard>().RefreshBoardWithTeam(teamRedName, redPlayers, teamBlueScore);
		}
		else
		{
			rankObject.gameObject.SetActive(false);
		}

		if (bluePlayers != null && bluePlayers.Count > 0)
		{
			if (carMain == null || gamePaused == false)
			{
				rankObject2.gameObject.SetActive(true);
			}
			rankObject2.GetComponent<RankBoard>().RefreshBoardWithTeam(teamBlueName, bluePlayers, teamRedScore);
		}
		else
		{
			rankObject2.gameObject.SetActive(false);
		}

		FootballGameController.Instance.UpdateScoreBoard(teamRedScore, teamBlueScore);
	}

	/// <summary>
	/// Free mode shows no ranking. Time trials fill one board from FollowCone.GetRanking; other
	/// modes group networked players by club and fill up to two boards.
	/// </summary>
	public void updateRankLabel()
	{
		if (isFreeMode)
		{
			return;
		}

		if (gameLogicType == "time")
		{
			var data = FollowCone.GetRanking(playerName, rigidPlayer.ConeCollected);
			if (rankObject != null)
			{
				if (rankObject.gameObject.activeSelf == false)
				{
					rankObject.gameObject.SetActive(true);
				}
				rankObject.GetComponent<RankBoard>().RefreshBoardWith(string.Empty, data);
			}
		}
		else
		{
			var ranks = NetworkLobby.Instance.GetRanking();
			var dict = new Dictionary<string, List<RankBoard.RankedPlayer>>();
			// reversed order
			string myClubID = null;
			// GetRanking's list is read from the end: with 3 players, i = 0 takes ranks[2] and
			// gives it rank 1, and i = 2 takes ranks[0] with rank 3.
			for (int i = 0; i < ranks.Count; i++)
			{
				var rankedPlayer = new RankBoard.RankedPlayer();
				var pos = ranks.Count - i - 1;
				rankedPlayer.player = ranks[pos];
				rankedPlayer.rank = i + 1;

				if (rankedPlayer.player.customProperties.ContainsKey("clubID"))
				{
					rankedPlayer.clubID = (string)rankedPlayer.player.customProperties["clubID"];
				}
				// Players with a missing or empty clubID share the "NO CLUB" group.
				if (string.IsNullOrEmpty(rankedPlayer.clubID))
				{
					rankedPlayer.clubID = "NO CLUB";
				}

				// myClubID is set only when a second player joins an existing named club, so it
				// ends as the last named club seen with at least two members; single-member clubs
				// never set it.
				if (dict.ContainsKey(rankedPlayer.clubID))
				{
					var list = dict[rankedPlayer.clubID];
					list.Add(rankedPlayer);

					if (rankedPlayer.clubID != "NO CLUB")
					{
						myClubID = rankedPlayer.clubID;
					}
				}
				else
				{
					var newList = new List<RankBoard.RankedPlayer>();
					newList.Add(rankedPlayer);

					dict.Add(rankedPlayer.clubID, newList);
				}
			}

			var player_list = new List<RankBoard.RankedPlayer>();
			var enemy_list = new List<RankBoard.RankedPlayer>();
			var enemy_name = string.Empty;
			var player_name = string.Empty;
			// With one group, everyone goes on the first board, titled "Free 4 All" if that group
			// is "NO CLUB" and "Practice" otherwise.
			if (dict.Count == 1)
			{
				// in hangout
				player_name = "Practice";

				// in free for all
				if (dict.ContainsKey("NO CLUB"))
				{
					player_name = "Free 4 All";
				}

				foreach (var item in dict)
				{
					player_list.AddRange(item.Value);
				}
			}
			else if (dict.Count > 1)
			{
				// loneRangerText becomes "Free 4 All" only when more than one player has no club.
				var free4All = dict.ContainsKey("NO CLUB");
				var loneRangerText = "Lone Ranger";
				if (free4All)
				{
					if (dict["NO CLUB"].Count > 1)
					{
						loneRangerText = "Free 4 All";
					}
				}

				if (utiles.IsNullOrEmpty(myClubID))
				{
					// Without a multi-member club, more than two groups are merged onto one board.
					// Exactly two groups become the two boards in dictionary order, with "NO CLUB"
					// titled by loneRangerText.
					if (dict.Count > 2)
					{
						player_name = free4All ? "Free 4 All" : "Club War";

						foreach (var item in dict)
						{
							player_list.AddRange(item.Value);
						}
					}
					else
					{
						foreach (var item in dict)
						{
							var title = item.Key;
							if (item.Key == "NO CLUB")
							{
								title = loneRangerText;
							}

							if (player_list.Count == 0)
							{
								player_name = title;
								player_list.AddRange(item.Value);
							}
							else
							{
								enemy_name = title;
								enemy_list.AddRange(item.Value);
							}
						}
					}
				}
				else
				{
					// With a multi-member club, that club fills the first board and all other
					// groups fill the second. With two groups the second is titled by the other
					// club's name or "Lone Ranger"; with more it is "Club Mix" or "Free 4 All".
					player_name = myClubID;

					player_list.AddRange(dict[myClubID]);

					foreach (var item in dict)
					{
						if (item.Key != myClubID)
						{
							if (dict.Count <= 2)
							{
								enemy_name = free4All ? "Lone Ranger" : item.Key;
							}
							else
							{
								enemy_name = free4All ? "Free 4 All" : "Club Mix";
							}

							enemy_list.AddRange(item.Value);
						}
					}
				}
			}

			// The boards' button is enabled only when a second board has players and a title.
			var enableButton = false;
			if (enemy_list.Count > 0 && enemy_name != string.Empty)
			{
				enableButton = true;
			}

			// First Board
			if (player_list != null && player_list.Count > 0)
			{
				if (player_list.Count > 1)
				{
					// Sorting by rank descending lists the largest rank number first, so ranks 1,
					// 2, 3 display as 3, 2, 1.
					player_list = player_list.OrderByDescending(x => x.rank).ToList();
				}

				if (carMain == null || gamePaused == false)
				{
					rankObject.gameObject.SetActive(true);
				}
				rankObject.GetComponent<RankBoard>().RefreshBoardWith(player_name, player_list, enableButton, enemy_list.Count > 0);
			}
			else
			{
				rankObject.gameObject.SetActive(false);
			}

			// Secons Board
			if (enemy_list != null && enemy_list.Count > 0)
			{
				if (enemy_list.Count > 1)
				{
					enemy_list = enemy_list.OrderByDescending(x => x.rank).ToList();
				}

				if (carMain == null || gamePaused == false)
				{
					rankObject2.gameObject.SetActive(true);
				}
				rankObject2.GetComponent<RankBoard>().RefreshBoardWith(enemy_name, enemy_list, enableButton, player_list.Count > 0);
			}
			else
			{
				rankObject2.gameObject.SetActive(false);
			}
		}
	}

	#region REPLAY_RECONSTRUCTION

	/// <summary>
	///   snapshot object
	/// </summary>
	// ReSharper disable once InconsistentNaming
	public GameSessionData Snapshot
	{
		// Each read builds a new GameSessionData filled from the current session, so repeated
		// reads give separate objects.
		get
		{
			var result = new GameSessionData();
			result.FillFrom(this);
			return result;
		}
	}

	/// <summary>
	/// Unsubscribes the XP handler from GameData.Current, which outlives this component. It also
	/// removes the banner ad when free mode ends without exitProperly, and restores normal time.
	/// </summary>
	private void OnDestroy()
	{
		GameData.Current.OnAddXP -= onXPAdded;

		if (isFreeMode && exitProperly == false)
		{
			AdManager.DestroyBannerAd();
		}
		Time.timeScale = 1;
	}

	#endregion REPLAY_RECONSTRUCTION

	/// <summary>
	/// Editor aid: finds coneSpawnPoint by name if it is unset, then draws a green downward ray and
	/// the red spawn square. With radius 50 the square is 100 units on each side, the same area
	/// getRandomConePos uses.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (coneSpawnPoint == null)
		{
			var go = GameObject.Find("coneSpawnPoint");
			if (go)
			{
				coneSpawnPoint = go.transform;
			}
		}

		if (coneSpawnPoint == null)
		{
			return;
		}

		Gizmos.color = Color.green;
		Gizmos.DrawRay(coneSpawnPoint.position, coneSpawnPoint.TransformDirection(Vector3.down));

		var offX = Vector3.right * coneSpawnRadius;
		var offZ = Vector3.forward * coneSpawnRadius;
		var a = coneSpawnPoint.position - offX - offZ;
		var b = coneSpawnPoint.position - offX + offZ;
		var c = coneSpawnPoint.position + offX + offZ;
		var d = coneSpawnPoint.position + offX - offZ;

		Gizmos.color = Color.red;
		Gizmos.DrawLine(a, b);
		Gizmos.DrawLine(b, c);
		Gizmos.DrawLine(c, d);
		Gizmos.DrawLine(d, a);
	}

	/// <summary>
	/// Static wrapper around Time.timeScale; setting it affects the whole game, not only this
	/// session.
	/// </summary>
	public static float timeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			Time.timeScale = value;
		}
	}

	/// <summary>
	/// Finds the first direct child of pathObject named "StartMarker", activates or deactivates it
	/// with its children, and returns it; returns null when there is none.
	/// </summary>
	internal GameObject setMarker(GameObject pathObject, bool flag)
	{
		GameObject startMarker = null;
		foreach (Transform child in pathObject.transform)
		{
			if (child.gameObject.name == "StartMarker")
			{
				startMarker = child.gameObject;
				break;
			}
		}

		if (startMarker != null)
		{
			startMarker.SetActiveRecursively(flag);
		}
		return startMarker;
	}

	#region CAMERA_FLY_BY

	/// <summary>
	/// Runs only when a PlayMakerProxy exists. Each tutorial is shown at most once, remembered by a
	/// 1 in its prefs key. In time mode, the easy tutorial comes first on any non-war difficulty,
	/// later Medium or Hard sessions show their own, and Drift War shows entry 3. Free mode shows
	/// one random free tutorial once. The fly-by then starts, using the car animation object if
	/// there is one.
	/// </summary>
	internal void InitCameraFlyBy()
	{
		var playMaker = PlayMakerProxy.Instance;
		if (playMaker == null)
		{
			return;
		}

		if (gameLogicType == "time")
		{
			// Only a non-empty array is checked, while the branches read entries 0 to 3.
			if (timetrialTutorials.Length > 0)
			{
				var tut_easy_val = PlayerPrefsWrapper.GetInt("TutorialEasy", 0);
				var tut_med_val = PlayerPrefsWrapper.GetInt("TutorialMedium", 0);
				var tut_hard_val = PlayerPrefsWrapper.GetInt("TutorialHard", 0);
				var tut_wars_val = PlayerPrefsWrapper.GetInt("TutorialWars", 0);

				if (!isDriftWar && tut_easy_val != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialEasy", 1);
					playMaker.tutorialObject = timetrialTutorials[0];
				}
				else if (!isDriftWar && currentDifficulty == "Medium" && tut_med_val != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialMedium", 1);
					playMaker.tutorialObject = timetrialTutorials[1];
				}
				else if (!isDriftWar && currentDifficulty == "Hard" && tut_hard_val != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialHard", 1);
					playMaker.tutorialObject = timetrialTutorials[2];
				}

				if (isDriftWar && tut_wars_val != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialWars", 1);
					playMaker.tutorialObject = timetrialTutorials[3];
				}
			}
		}
		else if (gameLogicType == "free")
		{
			if (freeModeTutorials.Length > 0)
			{
				var tut_value = PlayerPrefsWrapper.GetInt("TutorialFree", 0);

				if (tut_value != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialFree", 1);
					// Random.Range with int bounds excludes the upper bound, so every index of the
					// array can be picked.
					playMaker.tutorialObject = freeModeTutorials[UnityEngine.Random.Range(0, freeModeTutorials.Length)];
				}
			}
		}

		if (carAnim != null)
		{
			playMaker.AnimationObject = carAnim.gameObject;
		}

		playMaker.StartFlyBy();
	}

	#endregion CAMERA_FLY_BY

	/// <summary>
	/// Aims every laser at the player, then back at the next cone after 4 seconds. CancelInvoke
	/// restarts the 4-second wait on each call instead of queuing several.
	/// </summary>
	public void LaserOnPlayer()
	{
		foreach (var tmpLookAt in laserLookAtTarget)
		{
			if (tmpLookAt != null)
			{
				tmpLookAt.target = playerCar.transform;
			}
		}
		CancelInvoke("LaserOnCone");
		Invoke("LaserOnCone", 4);
	}

	/// <summary>
	/// Does nothing when there is no next cone.
	/// </summary>
	public void LaserOnCone()
	{
		if (nextCone != null && laserLookAtTarget != null)
		{
			foreach (var tmpLookAt in laserLookAtTarget)
			{
				tmpLookAt.target = nextCone.transform;
			}
		}
	}

	/// <summary>
	/// Handler for GameData.Current.OnAddXP. In non-private sessions it shows the XP popup with the
	/// amount, so data 25 shows "25XP", and hides it 1.5 seconds after the latest gain. data must
	/// be a boxed int.
	/// </summary>
	internal void onXPAdded(object sender, object data)
	{
		if (this == null)
		{
			Debug.LogError("this is null");
			GameData.Current.OnAddXP += onXPAdded;
			return;
		}

		var guiM = GUIManager.instance;
		if (guiM == null)
		{
			Debug.LogError("GUIManager is null");
			return;
		}

		if (guiM.xpAnimation == null)
		{
			Debug.LogError("XpAnimation is null");
			return;
		}

		if (!isPrivate)
		{
			guiM.xpAnimation.SetActive(true);
			// The coroutine is started and stopped by name so a new gain cancels the pending hide;
			// StopCoroutine with a string only stops coroutines started with that string.
			StopCoroutine("disableXpAnimation");
			StartCoroutine("disableXpAnimation", guiM);

			var label = utiles.findChildByName<UILabel>(guiM.xpAnimation, "Xpcount", false);
			if (label != null)
			{
				label.text = (int)data + "XP";
			}
		}
	}

	private IEnumerator disableXpAnimation(GUIManager gm)
	{
		yield return new WaitForSeconds(1.5f);
		gm.xpAnimation.SetActive(false);
	}

	#region BECOMING_DANGEROUS

	/// <summary>
	/// The style events below share a pattern. They are ignored after game over; otherwise they set
	/// styleGui to a label and icon and start a hold timer, and while it runs Update does not
	/// replace the label with live drift or air readouts. A goal holds for 4 seconds.
	/// </summary>
	public void ShowStyleGuiForGoal()
	{
		if (isGameOver)
		{
			return;
		}

		Debug.Log("ShowStyleGuiForGoal");

		styleGui.Set("x 1", "goalscore", false, false);
		lastGoalScore = 4f;
	}

	/// <summary>
	/// Shows the donut multiplier from DetectDonut's totalRotation, for example "x2", held for 2
	/// seconds.
	/// </summary>
	public void didDonut()
	{
		if (isGameOver)
		{
			return;
		}

		Debug.Log("Donut!");

		GameData.Donut();

		styleGui.Set("x" + detectDonut.totalRotation, "car360", false, false);
		lastDonut = 2f;
	}

	/// <summary>
	/// Counted once per round: hasFalconSit blocks repeats until ResetStates clears it.
	/// </summary>
	public void EagleSits()
	{
		if (isGameOver)
		{
			return;
		}

		if (hasFalconSit)
		{
			return;
		}

		Debug.Log("Eagle Sits!");
		hasFalconSit = true;

		GameData.FalconSitsOnCarHood();
		styleGui.Set("x 1", "eaglesits", false, false);
		lastEagleSit = 4f;
	}

	/// <summary>
	/// hasTigerHit is static, so it is shared by all sessions and kept across scene loads until
	/// ResetStates clears it.
	/// </summary>
	public void TigerHit()
	{
		if (isGameOver)
		{
			return;
		}

		if (hasTigerHit)
		{
			return;
		}

		Debug.Log("TigerHit!");
		hasTigerHit = true;

		GameData.TigerHits();
		styleGui.Set("x 1", "tigerhits", false, false);
		lastTigerHits = 4f;
	}

	/// <summary>
	/// Multiplayer only. Increments the hitter's hat count, shows it as "x" plus the count, and
	/// broadcasts the new count to every client, this one included.
	/// </summary>
	public void hitHat(NetworkRigidbody player)
	{
		if (isGameOver || !NetworkLobby.IsMultiplayer())
		{
			return;
		}

		Debug.Log("Hats Off!");
		player.HatsOff++;

		GameData.HatsOff();
		styleGui.Set("x" + player.HatsOff.ToString(), "hithat", false, false);
		lastHatHit = 2f;

		if (NetworkLobby.IsMultiplayer())
		{
			Debug.Log("hat hit");
			photonView.RPC("IHitHat", PhotonTargets.All, PhotonNetwork.player, player.HatsOff);
		}
	}

	/// <summary>
	/// Counts only when the given player is the local player's car.
	/// </summary>
	public void bustedSnowman(NetworkRigidbody player)
	{
		if (isGameOver || !NetworkLobby.IsMultiplayer())
		{
			return;
		}

		if (player != rigidPlayer)
		{
			return;
		}

		player.SnowmanBusted++;

		GameData.SnowManBursted();
		styleGui.Set("x" + player.SnowmanBusted.ToString(), "snowman", false, false);
		lastSnowmanHit = 2f;
	}

	/// <summary>
	/// The bulb count always rises, but the label and its 2-second hold appear only when the drift
	/// calculator's skidTime is 0 or less.
	/// </summary>
	public void HitBulb()
	{
		if (isGameOver)
		{
			return;
		}

		bulbCount++;

		GameData.BulbBurst();
		if (driftCalculator.skidTime <= 0)
		{
			styleGui.Set("x" + bulbCount.ToString(), "bulbburst", false, false);
			lastBulbTaken = 2f;
		}
	}

	/// <summary>
	/// Clears the once-per-round flags, the bulb counter and every hold timer, so Update resumes
	/// live readouts at once.
	/// </summary>
	internal void ResetStates()
	{
		hasFalconSit = false;
		hasTigerHit = false;
		bulbCount = 0;
		lastHatHit = 0;
		lastBulbTaken = 0;
		lastSnowmanHit = 0;
		lastEagleSit = 0;
		lastTigerHits = 0;
		lastDonut = 0;
		lastGoalScore = 0;
	}

	/// <summary>
	/// Plain container for a rigidbody's position, rotation and velocities.
	/// </summary>
	internal class CarState
	{
		internal Vector3 pos;
		internal Quaternion rot;
		internal Vector3 vel;
		internal Vector3 angularVel;
	}

	private float lastBulbTaken;
	private float lastHatHit;
	private float lastSnowmanHit;
	private float lastEagleSit;
	private float lastTigerHits;
	private bool hasFalconSit;
	public static bool hasTigerHit;
	private int bulbCount;
	private float lastDonut;
	private float lastGoalScore;

	#endregion BECOMING_DANGEROUS

	private float lastCurrentTime;

	/// <summary>
	/// Replays only apply the speed-0 freeze and never advance the clock. Live play advances
	/// CurrentTime by the scaled frame time, so a pause with timeScale 0 also stops the session
	/// clock and the stamps on new actions.
	/// </summary>
	private void Update()
	{
		if (IsReplay)
		{
			if (speed == 0)
			{
				for (int i = 0; i < NetworkRigidbody.all.Count; i++)
				{
					var rigid = NetworkRigidbody.all[i];
					rigid.Reset(false);
				}
			}
			return;
		}

		CurrentTime += Time.deltaTime;
		// deltaTime is measured from the previous frame's end time to this frame's end time, and
		// is clamped to 0..1 so a long stall cannot give a large step.
		deltaTime = Mathf.Clamp01(CurrentTime - lastCurrentTime);
		// Reset sets CurrentTime to 0 without touching lastCurrentTime, so the next difference is
		// negative and the clamp gives deltaTime 0 for one frame.
		lastCurrentTime = CurrentTime;
		// This is the rigidbody on the session's own object; the style display below runs only
		// when the object has one.
		if (rigidbody == null)
		{
			return;
		}

		// Hold timers count down by the scaled frame time and may end slightly below zero, which
		// still counts as expired.
		if (lastDonut > 0)
		{
			lastDonut -= Time.deltaTime;
		}
		if (lastBulbTaken > 0)
		{
			lastBulbTaken -= Time.deltaTime;
		}
		if (lastHatHit > 0)
		{
			lastHatHit -= Time.deltaTime;
		}
		if (lastSnowmanHit > 0)
		{
			lastSnowmanHit -= Time.deltaTime;
		}
		if (lastEagleSit > 0)
		{
			lastEagleSit -= Time.deltaTime;
		}
		if (lastTigerHits > 0)
		{
			lastTigerHits -= Time.deltaTime;
		}
		if (lastGoalScore > 0)
		{
			lastGoalScore -= Time.deltaTime;
		}

		// Being airborne or on a side wheelie cancels every hold, so the live readout shows at
		// once. wheelieTime and airTime are read without null checks here, relying on the
		// PlayerCar setter having created both.
		if (wheelieTime.currentSideWheelieTime > 0 || airTime.currentAirTime > 0)
		{
			lastBulbTaken = 0; lastHatHit = 0; lastSnowmanHit = 0; lastEagleSit = 0; lastTigerHits = 0; lastDonut = 0; lastGoalScore = 0;
		}

		// Priority when no hold is active: drift, wall tap, front wheelie, rear wheelie, side
		// wheelie, then air time, each shown with one decimal, so 2.37 displays as "2.4". The
		// onDunes flag, a missing styleGui or a visible race HUD suppress all of them.
		if (RelayGUIInput.instance.onDunes
			|| styleGui == null
			|| (lastBulbTaken > 0 || lastHatHit > 0 || lastSnowmanHit > 0
				|| lastEagleSit > 0 || lastDonut > 0 || lastTigerHits > 0
				|| lastGoalScore > 0) || RaceManager.HudIsVisible)
		{
			//do nothing
		}
		else if (driftCalculator != null && driftCalculator.skidTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", driftCalculator.skidTime), "drifting2", true, true);
		}

		else if (wallTapper != null && wallTapper.currentTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", wallTapper.currentTime), "carrise", true, true);
		}
		else if (wheelieTime != null && wheelieTime.currentFrontWheelieTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", wheelieTime.currentFrontWheelieTime), "carrise", true, true);
		}

		else if (wheelieTime != null && wheelieTime.currentRearWheelieTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", wheelieTime.currentRearWheelieTime), "carrise", true, true);
		}

		else if (wheelieTime != null && wheelieTime.currentSideWheelieTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", wheelieTime.currentSideWheelieTime), "carside", true, true);
		}
		else if (airTime != null && airTime.currentAirTime > 0)
		{
			styleGui.Set(String.Format("{0:0.0}", airTime.currentAirTime), "carair", true, true);
		}
	}

	/// <summary>
	/// Enables the initializer for the chosen mode and picks the intro button. Free and time-trial
	/// modes get skip-intro, multiplayer gets start-multiplayer, and neither appears during
	/// replays. Only the master client pre-starts the multiplayer mode.
	/// </summary>
	internal void switchTo(GameMode gm)
	{
		switch (gm)
		{
			case GameMode.FreeMode:
				InitializeFreeMode.instance.enabled = true;
				skipIntroButton.gameObject.SetActive(!IsReplay);
				startMultButton.gameObject.SetActive(false);
				break;

			case GameMode.TimetrialMode:
				InitializeTimeTrialMode.instance.enabled = true;
				skipIntroButton.gameObject.SetActive(!IsReplay);
				startMultButton.gameObject.SetActive(false);
				break;

			case GameMode.PathMode:
				Debug.LogError("============================= ?????");
				break;

			case GameMode.MultiplayerMode:
				InitializeMultiplayerTimeTrialMode.instance.enabled = true;
				skipIntroButton.gameObject.SetActive(false);
				startMultButton.gameObject.SetActive(!IsReplay);
				if (PhotonNetwork.isMasterClient)
				{
					InitializeMultiplayerTimeTrialMode.instance.PreStartMultiplayerMode();
				}
				break;

			default:
				Debug.LogError("unknown mode " + gm);
				break;
		}
	}

	/// <summary>
	/// Runs once per round, since Reset clears statsRegistered. For players, cone counts are added
	/// to the totals, and each consumable's consumed count in prefs grows by this session's use
	/// only when the new total stays within what is owned. Example: NOS 10, stored consumed 8 and 3
	/// used now gives 11, so nothing is written. Watchers skip all of this, but the session is
	/// still finished and uploaded.
	/// </summary>
	internal void RegisterStats()
	{
		if (statsRegistered)
		{
			return;
		}

		var input = RelayGUIInput.instance;
		if (isWatcher == false)
		{
			if (gameMode == GameMode.MultiplayerMode)
			{
				GameData.Current.ConeMultiCount += rigidPlayer.ConeCollected;
			}
			if (gameMode == GameMode.TimetrialMode)
			{
				// Time-trial cones go to a temporary per-difficulty key such as
				// "tempConeEasyCount".
				var key = "Cone" + currentDifficulty + "Count";
				var amount = PlayerPrefsWrapper.GetInt("temp" + key, 0);
				PlayerPrefsWrapper.SetInt("temp" + key, amount + rigidPlayer.ConeCollected);
			}

			var NOS = PlayerPrefsWrapper.GetInt("NOS");
			var ConsumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos");
			var NewConsumedNos = ConsumedNos + consumedNos;
			if (NewConsumedNos <= NOS)
			{
				PlayerPrefsWrapper.SetInt("ConsumedNos", NewConsumedNos);
			}

			var SMOKE = PlayerPrefsWrapper.GetInt("SMOKE");
			var ConsumedSmoke = PlayerPrefsWrapper.GetInt("ConsumedSmoke");
			var NewConsumedSmoke = ConsumedSmoke + consumedSmoke;
			if (NewConsumedSmoke <= SMOKE)
			{
				PlayerPrefsWrapper.SetInt("ConsumedSmoke", NewConsumedSmoke);
			}

			var EFFECT = PlayerPrefsWrapper.GetInt("EFFECT");
			var ConsumedEffect = PlayerPrefsWrapper.GetInt("ConsumedEffect");
			var NewConsumedEffect = ConsumedEffect + consumedEffect;
			if (NewConsumedEffect <= EFFECT)
			{
				PlayerPrefsWrapper.SetInt("ConsumedEffect", NewConsumedEffect);
			}
		}

		statsRegistered = true;
		GameData.SessionFinished();
		GameData.Upload(null, null);
	}

	/// <summary>
	/// The axle button is visible only for cars with AxleSupport, and showing it also records one
	/// axle toggle; the siren and vanish buttons follow the presence of their components.
	/// </summary>
	internal void checkButtons()
	{
		if (axleSupport != null)
		{
			axleButton.SetActive(true);
			ToggleAxle();
		}
		else
		{
			axleButton.SetActive(false);
		}

		sirenButton.gameObject.SetActive(policeSiren != null);
		vanishButton.gameObject.SetActive(carVanish != null);
	}

	#region MEM_MONITORING

	/// <summary>
	/// Sums GetMemSize over every action in the timeline and divides by 1024, so a total of 2048
	/// returns 2.
	/// </summary>
	public float GetMemSize()
	{
		var tot = 0f;
		var it = actions.First;
		while (it != null)
		{
			var item = it.Value;
			tot += item.GetMemSize();
			it = it.Next;
		}
		return tot / 1024.0f;
	}

	#endregion MEM_MONITORING

	/// <summary>
	/// Picks a point in a square, not a circle, around coneSpawnPoint: x and z each vary by up to
	/// coneSpawnRadius, and y stays at the spawn point's height.
	/// </summary>
	public Vector3 getRandomConePos()
	{
		var pos = coneSpawnPoint.position;
		pos.x += UnityEngine.Random.Range(-coneSpawnRadius, coneSpawnRadius);
		pos.z += UnityEngine.Random.Range(-coneSpawnRadius, coneSpawnRadius);
		return pos;
	}

	/// <summary>
	/// Returns true when the call paused the game and false when it resumed. Without a CarMain on
	/// this object it only toggles director mode and returns false. Offline, pausing sets timeScale
	/// to 0 and records a slow-motion action, and resuming restores Settings.DirectorTimeScale;
	/// online, time keeps running.
	/// </summary>
	public bool TogglePause()
	{
		if (Director.instance != null && RelayGUIInput.instance != null)
		{
			RelayGUIInput.instance.ToggleDirectorMode();
		}

		var result = false;
		var mgr = gameObject.GetComponent<CarMain>();
		if (mgr != null)
		{
			if (gamePaused == false)
			{
				result = true;
				gamePaused = true;
				isSlowMo = false;
				if (PhotonNetwork.connected == false)
				{
					Time.timeScale = 0;
				}
				if (PhotonNetwork.connected == false)
				{
					SlowButtonClicked();
				}

				// Only rigidbodies this client owns are paused, leaving remote cars to their
				// owners.
				for (int i = 0; i < NetworkRigidbody.all.Count; i++)
				{
					if (NetworkRigidbody.all[i].IsMine)
					{
						NetworkRigidbody.all[i].Pause();
					}
				}
			}
			else
			{
				result = false;
				gamePaused = false;
				isSlowMo = false;
				if (PhotonNetwork.connected == false)
				{
					Time.timeScale = Settings.DirectorTimeScale;
				}
				slowmoButton.MakeEnabled();

				for (int i = 0; i < NetworkRigidbody.all.Count; i++)
				{
					if (NetworkRigidbody.all[i].IsMine)
					{
						NetworkRigidbody.all[i].Resume();
					}
				}
			}

			if (GUIManager.instance != null)
			{
				GUIManager.instance.ShowHidePauseMenu(gamePaused);
			}
		}
		return result;
	}

	private void PauseGame()
	{
		var paused = TogglePause();
	}

	/// <summary>
	/// Clears the timeline for a new round. CreateCarAction entries whose car still exists are kept
	/// with their times set to 0, so they sit at the start of the new timeline; every other entry
	/// is removed.
	/// </summary>
	public void ResetActions()
	{
		var item = actions.First;
		while (item != null)
		{
			// next is read before Remove because removing a node detaches it and clears its Next.
			var next = item.Next;
			var action = item.Value as CreateCarAction;
			if (action != null)
			{
				if (action.car == null)
				{
					actions.Remove(item);
				}
				else
				{
					action.TimeStart = action.TimeEnd = 0;
				}
				item = next;
			}
			else
			{
				actions.Remove(item);
				item = next;
			}
		}
	}

	#region ACTION_CALLS

	/// <summary>
	/// Online, the press goes as an RPC to all clients, this one included, so each records the same
	/// action; offline it is applied directly.
	/// </summary>
	public void LaunchPress()
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("LaunchPress", PhotonTargets.All, rigidPlayer.sessionId);
		}
		else
		{
			LaunchPress(rigidPlayer.sessionId);
		}
	}

	[PunRPC]
	public void LaunchPress(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		// Pressed set to true marks a press; LaunchRelease leaves it false.
		var action = new LaunchButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId,
			Pressed = true
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	public void LaunchRelease()
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("LaunchRelease", PhotonTargets.All, rigidPlayer.sessionId);
		}
		else
		{
			LaunchRelease(rigidPlayer.sessionId);
		}
	}

	[PunRPC]
	public void LaunchRelease(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new LaunchButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId,
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Only free mode and hangouts use launch control; elsewhere the button is hidden. It appears
	/// once the car has stayed under 1 unit per second for an accumulated second, and faster
	/// movement hides it and restarts the count unless launch is held. It adds Time.deltaTime, so
	/// it measures seconds only when called once per frame.
	/// </summary>
	internal void checkForLaunchControl()
	{
		if (isFreeMode == false && isHangout == false)
		{
			if (launchButton.gameObject.activeSelf)
			{
				launchButton.gameObject.SetActive(false);
			}
			return;
		}

		if (playerCar == null)
		{
			return;
		}

		if (PlayerCar.rigidbody.velocity.magnitude < 1)
		{
			elapsedLaunch += Time.deltaTime;
			if (elapsedLaunch >= 1)
			{
				if (launchButton.gameObject.activeSelf == false)
				{
					launchButton.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if (launchPressed == false)
			{
				elapsedLaunch = 0;
				if (launchButton.gameObject.activeSelf)
				{
					launchButton.gameObject.SetActive(false);
				}
			}
			else
			{
				if (launchPressed == true)
				{
					Debug.LogError("Can not disable button if launch pressed, otherwise will cause bug");
				}
			}
		}
	}

	public ProgressButton launchButton;
	private float elapsedLaunch;
	internal bool launchPressed;

	#endregion

	#region NOS

	/// <summary>
	/// Refused while a previous NOS cycle runs or when consumedNos exceeds availableNos. The action
	/// spans the burn time plus the refill time of the tank: nosTankMax / burnVelox + nosTankMax /
	/// fillVelox.
	/// </summary>
	public void NosButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		if (nosIsDone == false)
		{
			return;
		}

		var remain = availableNos - consumedNos;
		if (remain < 0)
		{
			return;
		}

		var action = new NosButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime + nosTankMax / NosButtonAction.burnVelox + nosTankMax / NosButtonAction.fillVelox
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Same rules as effectInit, applied to the NOS button.
	/// </summary>
	internal void nosInit()
	{
		nosButtonPC.gameObject.SetActive(false);

		if (availableNos <= 0)
		{
			nosButton.MakeDisabled();
			nosButton.SetLabel((0).ToString());
		}
		else
		{
			nosButton.MakeEnabled();
			nosButton.SetLabel(availableNos.ToString());
		}
	}

	/// <summary>
	/// The label shows remaining NOS clamped at zero.
	/// </summary>
	internal void AddNos(int count)
	{
		availableNos += count;

		var remain = availableNos - consumedNos;
		if (remain < 0)
		{
			remain = 0;
		}

		nosButton.SetLabel(remain.ToString());
	}

	/// <summary>
	/// forward true returns the car to normal physics and stops the NOS sound; false switches it to
	/// the brake state and marks NOS as in use. This SendMessage requires a receiver, so Unity logs
	/// an error when the car has none. The camera boost goes back to 0 either way.
	/// </summary>
	internal void NosOff(bool forward)
	{
		nosIsUse = !forward;
		if (PlayerCar == null)
		{
			return;
		}

		PlayerCar.SendMessage("ChangeState", forward ? CarPhysicsController.CarPhysicsState.PHYSICS_NORMAL : CarPhysicsController.CarPhysicsState.PHYSICS_BRAKE);

		var cs = playerCar.GetComponent<CarSound>();
		if (cs != null && forward)
		{
			cs.NosOff();
		}

		boostCamera.Boost(0);
	}

	/// <summary>
	/// Forwards the boost flag to the car, with no receiver required, and mirrors it on the
	/// accelerate input.
	/// </summary>
	internal void doBoost(bool flag)
	{
		PlayerCar.SendMessage("applyBoost", flag, SendMessageOptions.DontRequireReceiver);
		RelayGUIInput.instance.doAccelerate(flag);
	}


	internal void resetNos()
	{
		nosButton.MakeEnabled();
		ppGuiNos.progress = 100;
		nosIsDone = true;
		nosIsUse = false;
	}

	public ProgressButton nosButtonPC;
	public progressBarGUI ppGuiNosPC;
	public ProgressButton nosButton;
	public progressBarGUI ppGuiNos;
	internal int availableNos;
	internal int consumedNos;
	internal bool nosIsUse;

	#endregion NOS

	#region PORTAL

	public void TogglePortal()
	{
		Debug.Log("TogglePortal clicked");
		if (PortalSpawner.instance != null)
		{
			PortalSpawner.instance.InsertPortal();
		}
	}

	/// <summary>
	/// Single-player portal button loop, refreshed every second once the car exists. It ends with
	/// the button hidden when the car lacks PortalSupport or no PortalSpawner exists. While a
	/// portal is open the button is disabled, with an empty label and progress 0; otherwise it
	/// shows a green "Ready" with full progress.
	/// </summary>
	internal IEnumerator refreshPortalSingle()
	{
		while (playerCar == null)
		{
			yield return null;
		}

		while (true)
		{
			var portalSupport = playerCar.GetComponent<PortalSupport>();
			if (portalSupport == null)
			{
				portalButton.SetActive(false);
				yield break;
			}

			if (PortalSpawner.instance == null)
			{
				portalButton.SetActive(false);
				yield break;
			}

			portalButton.SetActive(true);

			if (PortalEnter.instance != null)
			{
				utiles.enableChildrenByName(portalButton.transform, true, "icon");
				portalButton.collider.enabled = false;
				portalLabel.color = Color.white;
				portalLabel.text = string.Empty;
				portalProgress.progress = 0;
			}
			else
			{
				utiles.enableChildrenByName(portalButton.transform, false, "icon");
				portalButton.collider.enabled = true;
				portalLabel.color = Color.green;
				portalLabel.text = "Ready";
				portalProgress.progress = 100;
			}

			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Multiplayer portal cooldown. The last use is a millisecond server time stored as a string in
	/// prefs, and Int64.Parse throws on a non-numeric value. The refill lasts portalRefillTime
	/// seconds.
	/// </summary>
	internal IEnumerator refreshPortalMulti()
	{
		while (playerCar == null)
		{
			yield return null;
		}

		var portalSupport = playerCar.GetComponent<PortalSupport>();
		if (portalSupport == null)
		{
			portalButton.SetActive(false);
			yield break;
		}

		if (PortalSpawner.instance == null)
		{
			portalButton.SetActive(false);
			yield break;
		}

		portalButton.SetActive(true);

		string str = PlayerPrefsWrapper.GetString("portal_last_use", "0");
		lastPortalUseTime = Int64.Parse(str);

		var refillTime = portalRefillTime;

		var isReady = false;
		while (true)
		{
			// diff is the elapsed time in seconds, so 14400 seconds into a 28800-second refill
			// gives progress 50.
			float diff = -(lastPortalUseTime - NetworkLobby.ServerTime);
			diff /= 1000.0f;
			var progress = (diff / refillTime * 100.0f);

			// On first reaching 100, the server time is refreshed and progress recomputed. The
			// button is enabled only if the fresh time still shows a full refill; otherwise an
			// error is logged and the check repeats a second later.
			if (progress >= 100.0f)// ready
			{
				if (isReady == false)
				{
					yield return StartCoroutine(NetworkLobby.getServerTime());

					diff = -(lastPortalUseTime - NetworkLobby.ServerTime);
					diff /= 1000.0f;
					progress = (diff / refillTime * 100.0f);

					if (progress < 100)
					{
						Debug.LogError("Hack detected");
					}
					else
					{
						progress = 100;

						utiles.enableChildrenByName(portalButton.transform, true, "icon");
						portalButton.collider.enabled = true;
						portalLabel.color = Color.red;
						portalLabel.text = "Ready";

						isReady = true;
					}
				}
			}
			else // wait
			{
				if (isReady)
				{
					isReady = false;
				}
				portalLabel.color = Color.white;

				utiles.enableChildrenByName(portalButton.transform, false, "icon");
				portalButton.collider.enabled = false;

				// Remaining seconds are split into h:m:s without zero padding, so 3725 seconds
				// shows "1:2:5".
				float left = (int)(refillTime - (NetworkLobby.ServerTime - lastPortalUseTime) / 1000);
				var h = (int)(left / 3600.0f); left %= 3600.0f;
				var m = (int)(left / 60.0f);
				left %= 60.0f;
				var sec = (int)(left);

				portalLabel.text = h + ":" + m + ":" + sec;
			}

			portalProgress.progress = (int)progress;
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Portal refill time in seconds: 8 * 3600 = 28800. It is static, so all sessions share it.
	/// </summary>
	public static int portalRefillTime = 8 * 3600;
	public GameObject portalButton;
	public progressBarGUI portalProgress;
	public UILabel portalLabel;
	internal long lastPortalUseTime;

	#endregion PORTAL

	/// <summary>
	/// Returns the round to its starting state. It clears labels and icons, sets the clock to 0,
	/// turns slow motion off and marks the game neither started nor over. It also sets the mode's
	/// round length, clears style holds and counters, and resets the ball, consumables, every
	/// NetworkRigidbody, the cameras and CarMain. Finally it hides the GUI and destroys any
	/// ReplayGUI immediately.
	/// </summary>
	internal void Reset()
	{
		coneIcon.SetActive(false);
		timeIcon.SetActive(false);

		timeLeftLabel.text = string.Empty;
		countLabel.text = string.Empty;
		gameOverLabel.gameObject.SetActive(false);
		winnerLabel.text = string.Empty;

		startMultButton.gameObject.SetActive(false);
		resultLikeButton.SetActive(false);

		gameTime = 30f;
		CurrentTime = 0;

		// toggleSlowMo flips the state, so it is called only while slow motion is on, which turns
		// it off.
		if (isSlowMo)
		{
			toggleSlowMo();
		}

		isGameOver = false;
		gameStarted = false;

		// Round lengths: football 7 * 60 = 420 seconds, other multiplayer 300, Drift War 300 and
		// other time trials 30. Multiplayer timing starts from Time.realtimeSinceStartup, which
		// ignores timeScale, while time trials use the scaled Time.time.
		if (gameLogicType == "multiplayer")
		{
			if (FootballGameController.Instance != null)
			{
				gameTime = 7 * 60;
			}
			else
			{
				gameTime = 5 * 60;
			}
			alreadyFixedAndStarted = false;
			isRestarting = false;
			lastTime = startTime = Time.realtimeSinceStartup;
		}
		else if (gameLogicType == "time")
		{
			if (isDriftWar)
			{
				gameTime = 5 * 60;
			}
			else
			{
				gameTime = 30f;
			}
			restartSingle.gameObject.SetActive(false);
			lastTime = startTime = Time.time;
		}
		else if (gameLogicType == "free")
		{
			ResetTyreBurst();
		}
		else
		{
			Debug.LogError("unknown game mode " + gameLogicType);
		}

		ResetStates();

		statsRegistered = false;
		interiorCam.SendMessage("ResetCamera");

		if (detectDonut != null)
		{
			detectDonut.totalRotation = 0;
		}
		coneSpreeCount = 0;

		if (coneSpree)
		{
			coneSpree.firstBlood = false;
		}

		rlInput.enableControls = false;

		PlayMakerProxy.Instance.HideCounters();

		if (nextConePickable != null)
		{
			nextConePickable.visible = false;
		}

		coneSpawned = 0;
		// The football ball returns to the centre spot at rest and its hit record is cleared;
		// FootballGameController.Instance must exist whenever MyBall does.
		if (NetworkBall.MyBall != null)
		{
			NetworkBall.MyBall.gameObject.SetActive(true);
			NetworkBall.MyBall.transform.position = FootballGameController.Instance.CenterSpawn.position;
			NetworkBall.MyBall.rigidbody.velocity = Vector3.zero;
			NetworkBall.MyBall.rigidbody.angularVelocity = Vector3.zero;
			NetworkBall.ClearHits();
		}

		resetEffect();
		resetSmoke();
		resetSlow();
		resetNos();

		for (int i = 0; i < NetworkRigidbody.all.Count; i++)
		{
			var rigid = NetworkRigidbody.all[i];
			rigid.Reset();
		}
		roomStopped = false;

		cameraControl.Reset();
		carMain.Reset();
		GUIManager.instance.leaderboardButton.SetActive(IsReplay == false);

		HideGUI();

		// The car health widget is found by name among the GUI's restore objects and hidden if
		// present.
		var carHealthObject = Array.Find(GUIManager.instance.restoreObjects, (x) => x.name == "CarHealthMobile");
		if (carHealthObject != null)
		{
			carHealthObject.SetActive(false);
		}

		if (ReplayGUI.instance != null)
		{
			DestroyImmediate(ReplayGUI.instance.gameObject);
		}
	}

	/// <summary>
	/// Entry point for a live round, also used by the fast multiplayer restart. It gathers scene,
	/// mode and car choices from GameManager and prefs and computes each consumable as owned minus
	/// consumed. It then clears the timeline and records everything as one SessionInitializeAction
	/// at time 0. In a full replay it only sets IsReplay on instance.
	/// </summary>
	public void StartGamePlay()
	{
		if (GameManager.IsFullReplay)
		{
			instance.IsReplay = true;
			return;
		}

		// These locals share names with session fields but do not assign them; their values reach
		// the session only as SessionInit arguments.
		var scene = Application.loadedLevelName;
		var gameType = GameManager.gameType;
		var gameMode = GameManager.gameMode;
		var gameDifficulty = GameManager.gameDifficulty;
		var gameLogicType = GameManager.gameLogicType;
		double date = DateTime.Now.ToOADate();
		var isWatcher = GameManager.isWatcher;
		var roomType = string.Empty;
		var isPrivate = false;

		// Any Photon connection forces multiplayer logic, whatever GameManager.gameLogicType says.
		if (PhotonNetwork.connected)
		{
			gameLogicType = "multiplayer";
		}

		if (gameLogicType == "multiplayer")
		{
			if (PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
			{
				roomType = (string)PhotonNetwork.room.customProperties["RoomType"];
			}

			// A non-empty room_password marks the room as private, which suppresses XP popups in
			// onXPAdded.
			if (PhotonNetwork.room.customProperties.ContainsKey("room_password"))
			{
				var pass = (string)PhotonNetwork.room.customProperties["room_password"];
				isPrivate = string.IsNullOrEmpty(pass) == false;
			}
		}

		var carModel = PlayerPrefsWrapper.GetString("car_body_model", defaultCar);

		int ConsumedSmoke = PlayerPrefsWrapper.GetInt("ConsumedSmoke");
		int smoke = PlayerPrefsWrapper.GetInt("SMOKE") - ConsumedSmoke;

		var ConsumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos");
		var nos = PlayerPrefsWrapper.GetInt("NOS") - ConsumedNos;
		var effect = EncryptedPlayerPrefs.GetString("EffectPrefab", "TNT");

		var ConsumedEffect = PlayerPrefsWrapper.GetInt("ConsumedEffect");
		availableEffect = PlayerPrefsWrapper.GetInt("EFFECT") - ConsumedEffect;

		// The clock reset and ResetActions come before SessionInit, so the init action is stamped
		// 0 alongside the kept car-creation actions.
		CurrentTime = 0;
		ResetActions();

		var currentMainCarId = mainCarId;
		// A networked session without a car yet gets a fresh Photon view id for its main car;
		// otherwise the stored mainCarId is reused.
		if (gameLogicType == "multiplayer" && playerCar == null)
		{
			currentMainCarId = PhotonNetwork.AllocateViewID();
		}

		var lastSupplyUTC = PlayerPrefsWrapper.GetString("supply_last_use", "0");
		// The supply cooldown start is parsed from a millisecond string in prefs and later read by
		// refreshSupply.
		lastSupplyUseTime = Int64.Parse(lastSupplyUTC);

		SessionInit(currentMainCarId, scene, carModel, gameType, gameMode, gameDifficulty, gameLogicType, roomType,
			effect, date, isWatcher, isPrivate, smoke, nos, availableEffect, lastSupplyUseTime);
	}


	/// <summary>
	/// Records all session parameters as one action and applies it; does nothing in a full replay.
	/// </summary>
	public void SessionInit(int mainCarId, string scene, string carModel, string gameType, string gameMode,
						string gameDifficulty, string gameLogicType, string roomType, string effectToUse, double date,
						bool isWatcher, bool isPrivate, int availableSmoke, int availableNos, int availableEffect,
						long lastSupplyUseTime)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new SessionInitializeAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			MainCarId = mainCarId,
			Scene = scene,
			CarModel = carModel,
			GameType = gameType,
			GameMode = gameMode,
			GameLogicType = gameLogicType,
			GameDifficulty = gameDifficulty,
			RoomType = roomType,
			EffectToUse = effectToUse,
			IsWatcher = isWatcher,
			IsPrivate = isPrivate,
			Date = date,
			AvailableSmoke = availableSmoke,
			AvailableNos = availableNos,
			AvailableEffect = availableEffect,
			LastSupplyUseTime = lastSupplyUseTime,
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Spawns the next cone only when none exists. Time trials place it one unit in front of the
	/// car, using "ConeMulti" for Drift War or "Cone" plus the difficulty, such as "ConeHard".
	/// Non-free multiplayer places "ConeMulti" at the world origin, tilted -90 degrees on x. Other
	/// modes spawn nothing.
	/// </summary>
	internal void createCone()
	{
		if (nextCone == null)
		{
			if (gameLogicType == "time")
			{
				var coneSpawnPoint = playerCar.transform.position + playerCar.transform.forward;
				var rot = Quaternion.identity;
				if (isDriftWar)
				{
					var coneRes = Resources.Load<GameObject>("ConeMulti");
					nextCone = Instantiate(coneRes as UnityEngine.Object, coneSpawnPoint, rot) as GameObject;
				}
				else
				{
					var coneRes = Resources.Load<GameObject>("Cone" + currentDifficulty);
					nextCone = Instantiate(coneRes as UnityEngine.Object, coneSpawnPoint, rot) as GameObject;
				}
			}
			else if (gameLogicType == "multiplayer" &
					 isFreeMode == false)
			{
				var coneRes = Resources.Load<GameObject>("ConeMulti");
				nextCone = Instantiate(coneRes as UnityEngine.Object, Vector3.zero,
					Quaternion.Euler(-90, 0, 0)) as GameObject;
			}
			else
			{
				// nothing to do
			}
		}
	}

	/// <summary>
	/// Records the session start action; does nothing in a full replay.
	/// </summary>
	public void SessionStart()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new SessionStartAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Starts play for the current gameMode. Free and time-trial modes release the lasers from
	/// their targets, live time trials spawn the first cone, and multiplayer hands off to its
	/// initializer. Controls are enabled only outside replays, and every AI car starts applying its
	/// input.
	/// </summary>
	internal void startGame()
	{
		switch (gameMode)
		{
			case GameMode.FreeMode:
				foreach (var tmpLookAt in laserLookAtTarget)
				{
					tmpLookAt.target = null;
				}

				break;

			case GameMode.TimetrialMode:
				foreach (var target in laserLookAtTarget)
				{
					target.target = null;
				}

				if (IsReplay == false)
				{
					InitializeTimeTrialMode.instance.spawnCone();
				}
				break;

			case GameMode.PathMode:
				Debug.LogError(" =========================== ?????????????????? ");
				break;

			case GameMode.MultiplayerMode:
				InitializeMultiplayerTimeTrialMode.instance.StartMultiplayerMode();
				break;
		}
		RelayGUIInput.instance.enableControls = IsReplay == false;

		skipIntroButton.gameObject.SetActive(false);

		for (int i = 0; i < NetworkRigidbody.all.Count; i++)
		{
			var rigid = NetworkRigidbody.all[i];
			if (rigid.ai)
			{
				rigid.ai.applyInput = true;
			}
		}

		if (gameLogicType == "time")
		{
			coneIcon.SetActive(true);
			timeIcon.SetActive(true);
			countLabel.gameObject.SetActive(true);
		}

		// The time-left label shows in every mode except free, whether free comes from isFreeMode
		// or from gameLogicType.
		if (isFreeMode == false && gameLogicType != "free")
		{
			timeLeftLabel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Records the new round length as a zero-length action and applies it.
	/// </summary>
	public void SetTime(float gameTime)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new SetTimeAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			GameTime = gameTime
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Also an RPC target. TimeEnd is int.MaxValue, so the game-over action stays active for the
	/// rest of the timeline.
	/// </summary>
	[PunRPC]
	public void ShowGameOver()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new ShowGameOverAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = int.MaxValue
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#region SmoothCam

	public BoostCamera boostCamera;
	public CamSmoothLookAtFromPos camLookAt;
	public LookAtTheTarget smLookAt;

	#endregion SmoothCam

	public UIImageButton skipIntroButton;
	public UIImageButton startMultButton;

	#region FAKE_SPAWN_POS

	/// <summary>
	/// Spawn transforms assigned outside this class; InitCar needs spawnPosition, and
	/// getRandomConePos needs coneSpawnPoint.
	/// </summary>
	internal Transform spawnPosition;
	internal Transform coneSpawnPoint;

	#endregion FAKE_SPAWN_POS

	#region GUI_AND_AUDIO

	public GameObject timeIcon;
	public GameObject coneIcon;

	/// <summary>
	/// The clamped per-frame step that Update computes from CurrentTime.
	/// </summary>
	internal float deltaTime;

	public bool gameStarted;
	public bool isGameOver;
	internal bool isPrivate;
	public bool isProMode;

	#endregion GUI_AND_AUDIO

	#region SESSION_STATE

	internal string gameModeStr;
	internal ConeSpreeManager coneSpree;
	internal int coneSpreeCount;
	/// <summary>
	/// Session clock in scaled seconds since the last Reset or StartGamePlay; every recorded action
	/// is stamped with it.
	/// </summary>
	public float CurrentTime;
	internal string carModel;
	internal string playerName;
	/// <summary>
	/// True while viewing a replay: recording stops, controls stay disabled and several buttons are
	/// hidden.
	/// </summary>
	internal bool IsReplay;
	internal CarMain carMain;
	internal bool statsRegistered;
	internal bool exitProperly;
	internal bool isDriftWar;
	internal bool isMulti;
	internal LookAtTarget[] laserLookAtTarget;
	internal LookAtTarget[] allLasers;
	internal float lastTime;
	internal float startTime;
	internal RelayGUIInput rlInput;
	public UILabel timeLeftLabel;
	public InteriorSwitch interiorCam;
	public CameraControl cameraControl;
	public UILabel countLabel;
	public UILabel gameOverLabel;
	public UILabel totalTimeLabel;
	internal float totalTime;
	public UIImageButton restartSingle;
	internal bool roomStopped;
	internal bool alreadyFixedAndStarted;
	internal bool isRestarting;
	public UIAnchor rankObject;
	public UIAnchor rankObject2;
	public UIAnchor rankObjectRally;
	public UILabel restartCountdown;
	internal GameObject raceTimer;
	internal bool gamePaused;
	public GameObject openReplayButton;
	public GameObject[] timetrialTutorials;
	public GameObject[] footballTutorials;
	public GameObject[] multiTutorials;
	public GameObject[] freeModeTutorials;
	public GameObject[] spectatorTutorials;
	internal int mainCarId;
	internal string roomType;
	internal string gameLogicType;
	internal bool isHangout;
	internal bool isFreeMode;
	internal bool isWatcher;
	public UILabel winnerLabel;
	public GameObject resultLikeButton;
	public UIImageButton restartButton;
	internal PhotonPlayer winnerPlayer;
	public ProgressButton sirenButton;

	#endregion SESSION_STATE

	#region RESTART_GAME

	/// <summary>
	/// Countdown run by the client that starts it. Each second restartCounter drops by one and is
	/// broadcast to all clients until it reaches 0. Then, if the room's cycle_map property is
	/// "true", the next track is written to the room and every client loads that level; otherwise
	/// every client restarts on the current level through StartGamePlay.
	/// </summary>
	internal IEnumerator AutoRestart()
	{
		do
		{
			restartCounter--;

			photonView.RPC("UpdateRestartCounter", PhotonTargets.All, restartCounter);

			yield return new WaitForSeconds(1f);
		} while (restartCounter > 0);

		string level = Application.loadedLevelName;
		var currentTrack = (string)PhotonNetwork.room.customProperties["gameTrack"];
		var cycleMap = (string)PhotonNetwork.room.customProperties["cycle_map"];
		if (cycleMap == "true")
		{
			level = TrackListData.GetNextTrack(currentTrack);
			var roomProperty = new ExitGames.Client.Photon.Hashtable();
			roomProperty["gameTrack"] = level;
			PhotonNetwork.room.SetCustomProperties(roomProperty, null, NetworkLobby.UseWebRooms);
			photonView.RPC("ResetMultiLevel", PhotonTargets.All, PhotonNetwork.player, level);
		}
		else
		{
			photonView.RPC("ResetMultiLevelFast", PhotonTargets.All, PhotonNetwork.player, level);
		}
	}

	#region RESULT_LIKE

	/// <summary>
	/// Hides the like button. When there is a winner, it records the like against the winner's ID
	/// and bundle properties and sends IGotLike only to the winner, with this player's name.
	/// </summary>
	private void OnResultLike()
	{
		resultLikeButton.SetActive(false);

		if (winnerPlayer != null)
		{
			var clubID = (string)winnerPlayer.customProperties["ID"];
			var winnerClubBundle = "com.example.carclub";
			if (winnerPlayer.customProperties.ContainsKey("bundle"))
			{
				winnerClubBundle = (string)winnerPlayer.customProperties["bundle"];
			}
			GameData.LikeUsed(clubID, winnerClubBundle);
			photonView.RPC("IGotLike", winnerPlayer, PlayerPrefsWrapper.GetString("playerName", string.Empty), GameConfig.bundleIdentifier);
		}
	}

	#endregion RESULT_LIKE

	/// <summary>
	/// Cuts a running countdown to 3 seconds and hides the restart and like buttons; with 3 or
	/// fewer seconds left it does nothing.
	/// </summary>
	public void sendRestartGameRPC()
	{
		if (restartCounter > 3)
		{
			restartButton.gameObject.SetActiveRecursively(false);
			resultLikeButton.SetActive(false);
			restartCounter = 3;
		}
	}

	private IEnumerator _sendRestartGameRPC()
	{
		Debug.LogError("================================= is this used ================= ??????");
		yield break;
	}

	#endregion RESTART_GAME

	#region SIREN

	public void ToggleSiren()
	{
		ToggleSiren(rigidPlayer.sessionId);
	}

	/// <summary>
	/// Same action-call pattern as ToggleAxle, for the siren of the given car.
	/// </summary>
	public void ToggleSiren(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new SirenButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion SIREN

	#region SLOW-MOTION

	#region BUTTON_CLICK

	/// <summary>
	/// Offline only; the slow-motion action lasts 10 seconds of session time.
	/// </summary>
	internal void SlowButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		if (PhotonNetwork.connected)
		{
			return;
		}

		var action = new SlowButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime + 10
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	#endregion BUTTON_CLICK

	internal void slowInit()
	{
		slowmoButtonPC.gameObject.SetActive(false);
	}

	/// <summary>
	/// Flips slow motion and restarts its elapsed time and time scale from 0.
	/// </summary>
	internal void toggleSlowMo()
	{
		slowElapsedTime = 0;
		isSlowMo = !isSlowMo;
		slowTimeScale = 0;

		if (isSlowMo)
		{
			slowmoButton.MakeEnabled();
		}
	}

	internal void resetSlow()
	{
		slowmoButton.MakeEnabled();
		ppGuiSlow.progress = 100;
	}

	public ProgressButton slowmoButtonPC;
	public progressBarGUI ppGuiSlowPC;

	internal float slowElapsedTime;
	internal bool isSlowMo;
	internal float slowTimeScale;

	public ProgressButton slowmoButton;
	public progressBarGUI ppGuiSlow;

	#endregion SLOW-MOTION

	#region SMOKE

	/// <summary>
	/// Sets up the smoke button like effectInit, then reloads the progress bar colours from
	/// loadSmokeColors. It keeps the alpha of the bar's old first colour, or 1 if there was none.
	/// </summary>
	internal void smokeInit()
	{
		smokeButtonPC.gameObject.SetActive(false);

		if (availableSmoke <= 0)
		{
			smokeButton.MakeDisabled();
			smokeButton.SetLabel((0).ToString());
		}
		else
		{
			smokeButton.MakeEnabled();
			smokeButton.SetLabel(availableSmoke.ToString());
		}

		float alpha = 1;
		if (ppGuiSmoke.colors != null && ppGuiSmoke.colors.Length > 0)
		{
			alpha = ppGuiSmoke.colors[0].a;
		}

		ppGuiSmoke.colors = loadSmokeColors();

		// view preview
		for (int i = 0; i < ppGuiSmoke.colors.Length / 2; i++)
		{
			// The loop reverses the array and applies the kept alpha to each swapped pair: with 5
			// colours, 0 and 4 and then 1 and 3 are swapped, and the middle entry keeps its own
			// alpha.
			ppGuiSmoke.colors[i].a = alpha;

			var last = ppGuiSmoke.colors.Length - i - 1;
			ppGuiSmoke.colors[last].a = alpha;

			var tmp = ppGuiSmoke.colors[i];
			ppGuiSmoke.colors[i] = ppGuiSmoke.colors[last];
			ppGuiSmoke.colors[last] = tmp;
		}
	}

	/// <summary>
	/// Gated by nosIsDone and refused when consumedSmoke exceeds availableSmoke. The action carries
	/// the player's car id and the current smoke colours, and it ends nosTankMax / tvelox +
	/// nosTankMax / velox seconds later, which is 10 with the defaults.
	/// </summary>
	public void SmokeButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		if (nosIsDone == false)
		{
			return;
		}

		var remain = availableSmoke - consumedSmoke;
		if (remain < 0)
		{
			return;
		}

		var speedColors = loadSmokeColors();
		var velox = 1f;
		var tvelox = 1f;

		var action = new SmokeButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime + nosTankMax / tvelox + nosTankMax / velox,
			CarId = rigidPlayer.sessionId,
			Colors = speedColors
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));

		if (PhotonNetwork.connected)
		{
			var pv = GetComponent<PhotonView>();
			if (pv != null && pv.isMine && speedColors == null)
			{
				speedColors = loadSmokeColors();
			}
		}
	}

	private void disableSmokeButton()
	{
		smokeButtonDisabled = true;
		smokeButton.MakeDisabled();
	}

	/// <summary>
	/// The label shows remaining smoke clamped at zero.
	/// </summary>
	public void AddSmoke(int count)
	{
		availableSmoke += count;

		var remain = availableSmoke - consumedSmoke;
		if (remain < 0)
		{
			remain = 0;
		}

		smokeButton.SetLabel(remain.ToString());
	}

	#region SMOKE_RESET

	/// <summary>
	/// Re-enables the smoke button with a full bar and stops any running car smoke.
	/// </summary>
	internal void resetSmoke()
	{
		smokeButton.MakeEnabled();

		ppGuiSmoke.progress = 100;

		smokeIsDone = true;
		smokeInUse = false;

		if (carSmoke != null)
		{
			carSmoke.process = false;
		}
	}

	#endregion SMOKE_RESET

	/// <summary>
	/// Returns the saved smoke colours decoded from a Base64 string in encrypted prefs, or five
	/// built-in colours when nothing is saved. A decoding error is logged, and null is returned.
	/// </summary>
	internal Color[] loadSmokeColors()
	{
		Color[] colors = null;
		try
		{
			var savedColors = EncryptedPlayerPrefs.GetString("SmokeColor", string.Empty);
			if (string.IsNullOrEmpty(savedColors))
			{
				colors = new Color[5];
				colors[0] = new Color(0.3019608f, 0.8235294f, 0f, 0.7529412f);
				colors[1] = new Color(0.59607846f, 0.9137255f, 0.5372549f, 0.7254902f);
				colors[2] = new Color(1f, 1f, 1f, 0.6784314f);
				colors[3] = new Color(1f, 0.20784314f, 0.20784314f, 0.49019608f);
				colors[4] = new Color(1f, 0f, 0f, 0.39215687f);
			}
			else
			{
				colors = utiles.DeserializeColor(Convert.FromBase64String(savedColors));
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		return colors;
	}

	public ProgressButton smokeButtonPC;
	public ProgressButton smokeButton;
	public progressBarGUI ppGuiSmokePC;
	public progressBarGUI ppGuiSmoke;

	internal int availableSmoke;
	internal int consumedSmoke;

	internal bool smokeInUse;
	internal bool smokeButtonDisabled;
	public float smokeTankMax = 5;
	internal bool smokeIsDone = true;

	#endregion SMOKE

	#region GAME_PLAY

	/// <summary>
	/// The cone currently to collect. createCone spawns one only while this is null, and
	/// ShowEffect, LaserOnCone and UpdateLookAtTarget use it.
	/// </summary>
	internal GameObject nextCone;
	internal pickableObject nextConePickable;
	internal int coneSpawned;
	internal int itemSpawnedCount;

	public GameObject supplyButton;
	public progressBarGUI supplyProgress;
	public UILabel supplyLabel;

	/// <summary>
	/// Supply refill time in seconds, 28800, shared by all sessions.
	/// </summary>
	public static int supplyRefillTime = 8 * 3600;
	internal long lastSupplyUseTime;

	#endregion GAME_PLAY

	#region SPAWN_CONE

	/// <summary>
	/// Coroutine RPC. It waits frame by frame until gameLogicType is set, then records and applies
	/// the cone spawn, so a spawn that arrives before session setup is recorded once setup is done.
	/// </summary>
	[PunRPC]
	internal IEnumerator SpawnCone(Vector3 position, Vector3 direction)
	{
		if (GameManager.IsFullReplay)
		{
			yield break;
		}

		while (string.IsNullOrEmpty(gameLogicType))
		{
			yield return null;
		}

		var act = new SpawnConeAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			Pos = position,
			Up = direction
		};

		this.actions.AddLast(act);
		StartCoroutine(act.Apply(this));
	}

	#endregion

	#region SUPPLY

	/// <summary>
	/// The supply action lasts 20 seconds of session time.
	/// </summary>
	public void ToggleSupply()
	{
		Debug.Log("ToggleSupply clicked");
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new SupplyButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime + 20,
			CarId = rigidPlayer.sessionId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	/// <summary>
	/// Same cooldown loop as refreshPortalMulti, using lastSupplyUseTime and supplyRefillTime. The
	/// button is hidden when the car lacks Supplysupport or the scene has no SupplySpawnPoint.
	/// Example: 7200 seconds after the last use, progress is 25 and the label reads "6:0:0".
	/// </summary>
	internal IEnumerator refreshSupply()
	{
		while (PlayerCar == null)
		{
			yield return null;
		}

		var supplySupport = PlayerCar.GetComponent<Supplysupport>();
		if (supplySupport == null)
		{
			supplyButton.SetActive(false);
			yield break;
		}

		if (SupplySpawnPoint.all.Count == 0)
		{
			supplyButton.SetActive(false);
			yield break;
		}

		supplyButton.SetActive(true);

		var refillTime = supplyRefillTime;
		var isReady = false;
		while (true)
		{
			float elapsedSeconds = (NetworkLobby.ServerTime - lastSupplyUseTime) / 1000.0f;
			var progress = elapsedSeconds / refillTime * 100.0f;

			if (progress >= 100.0f)
			{
				if (isReady == false)
				{
					yield return StartCoroutine(NetworkLobby.getServerTime());

					elapsedSeconds = (NetworkLobby.ServerTime - lastSupplyUseTime) / 1000.0f;
					progress = elapsedSeconds / refillTime * 100.0f;

					if (progress < 100)
					{
						Debug.LogError("Hack detected");
					}
					else
					{
						progress = 100;

						utiles.enableChildrenByName(supplyButton.transform, true, "icon");
						supplyButton.collider.enabled = true;
						supplyLabel.color = Color.red;
						supplyLabel.text = "Ready";

						isReady = true;
					}
				}
			}
			else
			{
				isReady = false;
				supplyLabel.color = Color.white;

				utiles.enableChildrenByName(supplyButton.transform, false, "icon");
				supplyButton.collider.enabled = false;

				float remaining = (int)(refillTime - (NetworkLobby.ServerTime - lastSupplyUseTime) / 1000);
				var hours = (int)(remaining / 3600.0f);
				remaining %= 3600.0f;
				var minutes = (int)(remaining / 60.0f);
				remaining %= 60.0f;
				var seconds = (int)remaining;

				supplyLabel.text = hours + ":" + minutes + ":" + seconds;
			}

			supplyProgress.progress = (int)progress;
			yield return new WaitForSeconds(1f);
		}
	}

	#endregion SUPPLY

	#region FREEZE_WHEEL_TEST

	/// <summary>
	/// Captures each wheel's current health as its maximum. ResetTyreBurst restores these values,
	/// so this must run before any tyre is damaged.
	/// </summary>
	internal void InitTyreBurst()
	{
		wfl_maxHealth = carControl.WheelFL.health;
		wfr_maxHealth = carControl.WheelFR.health;
		wrl_maxHealth = carControl.WheelRL.health;
		wrr_maxHealth = carControl.WheelRR.health;
	}

	/// <summary>
	/// Clears the burst flags and restores wheel health. Every carTyrePuncher is reset from a copy
	/// of the static list, so the loop is unaffected if Reset changes that list. Without carControl
	/// it logs and stops once the flags are cleared.
	/// </summary>
	internal void ResetTyreBurst()
	{
		tyreBurst1 = false;
		tyreBurst2 = false;
		tyreBurst3 = false;
		tyreBurst4 = false;

		if (carControl == null)
		{
			Debug.LogError("================ not able to find car");
			return;
		}

		carControl.WheelFL.health = wfl_maxHealth;
		carControl.WheelFR.health = wfr_maxHealth;
		carControl.WheelRL.health = wrl_maxHealth;
		carControl.WheelRR.health = wrr_maxHealth;

		if (carTyrePuncher.all.Count > 0)
		{
			var items = new List<carTyrePuncher>(carTyrePuncher.all);
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				item.Reset();
			}
		}
	}

	internal float wfl_maxHealth;
	internal float wfr_maxHealth;
	internal float wrl_maxHealth;
	internal float wrr_maxHealth;
	internal bool tyreBurst1;
	internal bool tyreBurst2;
	internal bool tyreBurst3;
	internal bool tyreBurst4;

	internal float recordTyreHealthInterval = 1.0f;
	internal float wheelMaxHealth = 1000f;

	/// <summary>
	/// Appends a one-second sample of the four wheels' health during live play; unlike the car and
	/// ball samples, it always allocates a new node.
	/// </summary>
	internal void recordTyreHealth()
	{
		if (recordable == false)
		{
			return;
		}

		if (carControl == null)
		{
			return;
		}

		var action = new TyreHealthAction();
		action.TimeStart = CurrentTime;
		action.TimeEnd = action.TimeStart + this.recordTyreHealthInterval;// + 2 way latency interp

		action.wfl_health = carControl.WheelFL.health;
		action.wfr_health = carControl.WheelFR.health;
		action.wrl_health = carControl.WheelRL.health;
		action.wrr_health = carControl.WheelRR.health;

		actions.AddLast(new LinkedListNode<GameAction>(action));
	}

	#endregion

	#region CAR_VANISH

	public void ToggleVanish()
	{
		ToggleVanish(rigidPlayer.sessionId);
	}

	/// <summary>
	/// Same action-call pattern as ToggleAxle, for the vanish ability of the given car.
	/// </summary>
	public void ToggleVanish(int carId)
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}

		var action = new VanishButtonAction()
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			CarId = carId
		};
		actions.AddLast(action);
		StartCoroutine(action.Apply(this));
	}

	public ProgressButton vanishButton;

	#endregion

	#region RPC_RECEIVERS

	[PunRPC]
	void IHitHat(PhotonPlayer player, int hatsOff)
	{
		// Keeps the hitter's hat count the same on every client.
		var car = NetworkRigidbody.Get(player);
		if (car != null)
		{
			car.HatsOff = hatsOff;
		}
	}

	/// <summary>
	/// Receives the countdown value on every client; the countdown label is hidden once it reaches
	/// 0.
	/// </summary>
	[PunRPC]
	void UpdateRestartCounter(int counter)
	{
		restartCounter = counter;
		restartCountdown.gameObject.SetActive(counter > 0);
		restartCountdown.text = counter.ToString();
	}

	/// <summary>
	/// Sets isRestarting, pauses Photon's message queue, loads the level and turns the queue back
	/// on.
	/// </summary>
	[PunRPC]
	void ResetMultiLevel(PhotonPlayer sender, string level)
	{
		isRestarting = true;
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel(level);
		PhotonNetwork.isMessageQueueRunning = true;
	}

	/// <summary>
	/// The fast restart stays in the current scene and rebuilds the session through StartGamePlay.
	/// </summary>
	[PunRPC]
	void ResetMultiLevelFast(PhotonPlayer sender, string level)
	{
		isRestarting = true;
		StartGamePlay();
	}

	/// <summary>
	/// Shows the sender's name in the likes popup for 2 seconds, if the GUI has one.
	/// </summary>
	[PunRPC]
	void IGotLike(string fromName, string bundle)
	{
		var gm = GUIManager.instance;
		if (gm != null && gm.likesAnimation != null)
		{
			gm.likeLabel.text = fromName;
			gm.likesAnimation.SetActive(true);
			StartCoroutine(hideLikes(gm));
		}
	}

	private IEnumerator hideLikes(GUIManager gm)
	{
		yield return new WaitForSeconds(2f);
		gm.likesAnimation.SetActive(false);
	}

	#endregion RPC_RECEIVERS
}

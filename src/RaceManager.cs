/*
 * Runs a timed race whose start and finish are reported by three trigger components, each of which
 * gets a reference to this manager in Start. Start reads the scene's saved best time and its
 * holder from PlayerPrefsWrapper, choosing the keys by the loaded scene name, and shows them on
 * the labels. Enter, StayEnter and Exit must arrive in that order: StayEnter starts the timer and
 * Exit finishes the run. An Enter or Exit out of that order, or a StayExit during a run, cancels
 * it. While timing, Update shows the elapsed time, and FixedUpdate samples the first car's
 * position and velocity; the samples go to GameData when the run finishes.
 */
using System.Collections;
using UnityEngine;

public class RaceManager : MonoBehaviour
{
	public RaceStayTrigger stayTrigger;
	public RaceEnterTrigger enterTrigger;
	public RaceExitTrigger exitTrigger;
	public TimedObject raceGui;
	public float timer;
	public CarMain carMain;
	public UILabel[] highscoreLabel;
	public UILabel[] nameLabel;
	public string difficulty = "Easy";
	double lastScore = 0;
	string lastPlayer = string.Empty;
	bool _startTimer = false;
	int _fixedUpdateCount = 0;
	/// <summary>
	/// One sample is taken per 30 fixed steps, and at most 300 samples are kept. That covers 9000
	/// fixed steps; later steps are not recorded.
	/// </summary>
	const int EveryFixedUpdate = 30;
	const int RecordCountMax = 300;
	int _recordCount = 0;
	/// <summary>
	/// Both buffers are allocated once and reused for every run. Only the first _recordCount
	/// entries belong to the current run.
	/// </summary>
	Vector3[] _recordPos = new Vector3[RecordCountMax];
	Vector3[] _recordVel = new Vector3[RecordCountMax];
	
	private RelayGUIInput relay;
	
	void Awake()
	{
		path.SetActive(false);
	}
	// Use this for initialization
	void Start ()
	{
		if(relay == null)
			relay = FindObjectOfType<RelayGUIInput>();
		double ls;
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			// A missing key falls back to "0", which gives a lastScore of 0, so the labels show
			// "-". A stored string that double.Parse cannot read throws here.
			ls = double.Parse( PlayerPrefsWrapper.GetString("Race2TopScore","0") );
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			ls = double.Parse( PlayerPrefsWrapper.GetString("Race3TopScore","0") );
		}else{	
			ls = double.Parse( PlayerPrefsWrapper.GetString("RaceTopScore","0") );
		}
		// The best time is stored as a fraction of a day (see AscendFinished), so multiplying by
		// 86400 gives seconds again: a stored 0.0005 becomes 43.2 s.
		lastScore = ls*24*60*60;
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			lastPlayer = PlayerPrefsWrapper.GetString("Race2TopPlayer");
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			lastPlayer = PlayerPrefsWrapper.GetString("Race3TopPlayer");
		}else{		
			lastPlayer = PlayerPrefsWrapper.GetString("RaceTopPlayer");
		}
		UpdateHighscore(lastScore, lastPlayer);

		if(stayTrigger)
			stayTrigger.rm = this;
		if(enterTrigger)
			enterTrigger.rm = this;
		if(exitTrigger)
			exitTrigger.rm = this;
		carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
	}
	
	/// <summary>
	/// Waits 5 s, then rereads the saved best exactly as Start does and repaints the labels. This
	/// replaces the slower time that AscendFinished shows briefly.
	/// </summary>
	IEnumerator GetHighscoreFromServer()
	{
		yield return new WaitForSeconds(5);

		double ls;
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			ls = double.Parse( PlayerPrefsWrapper.GetString("Race2TopScore","0") );
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			ls = double.Parse( PlayerPrefsWrapper.GetString("Race3TopScore","0") );
		}else{	
			ls = double.Parse( PlayerPrefsWrapper.GetString("RaceTopScore","0") );
		}
		lastScore = ls*24*60*60;
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			lastPlayer = PlayerPrefsWrapper.GetString("Race2TopPlayer");
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			lastPlayer = PlayerPrefsWrapper.GetString("Race3TopPlayer");
		}else{		
			lastPlayer = PlayerPrefsWrapper.GetString("RaceTopPlayer");
		}
		UpdateHighscore(lastScore, lastPlayer);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_startTimer)
		{
			timer += Time.deltaTime;
			raceGui.Set(timer.ToString("0.0"), "race", true, true);
			// This flag is static, so it is shared by every RaceManager. It is set on each timed
			// frame and cleared only by cancelRun.
			HudIsVisible = true;
		}
	}
	
	void FixedUpdate()
	{
		if (_startTimer){
			++_fixedUpdateCount;
			// Resetting the counter here makes the sampling fire on every 30th fixed step rather
			// than only once.
			if (_fixedUpdateCount == EveryFixedUpdate){
				_fixedUpdateCount = 0;
				if (_recordCount < RecordCountMax){
					// Assumes carMain was found in Start and that the racing car is Cars[0].
					_recordPos[_recordCount] = carMain.Cars[0].gameObject.rigidbody.position;
					_recordVel[_recordCount] = carMain.Cars[0].gameObject.rigidbody.velocity;
					++_recordCount;
				}
			}
		}
		else{
			// When no run is active, both counters are zeroed so the next run records from index
			// 0.
			_fixedUpdateCount = 0;
			_recordCount = 0;
		}
	}

	internal static bool HudIsVisible;

	public void Enter()
	{
		// Enter starts a run only when neither later step has happened yet; a repeated Enter in
		// the middle of a run cancels it.
		if (!hasStayed && !hasExited)
			hasEntered = true;
		else cancelRun();
	}

	public void StayEnter()
	{
		// Runs at most once per run and only after Enter. A StayEnter in any other state does
		// nothing and does not cancel.
		if (hasEntered && !hasExited && !hasStayed)
		{
			hasStayed = true;
			AscendStarted();
		}
	}

	public void Exit()
	{
		// Finishing needs both Enter and StayEnter first; reaching the exit without them cancels
		// instead.
		if (hasEntered && hasStayed && !hasExited)
		{
			hasExited = true;
			AscendFinished();
		}
		else cancelRun();
	}

	public void StayExit()
	{
		if (hasEntered && !hasExited && hasStayed)
			cancelRun();
	}

	public void AscendStarted()
	{
		// relay is looked up in Start; if no RelayGUIInput exists, this access throws.
		relay.onRace = true;
		timer = 0;
		_startTimer = true;
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			GameData.Race2Start();
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			GameData.Race3Start();
		}else{	
			GameData.RaceStart();
		}
		arrow.SetActive(false);
		path.SetActive(true);
	}

	/// <summary>
	/// Returns every flag, the timer and the scene objects to their pre-race state. AscendFinished
	/// ends with this too, so a finished run leaves the same state as a cancelled one.
	/// </summary>
	void cancelRun()
	{
		relay.onRace = false;
		_startTimer = false;
		timer = 0;
		hasExited = false;
		hasEntered = false;
		hasStayed = false;
		arrow.SetActive(true);
		path.SetActive(false);
		raceGui.StopEffects();
		HudIsVisible = false;
	}

	public void AscendFinished()
	{
		// A lastScore of 0 means no best exists yet, and a lower time wins. Example: best 43.2 s,
		// finish 40.0 s, so 40/86400 is saved.
		if(lastScore == 0 || timer < lastScore){
			lastScore = timer;
			lastPlayer = PlayerPrefsWrapper.GetString("playerName");
			// The "R" round-trip format lets the double.Parse in Start recover the same value.
			PlayerPrefsWrapper.SetString(keyPrefix + "TopScore", (lastScore / (24*60*60)).ToString("R"));
			PlayerPrefsWrapper.SetString(keyPrefix + "TopPlayer", lastPlayer);
			// Every RaceManager in the scene repaints, so all label sets show the new best.
			RaceManager[] ArrayRM = FindObjectsOfType<RaceManager>();
			foreach(RaceManager RM in ArrayRM){
				RM.UpdateHighscore(lastScore, lastPlayer);
			}
		}else{
			// A slower run briefly shows its own time and the player name; the coroutine restores
			// the saved best 5 s later.
			UpdateHighscore(timer, PlayerPrefsWrapper.GetString("playerName"));
			StopCoroutine(GetHighscoreFromServer());
			StartCoroutine(GetHighscoreFromServer());
		}
		// Only the first _recordCount entries of each array hold samples from this run.
		if( Application.loadedLevelName.ToLower() == "aircraftcarrier" ){
			GameData.Race2Finish(_recordPos, _recordVel, _recordCount);
		}else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight"){
			GameData.Race3Finish(_recordPos, _recordVel, _recordCount);
		}else{	
			GameData.RaceFinish(_recordPos, _recordVel, _recordCount);
		}
		InitializeMultiplayerTimeTrialMode.instance.SaveRallyTime(timer);
		cancelRun();
	}
	
	public void UpdateHighscore(double ls, string lp)
	{
		// Zero or negative values show "-". Otherwise one decimal is shown, for example 43.27
		// becomes "43.3".
		foreach( UILabel label in highscoreLabel){
			if(ls <= 0){
				label.text = "-";
			}else{
				label.text = ls.ToString("0.0" );
			}
		}
		foreach( UILabel label in nameLabel){
			label.text = lp;
		}
	}

	// The keys of this scene's saved best, as Start reads them: "Race2"/"Race3" for those two scenes, else "Race".
	string keyPrefix
	{
		get
		{
			string level = Application.loadedLevelName.ToLower();
			return level == "aircraftcarrier" ? "Race2" : level == "sanddunedriftnight" ? "Race3" : "Race";
		}
	}

	public GameObject arrow;
	public GameObject path;
	
	/// <summary>
	/// Together with hasStayed and hasExited, these flags track how far the current run has
	/// progressed. cancelRun clears all three.
	/// </summary>
	public bool hasEntered = false;
	bool hasStayed = false;
	bool hasExited = false;
}

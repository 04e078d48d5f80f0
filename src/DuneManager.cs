/*
 * Times a dune climb driven by three triggers, which call Enter, StayEnter, StayExit and Exit. A
 * run counts only when they arrive in the order enter, stay, exit; anything else resets through
 * cancelRun. While the timer runs, Update shows it and FixedUpdate samples the first car's
 * position and velocity. On finish, a faster time is stored as the track's record and pushed to
 * every DuneManager's labels, and the samples go to GameData. The "sanddunedriftnight" track keeps
 * its record under separate "Dune2" keys.
 */
using System;
using System.Collections;
using UnityEngine;

public class DuneManager : MonoBehaviour
{
    private const int EveryFixedUpdate = 5;
    /// <summary>
    /// A sample is taken every fifth fixed step and at most 100 are kept, covering 500 fixed steps;
    /// later steps of a longer run are not recorded.
    /// </summary>
    private const int RecordCountMax = 100;
    public DuneStayTrigger stayTrigger;
    public DuneEnterTrigger enterTrigger;
    public DuneExitTrigger exitTrigger;
    public TimedObject dunesGui;
    public float timer;
    public CarMain carMain;
    public UILabel[] highscoreLabel;
    public UILabel[] nameLabel;
    public string difficulty = "Easy";
    private double lastScore;
    private string lastPlayer = string.Empty;
    private bool _startTimer;
    private int _fixedUpdateCount;
    private int _recordCount;
    private Vector3[] _recordPos = new Vector3[RecordCountMax];
    private Vector3[] _recordVel = new Vector3[RecordCountMax];
    private RelayGUIInput relay;
    private bool hasEntered;
    private bool hasStayed;
    private bool hasExited;

    private void Start()
    {
        if (relay == null)
        {
            relay = FindObjectOfType<RelayGUIInput>();
        }

        // Switch Key Between Regular & Night Track
        string topScore = "DuneTopScore";
        string topPlayer = "DuneTopPlayer";
        if ((Application.loadedLevelName.ToLower() == "sanddunedriftnight"))
        {
            topScore = "Dune2TopScore";
            topPlayer = "Dune2TopPlayer";
        }
        double temp = double.Parse(PlayerPrefsWrapper.GetString(topScore, "0"));
        // The record is stored as a fraction of a day, so multiplying by 86400 gives seconds: a
        // stored 0.0005 reads back as 43.2 s. A stored "0" means no record and shows as "-".
        lastScore = temp * 24 * 60 * 60;
        lastPlayer = PlayerPrefsWrapper.GetString(topPlayer);       
        UpdateHighscore(lastScore, lastPlayer);
        
        
        if (stayTrigger)
        {
            stayTrigger.dm = this;
        }
        if (enterTrigger)
        {
            enterTrigger.dm = this;
        }
        if (exitTrigger)
        {
            exitTrigger.dm = this;
        }

        carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
    }

    private System.Collections.IEnumerator GetHighscoreFromServer()
    {
        // After five seconds it reloads the stored record and redraws the labels, replacing the
        // run time that AscendFinished shows in the meantime.
        yield return new WaitForSeconds(5);
		
		// Switch Key Between Regular & Night Track
        string scorekey = "DuneTopScore";
		string playerkey = "DuneTopPlayer";
		if ((Application.loadedLevelName.ToLower() == "sanddunedriftnight"))
		{
			scorekey = "Dune2TopScore";
			playerkey = "Dune2TopPlayer";
		}
        double tempScore = double.Parse(PlayerPrefsWrapper.GetString(scorekey, "0"));
        lastScore = tempScore * 24 * 60 * 60;
        lastPlayer = PlayerPrefsWrapper.GetString(playerkey);
		
        UpdateHighscore(lastScore, lastPlayer);
    }

    // Update is called once per frame
    private void Update()
    {
        if (_startTimer)
        {
            timer += Time.deltaTime;
            dunesGui.Set(timer.ToString("0.0"), "duneclimb");
        }
    }

    private void FixedUpdate()
    {
        if (_startTimer)
        {
            _fixedUpdateCount++;
            if (_fixedUpdateCount == EveryFixedUpdate)
            {
                _fixedUpdateCount = 0;
                if (_recordCount < RecordCountMax)
                {
                    _recordPos[_recordCount] = carMain.Cars[0].gameObject.rigidbody.position;
                    _recordVel[_recordCount] = carMain.Cars[0].gameObject.rigidbody.velocity;
                    _recordCount++;
                }
            }
        }
        else
        {
            // Outside a run the counters reset, so each run's samples start at index 0.
            _fixedUpdateCount = 0;
            _recordCount = 0;
        }
    }

    public void Enter()
    {
        // Entering again after the stay trigger has fired cancels the run; entering twice before
        // it just keeps the entered flag set.
        if ( hasStayed == false && hasExited == false )
        {
            hasEntered = true;
        }
        else
        {
            cancelRun();
        }
    }

    public void StayEnter()
    {
        // The climb starts only on the first stay trigger after the enter trigger.
        if ( hasEntered == true && hasExited == false && hasStayed == false )
        {
            hasStayed = true;
            AscendStarted();
        }
        else
        {
            cancelRun();
        }
    }

    public void Exit()
    {
        if ( hasEntered == true && hasStayed == true && hasExited == false )
        {
            hasExited = true;
            AscendFinished();
        }
        else
        {
            cancelRun();
        }
    }

    public void StayExit()
    {
        // Leaving the stay zone during a started run, before the exit trigger has fired, abandons
        // it.
        if ( hasEntered == true && hasExited == false && hasStayed == true )
        {
            cancelRun();
        }
    }

    public void AscendStarted()
    {
        relay.onDunes = true;
        timer = 0;
        _startTimer = true;
		if((Application.loadedLevelName.ToLower() == "sanddunedriftnight"))
		{
			GameData.Dune2Start();
		}
		else
		{
        	GameData.DuneStart();
		}
    }
	
    public void AscendFinished()
    {
        // A lastScore of 0 means no record yet, so any finished time becomes the record. With a
        // record of 43.2, a finish of 40.0 is saved, while 50.0 goes to the else branch.
        if (lastScore == 0 || timer < lastScore)
        {
            lastScore = timer;
            lastPlayer = PlayerPrefsWrapper.GetString("playerName");
			
            string prefix = Application.loadedLevelName.ToLower() == "sanddunedriftnight" ? "Dune2" : "Dune";
            // The "R" format keeps the full double value, so 40.0 s is written as 40/86400 and
            // reads back as 40.0.
            PlayerPrefsWrapper.SetString(prefix + "TopScore", (lastScore / (24 * 60 * 60)).ToString("R"));
            PlayerPrefsWrapper.SetString(prefix + "TopPlayer", lastPlayer);

            DuneManager[] temp = FindObjectsOfType<DuneManager>();
            foreach (DuneManager dm in temp)
            {
                dm.UpdateHighscore(lastScore, lastPlayer);
            }
        }
        else
        {
            // Update Other
            UpdateHighscore(timer, PlayerPrefsWrapper.GetString("playerName"));
			
			StopCoroutine(GetHighscoreFromServer());
			StartCoroutine(GetHighscoreFromServer());
        }
		
		if((Application.loadedLevelName.ToLower() == "sanddunedriftnight"))
		{
			GameData.Dune2Finish(_recordPos, _recordVel, _recordCount);
		}
		else
		{
        	GameData.DuneFinish(_recordPos, _recordVel, _recordCount);
		}
		
		// Try To Save Race Time For Multiple Drivers
		InitializeMultiplayerTimeTrialMode.instance.SaveRallyTime(timer);

        // cancelRun also resets after a finished run, clearing the flags so the next enter can
        // start afresh.
        cancelRun();
    }

    private void cancelRun()
    {
        relay.onDunes = false;
        _startTimer = false;
        timer = 0;
        hasExited = false;
        hasEntered = false;
        hasStayed = false;
        dunesGui.StopEffects();
    }

    public void UpdateHighscore(double ls, string lp)
    {
        foreach (UILabel x in highscoreLabel)
        {
            // Zero or negative times show "-".
            if (ls <= 0)
            {
                x.text = ("-");
            }
            else
            {
                x.text = (ls.ToString("0.0"));
            }
        }

        foreach (UILabel x in nameLabel)
        {
            x.text = (lp);
        }
    }
}

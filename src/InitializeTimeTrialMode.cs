/*
 * Applies single-player time-trial rules to the shared GameSession: a one-second countdown that
 * ends the game at zero, cone and item pickups, cone respawning and level restarts. Awake
 * publishes a static instance, and Start caches GameSession.instance, which every other method
 * here dereferences. Both pickup handlers respawn a cone and fire a drift effect on a fast side-on
 * approach. Only coneCollected adds time, counts the cone, advances the spree and stores a
 * per-difficulty total.
 */
using UnityEngine;
using System;

public class InitializeTimeTrialMode : MonoBehaviour
{
	internal static InitializeTimeTrialMode instance;
	private GameSession session;

	void Awake ()
	{
		instance = this; 
	}
	
	void Start()	{
		session = GameSession.instance;
	}
	
	void OnDestroy() {}

	public void coneCollected ( NetworkRigidbody player )
	{
		// Pickups are ignored entirely while disabled or in a multiplayer lobby session.
		if ( !enabled ||  NetworkLobby.IsMultiplayer() )
			return;
		
		// The cone value feeds the time bonus below as (int)(v + 1). A value of 2.5 adds 3
		// seconds, and 0 adds 1.
		float v = player.coneValue;
		if ( session.isGameOver )
		{
			return;
		}
		Vector3 pos = Vector3.zero;
		// Exceptions from analytics or the Tiger event are logged and swallowed, so the respawn
		// and counters below still run.
		try
		{
			if ( player.IsPlayer && player.IsMine )
			{
				pos = session.nextCone.transform.position;
				GameData.ConeCollectedAt(pos);
			}
			
			var tiger = player.GetComponentInChildren<Tiger>();
			if ( tiger )
				tiger.Events.Add("cone_collected");
		}
		catch ( Exception x )
		{
			Debug.LogException(x);
		}
		
		// A new cone is spawned for every pickup in play, whether or not the collector is the
		// local player.
		spawnCone();		
		
		// The per-player count rises for any collector. Only the local player's count is written
		// to the label below.
		player.ConeCollected++;

		if ( player.IsPlayer && player.IsMine )
		{
			// Drift war sessions get no time bonus. Otherwise, with gameTime 30 and v 2, the clock
			// becomes 33.
			if ( !session.isDriftWar )
				session.SetTime(session.gameTime + (int)(v + 1.0f));
			
			session.coneSpreeCount++;
			var att = player.gameObject.GetComponent<AttachSpeedo>();
			// Above 40 on the speedo, a pass where the previous cone lies more than 20 degrees off
			// the car's heading counts as a drift.
			if ( att != null && att.speed > 40.0f )
			{
				string ret = calculateAngle(player.lastConeTransform, player.transform);
				if ( ret == "Side" )
				{
					player.gameObject.SendMessage("FireToggle", SendMessageOptions.DontRequireReceiver);
					GameData.FireDrift();
				}
			}
			
			if(session.coneSpree!=null)session.coneSpree.ProcessSpree(session.coneSpreeCount);

			session.countLabel.text = ": "+ player.ConeCollected;

			// Only positive cone values are counted, under a key built from the difficulty. A
			// difficulty that prints as 2 gives "Cone2Count".
			if ( v > 0 )
			{
				var key = "Cone" + session.currentDifficulty + "Count";
				var value = PlayerPrefsWrapper.GetInt(key, 0);
				 value += 1;
				PlayerPrefsWrapper.SetInt(key, value);
			}
		}
		else
		{
			// A pickup by anyone other than the local player breaks the local spree and re-arms
			// the spree's firstBlood flag.
			session.coneSpreeCount = 0;
			if(session.coneSpree!=null)session.coneSpree.firstBlood = true;
		}
	}

	public void itemCollected ( NetworkRigidbody player )
	{
		if ( !enabled ||  NetworkLobby.IsMultiplayer() )
			return;
		
		if ( session.isGameOver )
		{
			return;
		}
		Vector3 pos = Vector3.zero;
		try
		{
			if ( player.IsPlayer && player.IsMine )
			{
				pos = session.nextCone.transform.position;
				int type = GameData.GetItemID(player.itemCollected);
			}
			
			var tiger = player.GetComponentInChildren<Tiger>();
			if ( tiger )
				tiger.Events.Add("cone_collected");
		}
		catch ( Exception x )
		{
			Debug.LogException(x);
		}

		spawnCone();
		
		if ( player.IsPlayer && player.IsMine )
		{
			var att = player.gameObject.GetComponent<AttachSpeedo>();
			if ( att != null && att.speed > 40.0f )
			{
				string ret = calculateAngle(player.lastConeTransform, player.transform);
				if ( ret == "Side" )
				{
					player.gameObject.SendMessage("FireToggle", SendMessageOptions.DontRequireReceiver);
					GameData.FireDrift();
				}
			}

			// Item pickups do not change coneSpreeCount or ConeCollected. The spree and label are
			// refreshed with the cone totals as they stand.
			if(session.coneSpree!=null)session.coneSpree.ProcessSpree(session.coneSpreeCount);

			session.countLabel.text = ": "+ player.ConeCollected;

		}
		else
		{
			session.coneSpreeCount = 0;			
			if(session.coneSpree!=null)session.coneSpree.firstBlood = true;
		}
	}
	
	/// <summary>
	/// Returns "Side" when the yaw from the car's forward to the cone lies strictly between 20 and
	/// 340 degrees, and an empty string otherwise. A cone dead ahead gives 0, one at 90 gives
	/// "Side", and one at 350 is treated as ahead.
	/// </summary>
	private string calculateAngle ( Transform conT, Transform carT )
	{
		float ret = Quaternion.FromToRotation(carT.forward, (conT.position - carT.position).normalized).eulerAngles.y;
		while ( ret > 360 )
			ret -= 360;
		
		if ( ret > 20 && ret < 340 )
			return "Side";
		
		return string.Empty;
	}

	/// <summary>
	/// Picks a random point in a square of plus or minus coneSpawnRadius on x and z around the
	/// spawn point. When any ConeLocator exists, the point is snapped onto a mesh and raised by
	/// 0.075. Otherwise it keeps the spawn point's height.
	/// </summary>
	public void spawnCone ()
	{
		Vector3 pos = session.coneSpawnPoint.position;
		Vector3 normal = session.coneSpawnPoint.up;
		pos.x += UnityEngine.Random.Range(-session.coneSpawnRadius, session.coneSpawnRadius);
		pos.z += UnityEngine.Random.Range(-session.coneSpawnRadius, session.coneSpawnRadius);
		
		if ( ConeLocator.all.Count > 0 )
		{
			bool found = ConeLocator.GetPointOnMesh(ref pos, ref normal);
			pos.y += 0.075f;
		}
		
		// The coroutine runs on the session object, so its lifetime follows the session rather
		// than this component.
		session.StartCoroutine(session.SpawnCone(pos, normal));
	}

	public void LookAtPortal ()
	{
		if(PortalEnter.instance != null)
			session.camLookAt.SetTarget(PortalEnter.instance.transform);
	}
	
	public void LookAtCone ()
	{
		if ( session.nextCone != null ) {
            session.camLookAt.SetTarget(session.nextCone.transform);
		}
	}

	void  Update ()
	{
		if ( enabled == false )
			return;
		
		if ( session.isGameOver )
			return;
        
		if (!session.gameStarted)
			return;

		// The clock drops one second per tick, and lastTime is reset to now rather than advanced
		// by one. A frame gap of 1.4 seconds therefore removes only one second, and the extra 0.4
		// is not carried over.
		float delta = Time.time - session.lastTime;
		session.totalTime = Time.time - session.startTime;

		if ( delta >= 1.0f )
		{
			session.SetTime(session.gameTime - 1);
			session.timeLeftLabel.text = GameSessionUtil.toTimeString(session.gameTime);
			session.lastTime = Time.time;
		}

		// Checked every frame rather than only on ticks, so a time set to zero elsewhere also ends
		// the game here.
		if ( session.gameTime <= 0 )
        {

            session.ShowGameOver();     
		}
    }

    /// <summary>
    /// This function  to restart the level
    /// </summary>
    public void ResetLevel()
    {
		if ( enabled == false )
			return;

		// Restores normal time flow so the restarted run does not inherit a changed time scale.
		Time.timeScale = 1;

		AdManager.ShowGameExitAd();
		RestartFast();
		
    }
    
    private void RestartFast ()
    {
		// Replays restart through GameManager and skip the session's normal gameplay restart.
		if ( session.IsReplay )
		{
			GameManager.Instance.RestartFullReplay();
			return;
		}
		
		session.StartGamePlay();
    }
    
    /// <summary>
    /// Hides both Go sprites held by the PlayMakerProxy singleton, then switches the interior
    /// camera to its second path look.
    /// </summary>
    private void hideGo()
    {
        var proxy=PlayMakerProxy.Instance;
        proxy.spriteGoFootball.SetActive(false);
        proxy.spriteGo.SetActive(false);
		session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);

    }

    public void Top10()
    {
		Debug.LogError("============================ is this used ============================ ");
	}
   
}

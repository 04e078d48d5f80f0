using UnityEngine;

/// <summary>
/// The spectator's director panel (the "WatcherGui" prefab made by the race HUD for watchers):
/// the same snapshot and camera rotation as Director.
/// </summary>
public class WatcherGui : Director
{
	public static new WatcherGui instance;

	protected override void Awake ()
	{
		instance = this;
	}
}

/*
 * Publishes itself as a static instance on Awake and caches the game session on Start.
 */
using UnityEngine;

public class SetGameMode : MonoBehaviour
{
	public static SetGameMode instance;
	private GameSession session;

	void Awake ()
	{
		instance = this;
	}
	
	void OnDestroy() {}
	
	void Start()
	{
		session = GameSession.instance;
	}
}

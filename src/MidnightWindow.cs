/*
 * Turns a click on a car window into a tiger event. The side picks the event name, which is queued
 * on the local Tiger and sent to the other clients by Photon RPC, and the session is told of the
 * first hit.
 */
using UnityEngine;

public class MidnightWindow : MonoBehaviour
{
	public MidnightWindowSide side;
	public Tiger tiger;

	private GameSession session;

	/// <summary>
	/// Set after the first click, so session.TigerHit runs once per window component.
	/// </summary>
	private bool tigerHit = false;

	private NetworkRigidbody car;

	public enum MidnightWindowSide
	{
		Left,
		Right
	}

	void Start()
	{
		session = GameSession.instance;
		
		if (tiger == null) { 
			tiger = this.gameObject.GetComponentInParent<Tiger>();
		}
	}

	void OnMouseDown()
	{
		// The car is looked up lazily on the first click; a missing car or photonView only skips
		// the RPC.
		if(car == null) {
			car = this.gameObject.GetComponentInParent<NetworkRigidbody>();
		}
		if(side == MidnightWindowSide.Left) {
			tiger.Events.Add("left_window_clicked");	
			if(car  && car.photonView) {
				car.photonView.RPC("syncTigerEvent", PhotonTargets.Others, new object[]{"left_window_clicked"});
			}
		} else {
			tiger.Events.Add("right_window_clicked");
			if(car  && car.photonView) {
				car.photonView.RPC("syncTigerEvent", PhotonTargets.Others, new object[]{"right_window_clicked"});
			}
		}
		if(!tigerHit) {
			session.TigerHit();
			tigerHit = true;
		}
	}

}

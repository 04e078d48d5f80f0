using UnityEngine;

/// <summary>
/// A car window the player opens and closes by tapping it. The tap is recorded by the session
/// (FreeWillyWindowAction), which then calls OpenWindow or CloseWindow; the glass slides down by
/// openDepth or back up.
/// </summary>
public class FreeWillyWindow : MonoBehaviour
{
	public Transform glass;
	public float openDepth = 0.35f;
	public float speed = 0.5f;

	internal bool isOpen;

	Vector3 closedPos;

	void Start ()
	{
		if (glass == null)
			glass = transform;
		closedPos = glass.localPosition;
	}

	void OnMouseDown ()
	{
		GameSession session = GameSession.instance;
		if (session == null || session.IsReplay || session.PlayerCar == null)
			return;
		// Only the player's own car's window answers.
		if (utiles.GetComponetInParent<NetworkRigidbody>(transform) != session.rigidPlayer)
			return;

		if (isOpen)
			session.FreeWillyCloseWindow(session.rigidPlayer.sessionId);
		else
			session.FreeWillyOpenWindow(session.rigidPlayer.sessionId);
	}

	public void OpenWindow ()
	{
		isOpen = true;
	}

	public void CloseWindow ()
	{
		isOpen = false;
	}

	void Update ()
	{
		if (glass == null)
			return;
		Vector3 wanted = isOpen ? closedPos - Vector3.up * openDepth : closedPos;
		glass.localPosition = Vector3.MoveTowards(glass.localPosition, wanted, speed * Time.deltaTime);
	}
}

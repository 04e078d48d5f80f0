using UnityEngine;

/// <summary>
/// The football marker over the player's car: it follows targetToFollow, points at the goal to
/// attack (targetToLookAt) and shows the team colour (children "red" and "blue").
/// </summary>
public class GoalMarker : MonoBehaviour
{
	public static GoalMarker instance;

	public Transform targetToLookAt;
	public Transform targetToFollow;
	public float height = 3f;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		if (instance == this)
			instance = null;
	}

	public void Hide ()
	{
		show(false, false);
	}

	public void ShowRedMarker ()
	{
		show(true, false);
	}

	public void ShowBlueMarker ()
	{
		show(false, true);
	}

	void show (bool red, bool blue)
	{
		utiles.enableChildrenByName(transform, red, "red");
		utiles.enableChildrenByName(transform, blue, "blue");
	}

	void LateUpdate ()
	{
		if (targetToFollow == null && GameSession.instance != null && GameSession.instance.PlayerCar != null)
			targetToFollow = GameSession.instance.PlayerCar.transform;
		if (targetToFollow != null)
			transform.position = targetToFollow.position + Vector3.up * height;
		if (targetToLookAt != null && targetToLookAt.position != transform.position)
			transform.rotation = Quaternion.LookRotation(targetToLookAt.position - transform.position);
	}
}

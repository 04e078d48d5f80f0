using UnityEngine;

/// <summary>
/// The watch button of hangouts and spectating: each click points the chase camera at the next
/// car of the session. Target is the car watched.
/// </summary>
public class ChangeTarget : MonoBehaviour
{
	internal static ChangeTarget instance;

	internal GameObject Target;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnClick () {
		var cars = NetworkRigidbody.all.FindAll(x => x != null && x.gameObject.activeInHierarchy);
		if (cars.Count == 0)
		{
			return;
		}
		int index = Target == null ? -1 : cars.FindIndex(x => x.gameObject == Target);
		Target = cars[(index + 1) % cars.Count].gameObject;

		GameSession session = GameSession.instance;
		if (session != null && session.cameraControl != null)
		{
			session.cameraControl.Target = Target.transform;
			session.cameraControl.UpdateTarget();
		}
	}
}

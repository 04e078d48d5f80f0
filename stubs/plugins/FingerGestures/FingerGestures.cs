// Stands in for the FingerGestures input library as NewsBackground uses it: the static finger events
// OnFingerDown, OnFingerDragMove and OnFingerSwipe. Finger 0 is read from the mouse (which the host feeds):
// press -> OnFingerDown; moving while held -> OnFingerDragMove; a release after a quick, long enough move
// -> OnFingerSwipe with the move's main direction and its speed in pixels per second. The detector object is
// made when the first handler subscribes, as the library's singleton would be in the scene.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	const float MinSwipeDistance = 50f;    // pixels
	const float MaxSwipeDuration = 0.75f;  // seconds

	static FingerGestures instance;
	static FingerDownEventHandler fingerDown;
	static FingerDragMoveEventHandler fingerDragMove;
	static SwipeEventHandler fingerSwipe;

	public static event FingerDownEventHandler OnFingerDown { add { Ensure(); fingerDown += value; } remove { fingerDown -= value; } }
	public static event FingerDragMoveEventHandler OnFingerDragMove { add { Ensure(); fingerDragMove += value; } remove { fingerDragMove -= value; } }
	public static event SwipeEventHandler OnFingerSwipe { add { Ensure(); fingerSwipe += value; } remove { fingerSwipe -= value; } }

	bool down;
	Vector2 startPos, lastPos;
	float startTime;

	static void Ensure()
	{
		if (instance != null) return;
		GameObject go = new GameObject("FingerGestures");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<FingerGestures>();
	}

	void Update()
	{
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0))
		{
			down = true;
			startPos = lastPos = pos;
			startTime = Time.realtimeSinceStartup;
			if (fingerDown != null) fingerDown(0, pos);
		}
		else if (down && Input.GetMouseButton(0))
		{
			if (pos != lastPos && fingerDragMove != null) fingerDragMove(0, pos, pos - lastPos);
			lastPos = pos;
		}
		if (down && Input.GetMouseButtonUp(0))
		{
			down = false;
			Vector2 move = pos - startPos;
			float duration = Mathf.Max(Time.realtimeSinceStartup - startTime, 0.0001f);
			if (move.magnitude >= MinSwipeDistance && duration <= MaxSwipeDuration && fingerSwipe != null)
			{
				SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
					? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
					: (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
				fingerSwipe(0, startPos, dir, move.magnitude / duration);
			}
		}
	}
}

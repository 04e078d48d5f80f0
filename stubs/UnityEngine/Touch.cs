// Stand-in for UnityEngine.Touch and UnityEngine.TouchPhase (a finger on the screen, as Input.touches reports it),
// written from the game's calls.

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}

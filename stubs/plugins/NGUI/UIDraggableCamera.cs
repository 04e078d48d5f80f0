// Stands in for NGUI's UIDraggableCamera and UIDragCamera, written from the game's calls: a scrolling view's
// camera with the transform that bounds it, and the component on each row that names the camera it scrolls.
// Dragging is not simulated.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

// Stands in for NGUI's UIButtonScale, written from the game's calls: it keeps the hover and pressed scale factors
// the game sets. The scale animation is visual only and is not played.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

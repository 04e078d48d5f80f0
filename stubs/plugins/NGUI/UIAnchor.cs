// Stands in for NGUI's UIAnchor, written from the game's calls: it keeps the offset (in screen fractions) that
// would pin its object to a side of the screen. Nothing is laid out on a screen here.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}

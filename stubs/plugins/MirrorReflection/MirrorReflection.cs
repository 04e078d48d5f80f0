// Stands in for the MirrorReflection script (planar reflection rendered by a mirror camera) whose clip-plane
// offset AdjustClipOffset sets from the player's height. Nothing is rendered here, so it only keeps the offset.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
	public float m_ClipPlaneOffset = 0.07f;
}

// Stands in for the Colorful image-effects pack's radial blur (CC_RadialBlur) that BoostCamera turns on and
// sets while boosting. Nothing is rendered here, so it only keeps its amount and enabled state.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
	public float amount = 0.1f;
}

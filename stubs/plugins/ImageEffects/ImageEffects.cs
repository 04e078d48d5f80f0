// Stands in for two of Unity's standard-assets image effects on cameras: MotionBlur (CarMotionBlur sets its
// blurAmount from the car's speed) and NoiseEffect (PCWeather holds one). Nothing is rendered here, so they
// only keep their settings.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}

public class NoiseEffect : MonoBehaviour { }

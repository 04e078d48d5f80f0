// Stands in for Visualizer Studio (audio-driven visual effects) as the game's Vis* modifiers and
// TestBallSpawnScalar use it. The interfaces (IVisManagerTarget, IVisModifierTarget, ...) are the game's own
// copies in src/NetInterfaces.cs and are only used here. VisManager, VisDataGroup and VisBaseController are the
// scene components those interfaces name. A property modifier receives each new controller value through
// IVisModifierTarget and applies it with SetProperty. VisHelper and VisPropertyHelper are the math and
// property-setting helpers the modifiers call.
using UnityEngine;

public class VisManager : MonoBehaviour { }

public class VisDataGroup : MonoBehaviour { }

public class VisBaseController : MonoBehaviour { }

public abstract class VisBasePropertyModifier : MonoBehaviour, IVisModifierTarget
{
	public virtual void Reset() { }

	public virtual void Start() { }

	/// <summary>Applies the controller's current value to the modified property.</summary>
	public abstract void SetProperty(float propertyValue);

	public void OnValueUpdated(float current, float previous, float difference, float adjustedDifference)
	{
		SetProperty(current);
	}
}

public static class VisHelper
{
	/// <summary>Maps value linearly from [fromMin, fromMax] onto [toMin, toMax], optionally clamped to the target range.</summary>
	public static float ConvertBetweenRanges(float value, float fromMin, float fromMax, float toMin, float toMax, bool clampToRange)
	{
		float span = fromMax - fromMin;
		float t = span == 0f ? 0f : (value - fromMin) / span;
		if (clampToRange) t = Mathf.Clamp01(t);
		return toMin + t * (toMax - toMin);
	}
}

public static class VisPropertyHelper
{
	public static void SetAnimationStateProperty(AnimationState state, AnimationStateProperty property, float value)
	{
		if (state == null) return;
		switch (property)
		{
			case AnimationStateProperty.Speed: state.speed = value; break;
			case AnimationStateProperty.NormalizedTime: state.normalizedTime = value; break;
			case AnimationStateProperty.Weight: state.weight = value; break;
		}
	}
}

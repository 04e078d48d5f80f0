using UnityEngine;

/// <summary>
/// Sets a property of the target animation state while that animation is playing,
/// using the incoming float value.
/// </summary>
[AddComponentMenu("Visualizer Studio/Modifiers/Animation State Property Modifier")]
public class VisAnimationStatePropertyModifier : VisBasePropertyModifier
{

	// source property
	public AnimationStateProperty targetProperty = AnimationStateProperty.NormalizedTime;

	// animation targets
	public string targetAnimation = "Idle";
	
	/// <summary>
	/// Mirrors the field initializers, which Reset also restores.
	/// </summary>
	public static class Defaults
	{
		public const AnimationStateProperty targetProperty = AnimationStateProperty.NormalizedTime;
		public const string targetAnimation = "Idle";
	}


	public override void Reset()
	{
		base.Reset();

		targetProperty = AnimationStateProperty.NormalizedTime;
		targetAnimation = "Idle";
	}

	public override void Start()
	{
		base.Start();
	}
	
	public override void SetProperty(float propertyValue)
	{
	
		// Values arriving while targetAnimation is not playing are dropped, not queued.
		if(this.animation!=null && this.animation.IsPlaying(targetAnimation))
		{
			VisPropertyHelper.SetAnimationStateProperty(this.animation[targetAnimation],targetProperty,propertyValue);		
		}
		

	}


}

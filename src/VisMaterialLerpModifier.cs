/*
 * Sets this renderer's material to a blend of two materials, driven by the incoming value.
 */
using UnityEngine;

/// <summary>
/// Lerps between two materials.
/// </summary>
[AddComponentMenu("Visualizer Studio/Modifiers/Material Lerp Modifier")]
public class VisMaterialLerpModifier : VisBasePropertyModifier
{

	public Material lerpFromMaterial;
	public Material lerpToMaterial;
	
	
	public override void Reset()
	{
		base.Reset();
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void SetProperty(float propertyValue)
	{
	
		if(this.renderer!=null && this.renderer.material!=null && !(lerpFromMaterial==null) && !(lerpToMaterial==null))
		{
			
			// The value is clamped, so 0 gives lerpFromMaterial, 1 gives lerpToMaterial, and 1.5
			// acts like 1.
			this.renderer.material.Lerp( lerpFromMaterial, lerpToMaterial,Mathf.Clamp( propertyValue, 0.0f,1.0f) );
		
		}
	
		
	}
	
	
}

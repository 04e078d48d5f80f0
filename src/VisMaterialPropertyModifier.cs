using UnityEngine;

/// <summary>
/// Modifies a material property, selected by its string name.
/// 
/// The special names "color", "colorr"/"colorred", "colorg"/"colorgreen", 
/// "colorb"/"colorblue" and "colora"/"coloralpha" set the material color, or one 
/// of its channels, from the clamped value.
/// 
/// Procedural materials are not supported; selecting setAsProceduralMaterial only logs a warning.
/// </summary>
[AddComponentMenu("Visualizer Studio/Modifiers/Material Property Modifier")]
public class VisMaterialPropertyModifier : VisBasePropertyModifier
{

	// source property
	public string targetProperty = string.Empty;

	// returns whether or not the targetProperty is a special property
	private bool specialTargetProperty = false;

	// default: shader parameters are applied through a call to renderer.material
	public bool setAsProceduralMaterial = false;
	public bool rebuildProceduralTexturesImmediately = false;

	// use the material index to acquire the materials, using renderer.materials
	public bool applyToMaterialIndex = false;
	public int materialIndex = 0;

	public static class Defaults
	{
		public const string targetProperty = "";
		public const bool setAsProceduralMaterial = false;
		public const bool rebuildProceduralTexturesImmediately = false;
		public const bool applyToMaterialIndex = false;
		public const int materialIndex = 0;
	}


	public override void Reset()
	{
		base.Reset();

		targetProperty = string.Empty;
		setAsProceduralMaterial = false;
		applyToMaterialIndex = false;
		materialIndex = 0;
	}

	public override void Start()
	{
		base.Start();

		// Matching ignores case and is decided once here; changing targetProperty later does not
		// update the flag.
		string t = targetProperty.ToLower();
		if(t=="colorr" || t=="colorred" || 
		   t=="colorg" || t=="colorgreen" ||
		   t=="colorb" || t=="colorblue" ||
		   t=="colora" || t=="coloralpha" ||
		   t=="color")
		{
			specialTargetProperty = true;
		}
		else
		{
			specialTargetProperty = false;
		}
	}

	public override void SetProperty(float propertyValue)
	{
		Material material = null;
		// Both procedural branches only warn and leave material null, so nothing is set.
		if(setAsProceduralMaterial && applyToMaterialIndex && this.renderer!=null && materialIndex>=0 && materialIndex<this.renderer.sharedMaterials.Length )
		{
			// warn, we can't apply Procedural Materials to a materialIndex!

			Debug.LogWarning("Procedural Materials cannot be used on IOS or Android, and also requires Unity 3.4 or later!");
		}
		else if(setAsProceduralMaterial && this.renderer!=null && this.renderer.sharedMaterial!=null)
		{
			Debug.LogWarning("Procedural Materials cannot be used on IOS or Android, and also requires Unity 3.4 or later!");
		}
		else if(applyToMaterialIndex && this.renderer!=null && materialIndex>=0 && materialIndex<this.renderer.materials.Length )
		{
			// renderer.materials returns per-renderer copies. An index out of range falls through
			// to the main material instead.
			material=this.renderer.materials[materialIndex];
		}
		else if(this.renderer!=null && this.renderer.material!=null)
		{
			material=this.renderer.material;
		}

		if(material!=null)
		{
			if(specialTargetProperty)
			{
				// Uses the lowercased name, matching the test in Start.
				switch(targetProperty.ToLower())
				{
					case "colorr":
					case "colorred":
					// Each channel case clamps to 0–1 and keeps the other three channels
					// unchanged.
					float r = Mathf.Clamp( propertyValue, 0.0f,1.0f);
					Color cr = new Color(r,material.color.g,material.color.b,material.color.a);
					material.color = cr;
					break;
					case "colorg":
					case "colorgreen":
					float g = Mathf.Clamp( propertyValue, 0.0f,1.0f);
					Color cg = new Color(material.color.r,g,material.color.b,material.color.a);
					material.color = cg;
					break;
					case "colorb":
					case "colorblue":
					float b = Mathf.Clamp( propertyValue, 0.0f,1.0f);
					Color cb = new Color(material.color.r,material.color.g,b,material.color.a);
					material.color = cb;
					break;
					case "colora":
					case "coloralpha":
					float a = Mathf.Clamp( propertyValue, 0.0f,1.0f);
					Color ca = new Color(material.color.r,material.color.g,material.color.b,a);
					material.color = ca;
					break;
					case "color":
					float v = Mathf.Clamp( propertyValue, 0.0f,1.0f);
					// "color" sets an even gray and keeps alpha; e.g. 0.5 gives mid gray.
					Color c = new Color(v,v,v,material.color.a);
					material.color = c;
					break;
					default:
					material.SetFloat(targetProperty, propertyValue);
					break;
				}
			}
			else
			{
				// Ordinary shader properties get the raw, unclamped value.
				material.SetFloat(targetProperty, propertyValue);
			}
		}

	}


}

/*
 * A per-scene singleton holding named values in four Inspector arrays: strings, textures,
 * materials and colours. Instance returns the registered component; failing that, it searches the
 * scene, and failing that, it creates a hidden GameObject with an empty component. ParamExist and
 * ParamValue search the arrays in the order string, texture, material, colour, and return the
 * first name match. A name that appears in several arrays therefore resolves to the earliest. On a
 * miss, ParamValue logs according to ParamError and returns null.
 */
using UnityEngine;
using System;

/// <summary>
/// None has no case in ParamValue's switch, so a miss returns null without logging.
/// </summary>
public enum ParamError {
	DebugError,
	DebugExpetion,
	None,
}

public class SceneParameters : MonoBehaviour {

	public Cubemap cubmap;
	public bool Interstellar;
    public bool DontGoThroughThings = true;
    /// <summary>
    /// Turbo.Start adds this value to each car's TurboVelocity.
    /// </summary>
    public int TurboSpeed;

	public parameter[] parameters;
	
	[System.Serializable]
	public class parameter {
		public string name;
		public string value;
	}
	
	public TextureParameter[] textureParameters;
	
	[System.Serializable]
	public class TextureParameter {
		public string name;
		public Texture2D value;
	}
	
	public MaterialParameter[] materialParameters;
	
	[System.Serializable]
	public class MaterialParameter {
		public string name;
		public Material value;
	}
	
	public ColorParameter[] colorParameter;
	
	[System.Serializable]
	public class ColorParameter {
		public string name;
		public Color value;
	}
	
	private static SceneParameters instance;
	
	public static SceneParameters Instance {
		get {
			if ( instance == null ) {
				instance = FindObjectOfType( typeof( SceneParameters ) ) as SceneParameters;
				if ( instance == null ) {
					GameObject obj = new GameObject( "Scene Parameters" );
					// A created fallback object is hidden from the hierarchy and holds empty
					// arrays.
					obj.hideFlags = HideFlags.HideInHierarchy;
					instance = obj.AddComponent< SceneParameters >();
				}
			}
			return instance;
		}
	}
	
	void Awake() {
		// Each awakening component registers itself, so when several exist the last one to wake
		// wins.
		instance = this;
	}
	
	public static bool ParamExist(string paramName) {
		
		// Like the other arrays, parameters is checked for null.
		for ( int i = 0; Instance.parameters != null && i < Instance.parameters.Length; ++i ) {
			// string.Equals is an ordinal, case-sensitive match. An entry with a null name throws
			// here.
			if ( Instance.parameters[i].name.Equals( paramName ) ) {
				return true;
			}
		}
		
		if ( Instance.textureParameters != null ) {
			for ( int i = 0; i < Instance.textureParameters.Length; ++i ) {
				if ( Instance.textureParameters[i].name.Equals( paramName ) ) {
					return true;
				}
			}
		}
		
		if ( Instance.materialParameters != null ) {
			for ( int i = 0; i < Instance.materialParameters.Length; ++i ) {
				if ( Instance.materialParameters[i].name.Equals( paramName ) ) {
					return true;
				}
			}
		}
		
		if ( Instance.colorParameter != null ) {
			for ( int i = 0; i < Instance.colorParameter.Length; ++i ) {
				if ( Instance.colorParameter[i].name.Equals( paramName ) ) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The caller must cast the result: a string, a Texture2D, a Material, or a boxed Color,
	/// depending on which array matched.
	/// </summary>
	public static object ParamValue(string paramName, ParamError paramError = ParamError.DebugError) {
		
		for ( int i = 0; Instance.parameters != null && i < Instance.parameters.Length; ++i ) {
			if ( Instance.parameters[i].name.Equals( paramName ) ) {
				return Instance.parameters[i].value;
			}
		}
		
		if ( Instance.textureParameters != null ) {
			for ( int i = 0; i < Instance.textureParameters.Length; ++i ) {
				if ( Instance.textureParameters[i].name.Equals( paramName ) ) {
					return Instance.textureParameters[i].value;
				}
			}
		}
		
		if ( Instance.materialParameters != null ) {
			for ( int i = 0; i < Instance.materialParameters.Length; ++i ) {
				if ( Instance.materialParameters[i].name.Equals( paramName ) ) {
					return Instance.materialParameters[i].value;
				}
			}
		}
		
		if ( Instance.colorParameter != null ) {
			for ( int i = 0; i < Instance.colorParameter.Length; ++i ) {
				if ( Instance.colorParameter[i].name.Equals( paramName ) ) {
					return Instance.colorParameter[i].value;
				}
			}
		}
		
		switch ( paramError ) {
		case ParamError.DebugError:
			Debug.LogError( paramName + " parameter not exist" );
			break;
		case ParamError.DebugExpetion:
			Debug.LogException( new Exception( paramName + " parameter not exist" ) );
			break;
		}
		
		return null;
	}
}

using UnityEngine;

/// <summary>
/// Puts the player's country flag texture on this object and blends between idle and waving
/// according to how fast it moves.
/// </summary>
public class ClothAnimation : MonoBehaviour
{
	public  bool			loadCountryFlag = true;
	private AnimationState	flagAnimation_idle;
	private AnimationState 	flagAnimation_wave;
	private string			country;
	private Vector3			oldPos;
	private float			elapsed;

	void Awake()
	{
		// Runs in Awake so the flag shows before the first frame.
		FixFlag();
	}

	void Start()
	{
		flagAnimation_idle = animation["idle"];
		flagAnimation_wave = animation["wave2"];
		
		if (flagAnimation_idle==null || flagAnimation_wave==null) {
			Debug.LogError("flag animation not found", gameObject);
			enabled = false;
			return;
		}

		animation.Blend("idle");
		animation.Blend("wave2");
		oldPos = transform.position;
	}
	
	public void FixFlag()
	{
		if(!loadCountryFlag) return;
		country = PlayerPrefsWrapper.GetString("car_CountryCode");
		if (string.IsNullOrEmpty(country)) {
			// When no car country code is stored, falls back to the saved country, then to the
			// default flag.
			country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		}
		
		Material flagTexture= new Material(Shader.Find("Mobile/Diffuse"));flagTexture.color = new Color(0.6f, 0.6f, 0.6f, 1);
		flagTexture.mainTexture = (Texture2D)Resources.Load(TexturesReplacerListData.GetAlternativeTextureName("theme1/HD/flags/flag_" + country), typeof(Texture2D));
		
		SkinnedMeshRenderer skFlag  = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		
		if (flagTexture != null && skFlag != null)
		{
			skFlag.renderer.material = flagTexture;
		}
	
		if(skFlag == null)
		{
			Renderer flag  = gameObject.renderer;
			
			if (flagTexture != null && flag != null)
			{
				flag.renderer.material = flagTexture;
			}
		}
	}
	
	void Update () 
	{
		float deltaTime = Time.deltaTime;
		// Frames shorter than 0.01s are skipped to avoid dividing by a tiny time step.
		if (deltaTime<0.01f) return;
		
		// blend animation based on model distances
		float distance = (transform.position - oldPos).magnitude;
		
		// Distance per second over 10: moving 0.5 units in 0.05s gives 1. The weights clamp it
		// to 1, so the idle weight stays at or above zero; the wave still plays up to 100 times faster.
		float speed = distance/deltaTime/10;
		speed = Mathf.Clamp(speed, 0, 100);

		if (flagAnimation_wave) {
			flagAnimation_wave.weight = Mathf.Clamp01(speed);
			flagAnimation_wave.speed = speed;
		}
		if (flagAnimation_idle) {
			flagAnimation_idle.weight = 1-Mathf.Clamp01(speed);
			flagAnimation_idle.speed = 1;
		}

		// remember the last position for future reference
		oldPos = transform.position;

	}

}

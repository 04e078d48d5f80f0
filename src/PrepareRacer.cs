/*
 * Dresses a racer model with the body texture, helmet prefab and flag texture named in an RPC, and
 * each frame drives its steering and flag animations from the parent car's steering input. Awake
 * configures eight animation states once. Init, marked as a Photon RPC, finds the CarControl two
 * levels up, and until it does, DoRacerAnimation does nothing. SetTeamFlag applies a team flag
 * texture at most once. The showTheFlag overloads pose the racer and a frozen flag for the garage
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrepareRacer : MonoBehaviour {
	/// <summary>
	/// In Init every non-null renderer here gets one shared body material.
	/// </summary>
	public List<SkinnedMeshRenderer> bodies;
	public Transform face;
	public Transform helmet;
	public Transform flag;
	/// <summary>
	/// When empty, Init fills this from the FlagAnimation components under the car; each entry gets
	/// the same flag material as the main flag.
	/// </summary>
	public Transform[] flag2;
	private CarControl carControl;
	public string Current_body_texture {
		get {return current_body_texture;}
	}
	public string Current_face_texture {
		get {return current_face_texture;}
	}
	public string Current_helmet_texture {
		get {return current_helmet_texture;}
	}
	public string Current_flag_texture {
		get {return current_flag_texture;}
	}
	string current_body_texture;
	string current_face_texture;
	string current_helmet_texture;
	string current_flag_texture;
	
	AnimationState idle;
	AnimationState left;
	AnimationState right;
	AnimationState idleFlag;
	AnimationState leftFlag;
	AnimationState rightFlag;
	AnimationState gearShift;
	AnimationState cheeringUp;
    /// <summary>
    /// Guards SetupAnimations against running twice and keeps DoRacerAnimation from touching states
    /// before they are cached.
    /// </summary>
    bool isAnimationSetupDone = false;
    
    /// <summary>
    /// In football games the flag stays hidden until this is set.
    /// </summary>
    private bool teamWasSet = false;
    
    private void Awake()
    {
       SetupAnimations();
   }
   
   void Start()
   {
        // GetComponentInParent also checks this object itself.
        CarVanish car = GetComponentInParent<CarVanish>();
        if(car != null)
        {
            car.anim.Rebind();
        }
   }
   
   public void SetTeamFlag(string team)
   {
   	if(teamWasSet == true)
   	return;
   	if(flag!=null)
   	{
   	Material fMaterial = new Material(Shader.Find("Mobile/Diffuse"));
   	// For a team "red", this builds "theme1/HD/flags/flag_red", which TexturesReplacerListData may
   	// swap before Resources.Load.
   	string matName = "theme1/HD/flags/" + "flag_" + team;
   	
   	fMaterial.mainTexture = (Texture2D) Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(matName), typeof(Texture2D));
   	
   	SkinnedMeshRenderer fMeshRenderer = utiles.findChildByName<SkinnedMeshRenderer>(flag, "pole", true);
   	if(fMaterial != null && fMeshRenderer != null)
   		fMeshRenderer.renderer.material = fMaterial;
   		
   		// Set whenever a flag exists, even if the texture or the "pole" renderer was not found, so
   		// a failed attempt is not retried.
   		teamWasSet = true;
   	}
   }
    
    [PunRPC]
    public void Init(string c_body_t, string c_face_t, string c_helmet_t, string c_flag_t)
    {
    
    	// Expects this racer to sit two levels below the car root; this is the only place
    	// carControl is assigned.
    	carControl = transform.parent.parent.gameObject.GetComponent<CarControl>();
    	
    	if (carControl == null)
    	{
    		Debug.Log("CarControl script not found on car.");
    		return;
    	}
    	
    	if (flag == null)
    	{
    		// With no flag assigned, the first child of a CreateOnAwake under this racer becomes
    		// the flag, and its default clip speed is tripled; a speed of 1 becomes 3. This runs
    		// only while flag is null, so the speed is multiplied once.
    		CreateOnAwake _CreateOnAwake = gameObject.GetComponentInChildren<CreateOnAwake>();
    		if (_CreateOnAwake != null)
    		{
	    		flag = _CreateOnAwake.transform.GetChild(0);
        		flag.animation[flag.animation.clip.name].speed *= 3;
            	}
    	}
    	
    	if (flag2 == null || flag2.Length == 0)
    	{
    		FlagAnimation[] flags = carControl.gameObject.GetComponentsInChildren<FlagAnimation>();
    		if (flags != null && flags.Length > 0)
    		{
    			flag2 = new Transform[flags.Length];
    			for (int i = 0; i < flag2.Length; i++)
    			{
    				flag2[i] = flags[i].transform;
    			}
    		}
    	}
    	
    	Material m_body = new Material(Shader.Find("Mobile/Diffuse"));
        m_body.mainTexture = (Texture2D)Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(c_body_t), typeof(Texture2D));
    	
    	GameObject h_prefab = null;
    	// Resources.Load normally returns null for a missing path. That case returns below before
    	// any body or flag material is applied, though the flag lookups above have already run.
    	try
    	{
    		h_prefab = Resources.Load<GameObject>(c_helmet_t);
    	}
    	catch(System.Exception exc)
    	{
    		Debug.LogError("helmet " + c_helmet_t + " not found");
    		Debug.LogException(exc);
    	}

		if (h_prefab == null) 
		{
			Debug.LogError("Can not find prefab " + c_helmet_t);
			return;
		}
		
		
		// Old helmet children are removed first, so repeated Init calls replace the helmet instead
		// of stacking helmets.
		utiles.ClearChildren(helmet);
		
		GameObject newHelmet = (GameObject) GameObject.Instantiate(h_prefab);
		newHelmet.name = c_helmet_t;
		// Parented before the local values are set, so position is zero relative to the helmet
		// anchor, and scale and rotation copy the prefab's own values.
		newHelmet.transform.parent = helmet;
		newHelmet.transform.localPosition = Vector3.zero;
		newHelmet.transform.localScale = h_prefab.transform.localScale;
		newHelmet.transform.localRotation = h_prefab.transform.localRotation;

		Material m_flag = new Material(Shader.Find("Mobile/Diffuse"));
        m_flag.mainTexture = (Texture2D)Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(c_flag_t), typeof(Texture2D));
		// The flag may still be missing here; its renderer is then left null.
		SkinnedMeshRenderer smr_flag = flag != null ? flag.GetComponentInChildren<SkinnedMeshRenderer>() : null;

        // All body renderers share this one material instance, so changing it later affects every
        // body at once.
        if (m_body != null)
        {
            if (bodies != null)
            {
                for (int i = 0; i < bodies.Count; i++)
                {
                    SkinnedMeshRenderer smr_body = bodies[i];
                    if (smr_body == null)
                        continue;

                    smr_body.renderer.material = m_body;
                }
            }
        }

        if (m_flag != null && smr_flag != null)
        {
            smr_flag.renderer.material = m_flag;
        }
        // Each extra flag gets the same material instance as the main flag.
        if (flag2 != null && flag2.Length > 0)
        {
        	for (int i = 0; i < flag2.Length; i++)
        	{
        		SkinnedMeshRenderer _smr_flag = flag2[i].GetComponentInChildren<SkinnedMeshRenderer>();
			if (m_flag != null && _smr_flag != null)
			{
				_smr_flag.renderer.material = m_flag;
			}
        	}
        }
    }
    
    void Update()
    {
        DoRacerAnimation();
    }


    /// <summary>
    /// Needs all eight clips on this object's Animation. Steering states sit on layer 1, flag
    /// states on layer 5, and gear shift and cheering on layer 10, where higher layers override
    /// lower ones. All start disabled at weight 1 until SetAnimation enables one.
    /// </summary>
    void SetupAnimations()
    {
        if (isAnimationSetupDone) return;
        //cache animationStates on awake
        idle = animation["idle"];
        left = animation["left"];
        right = animation["right"];
        idleFlag = animation["idleFlag"];
        leftFlag = animation["leftFlag"];
        rightFlag = animation["rightFlag"];
        gearShift = animation["gearShift"];
        cheeringUp = animation["cheeringUp"];

        //give priority to flag animations all the time
        idle.layer = 1;
        left.layer = 1;
        right.layer = 1;
        idleFlag.layer = 5;
        leftFlag.layer = 5;
        rightFlag.layer = 5;
        gearShift.layer = 10;
        cheeringUp.layer = 10;

        idle.blendMode = AnimationBlendMode.Blend;
        left.blendMode = AnimationBlendMode.Blend;
        right.blendMode = AnimationBlendMode.Blend;
        idleFlag.blendMode = AnimationBlendMode.Blend;
        leftFlag.blendMode = AnimationBlendMode.Blend;
        rightFlag.blendMode = AnimationBlendMode.Blend;
        gearShift.blendMode = AnimationBlendMode.Blend;
        cheeringUp.blendMode = AnimationBlendMode.Blend;

        // Steering poses clamp at their end so a fixed normalizedTime holds a pose; idle loops,
        // and gear shift plays once.
        idle.wrapMode = WrapMode.Loop;
        left.wrapMode = WrapMode.ClampForever;
        right.wrapMode = WrapMode.ClampForever;
        idleFlag.wrapMode = WrapMode.Loop;
        leftFlag.wrapMode = WrapMode.ClampForever;
        rightFlag.wrapMode = WrapMode.ClampForever;
        gearShift.wrapMode = WrapMode.Once;
        cheeringUp.wrapMode = WrapMode.Loop;

        idle.enabled = false;
        left.enabled = false;
        right.enabled = false;
        idleFlag.enabled = false;
        leftFlag.enabled = false;
        rightFlag.enabled = false;
        gearShift.enabled = false;
        cheeringUp.enabled = false;

        idle.weight = 1;
        left.weight = 1;
        right.weight = 1;
        idleFlag.weight = 1;
        leftFlag.weight = 1;
        rightFlag.weight = 1;
        gearShift.weight = 1;
        cheeringUp.weight = 1;
        isAnimationSetupDone = true;
    }

    /// <summary>
    /// Turns off the three states of the requested group, chosen by whether the name contains
    /// "Flag", and then enables the named state only if flagValue is true. The state is returned
    /// even when left disabled, and null comes back only for an empty name or an unknown clip. For
    /// example, ("leftFlag", false) switches off every flag state and returns leftFlag, still
    /// disabled.
    /// </summary>
    AnimationState SetAnimation(string animValue, bool flagValue)
    {
        if (string.IsNullOrEmpty(animValue))
        {
            return null;
        }
        //reset first to avoid imperfect animations
        if (animValue.Contains("Flag"))
        {
            idleFlag.enabled = false;
            leftFlag.enabled = false;
            rightFlag.enabled = false;
        }
        else
        {
            idle.enabled = false;
            left.enabled = false;
            right.enabled = false;
        }

        AnimationState currentState = animation[animValue];
        if (currentState != null)
        {
            currentState.enabled = flagValue;
        }

        return currentState;
    }
    /// <summary>
    /// Picks right, left or idle from the sign of steerInput, and always pairs it with the matching
    /// flag state.
    /// </summary>
    void DoRacerAnimation()
    {
        if (carControl == null || isAnimationSetupDone == false) return;

        float steerInput = carControl.steerInput;

        AnimationState animationState = null;
        AnimationState flagAnimationState = null;

        //flagvisible based on carControl. flag animation is controlled from here
        bool flagVisible = carControl.flagOut;

        // Keeps the flag hidden in football games until a team flag has been applied.
        if(FootballGameController.Instance != null && teamWasSet == false)
        flagVisible = false;

        //if left or right is pressed/accelerometer then enable that animation
        if (steerInput > 0)
        {
            animationState = SetAnimation("right", true);
            //disable flag object itself if flag is not visible(because wont visible in touchable screen,wait for animation)
            if (this.flag != null) this.flag.gameObject.SetActiveRecursively(flagVisible);
            flagAnimationState = SetAnimation("rightFlag", flagVisible);

        }
        else if (steerInput < 0)
        {
            animationState = SetAnimation("left", true);

            if (this.flag != null) this.flag.gameObject.SetActiveRecursively(flagVisible);
            flagAnimationState = SetAnimation("leftFlag", flagVisible);
        }
        else
        {
            animationState = SetAnimation("idle", true);

            if (this.flag != null) this.flag.gameObject.SetActiveRecursively(flagVisible);
            flagAnimationState = SetAnimation("idleFlag", flagVisible);
        }


        //this will convert input value to normalized add time
        if (animationState != null)
        {
            if (animationState == idle)
            {
                // With speed at 0, time is advanced by hand, so idle moves on exactly one frame's
                // deltaTime per Update.
                animationState.time = animationState.time + Time.deltaTime;
                //stop animation speed with time
                animationState.normalizedSpeed = 0f;
            }
            else
            {
                // The steering amount becomes the clip position: a steerInput of -0.4 holds the
                // left pose at 40 percent of its length.
                animationState.normalizedTime = Mathf.Abs(steerInput);
            }

        }

        if (flagAnimationState != null)
        {
            if (flagAnimationState == idleFlag)
            {
                flagAnimationState.time = flagAnimationState.time + Time.deltaTime;
                //stop animation speed with time
                flagAnimationState.normalizedSpeed = 0f;
            }
            else
            {
                flagAnimationState.normalizedTime = Mathf.Abs(steerInput);
            }

        }
    }
    
    /// <summary>
    /// Needs Init to have set carControl and a flag to be assigned. It freezes the flag clip at its
    /// midpoint (speed 0, normalizedTime 0.5) and samples it so the pose shows at once.
    /// </summary>
    public void showTheFlag()
    {
    	//played in garage screen
	if(carControl == null) return;
			
		string animName = "idleFlag";
		flag.gameObject.SetActiveRecursively(true);
    		this.animation.Play(animName);
    		Animation flagAnim = flag.gameObject.GetComponent<Animation>();
    		flagAnim[flagAnim.clip.name].enabled = true;
    		flagAnim[flagAnim.clip.name].weight = 1;
    		flagAnim[flagAnim.clip.name].speed = 0;
    		flagAnim[flagAnim.clip.name].normalizedTime = 0.5f;
    		flagAnim.Sample();
    		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
    		foreach (Renderer r in renderers)
    		{
    			r.enabled = false;
    			r.enabled = true;
    		}
    }
    
    public void showTheFlag(Camera cam)
    {
    //played in garage screen
	if(carControl == null) return;
			
		// Midpoint between camera and car: a camera at (0,2,10) and a car at the origin give
		// (0,1,5).
		Vector3 center = (cam.transform.position - carControl.transform.position) * 0.5f + carControl.transform.position;
		
		Vector3 oldDirection = transform.localPosition;
		
		Quaternion oldRot = transform.localRotation;
		
		transform.position = center;
		
		// The racer's right axis is pointed along the camera-to-racer direction, and up is then
		// forced to world up.
		center = transform.position - cam.transform.position;
		center.Normalize();
		
		transform.right = center;
		transform.up = Vector3.up;
		
		string animName = "selectIdle";
	
    		this.animation.Play(animName);
    		
    		flag.gameObject.SetActiveRecursively(true);
    		Animation flagAnim = flag.gameObject.GetComponent<Animation>();
    		
    		flagAnim[flagAnim.clip.name].enabled = true;
    		
    		flagAnim[flagAnim.clip.name].weight = 1;
    		
    		flagAnim[flagAnim.clip.name].speed = 0;
    		
    		flagAnim[flagAnim.clip.name].normalizedTime = 0.5f;
    		
    		flagAnim.Sample();
    		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
    		foreach (Renderer r in renderers)
    		{
    			r.enabled = false;
    			r.enabled = true;
    		}
    		
    		// The saved local position and rotation are restored at the end of the frame, so this
    		// placement lasts only one rendered frame.
    		StartCoroutine(hideTheFlag(oldDirection, oldRot));
    }
    
    /// <summary>
    /// Only the transform is restored; the flag stays active and the animations keep their posed
    /// state.
    /// </summary>
    IEnumerator hideTheFlag(Vector3 pos, Quaternion forward)
    {
		yield return new WaitForEndOfFrame();
		transform.localPosition = pos;
		transform.localRotation = forward;
    }
    
}

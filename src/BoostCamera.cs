/*
 * Drives boost and impact camera effects: it widens the child camera's field of view in proportion
 * to a boost amount, toggles a radial blur on higher quality settings, and sets Animator flags for
 * shake and distortion. _ShakeCam starts a one-second shake with controller rumble, and StopShake
 * later clears distortion, disables the Animator and stops the rumble. Start must run before
 * Boost, which reads the session, camera and blur it caches.
 */
using UnityEngine;

public class BoostCamera : MonoBehaviour {

	public float originalCamFieldValue = 50f;
	public float finalCamFieldValue = 55f;
	public float camSpeed = 1.0f;
	public float inCarFOV = 60f;
	
	private Camera _theCamera;	
	private bool  shouldCamBoost  = false;
	private bool  shouldCamShake  = false;
	private Animator thisAnimator = null;
	
	private CC_RadialBlur blur;
	private int deviceQuality;

	private GameSession session;

	// Use this for initialization
	void Start () {
		session = GameSession.instance;
		if (_theCamera == null) _theCamera  = GetComponentInChildren(typeof(Camera)) as Camera;
		if (thisAnimator == null) thisAnimator = GetComponentInParent<Animator>();
		deviceQuality = EncryptedPlayerPrefs.GetInt("DeviceQuality",50);
	    
	    // The blur is looked up only above quality 50, and Boost checks the same threshold before
	    // using it.
	    if (deviceQuality >50 ) blur = _theCamera.GetComponent<CC_RadialBlur>();
	}
	
	private bool isDashCam() {
		// Camera index 2 counts as the dash camera here, and Boost leaves the field of view alone
		// for it.
		if (session.cameraControl != null && session.cameraControl.m_currCamera == 2) {
			return true;
		}
		return false;
	}

	public void _ShakeCam(bool ff)
	{
		if (_theCamera == null) _theCamera  = GetComponentInChildren(typeof(Camera)) as Camera;
		shouldCamShake = ff;
		if (thisAnimator != null)
		{
			thisAnimator.SetBool("shaky", shouldCamShake);
			thisAnimator.SetBool("distortion", true);
		}
		// Cancelling first leaves a single pending StopShake, so each new hit restarts the
		// one-second timer.
		CancelInvoke("StopShake");
		Invoke("StopShake",1);
		RelayGUIInput.instance.FFB_StartRumble();
	}
	
	public void _BoostCamera(bool ff)
	{
		if (_theCamera == null) _theCamera  = GetComponentInChildren(typeof(Camera)) as Camera;
		shouldCamBoost = ff;
		if (thisAnimator != null)
		{
			thisAnimator.SetBool("shaky", shouldCamBoost);
			thisAnimator.SetBool("distortion", true);
		}
	}
	
	public void Boost(float amount)
	{
		float originalFOV = originalCamFieldValue;
		if (session.cameraControl != null && session.cameraControl.m_currCamera == 2) {
			originalFOV = inCarFOV;
		}
		if (!isDashCam())
			_theCamera.fieldOfView = originalFOV + (finalCamFieldValue - originalCamFieldValue) * amount;
	     	
		if (deviceQuality > 50)
		{
			if (amount > 0 && !blur.enabled) //Blur
			{
				blur.enabled = true;
			}
			else if (amount == 0 && blur.enabled)
			{
				blur.enabled = false;
			}
			blur.amount = 0.1f * amount;
		}
		
		// Enabling and disabling the Animator only on changes keeps the shake from being
		// re-triggered every call.
		if (amount > 0 && !thisAnimator.enabled) //Shaky
		{
			thisAnimator.enabled = true;
			thisAnimator.SetBool("shaky", true);
		}
		else if (amount == 0 && thisAnimator.enabled)
		{
			thisAnimator.enabled = false;
			thisAnimator.SetBool("shaky", false);
		}

	}
	
	private void StopShake()
	{
		shouldCamShake = false;
		thisAnimator.SetBool("distortion", false);
		thisAnimator.enabled = false;
		RelayGUIInput.instance.FFB_StopRumble();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}

/*
 * Adjusts the camera by its height above the player car. Start caches the camera's original near
 * clip and waits until the session has a player car. Update then turns the height, minus MinHeight
 * and clamped to 0..MaxHeight, into a reflection tint and a near clip distance.
 */
using UnityEngine;
using System.Collections;

public class CameraChangeNearPlane : MonoBehaviour {
 
	public Color MaxColor = Color.black;
	public Color MinColor = Color.white;
 
	public int MaxHeight = 20;
	public int MinHeight = 5;
 
	public MeshRenderer meshRenderer;
	private float oldNearClip;
	public float MaxNearClip = 1f;
 
	private Camera cam;
	private GameObject carObj;	
	private RelayGUIInput rInput;
	private GameSession session;
	
	// Use this for initialization
	IEnumerator Start () {		
		session = GameSession.instance;
		rInput = RelayGUIInput.instance;
		cam = GetComponent<Camera>();
		oldNearClip = cam.nearClipPlane;
		
		while(session.PlayerCar == null){
			yield return null;	
		}
		carObj = session.PlayerCar;
			
	}
	
	private float elapsed;
	private int oldHeight;
	
	// Update is called once per frame
	void Update () {
		if(carObj == null)
			return;
		int carHeight = (int)(cam.transform.position.y - carObj.transform.position.y - MinHeight);
 
		carHeight = Mathf.Clamp(carHeight,0,MaxHeight);
 
		float maxActualHeight = Mathf.Abs(MaxHeight-MinHeight);

		// With the defaults, the divisor is 15 while carHeight can reach 20, and Color.Lerp clamps
		// t above 1 to MaxColor.
		Color actualColor = Color.Lerp(MinColor,MaxColor,carHeight/maxActualHeight);

		if(meshRenderer){
			// sharedMaterial changes the colour for every renderer that uses this material.
			meshRenderer.sharedMaterial.SetColor("_ReflectColor", actualColor);
		}
		if(oldHeight != carHeight)
		{
			// For example, carHeight 10 with MaxHeight 20 puts the near clip halfway between the
			// original value and MaxNearClip.
			float percent = (float)carHeight / (float)MaxHeight;
			cam.nearClipPlane = oldNearClip + (MaxNearClip - oldNearClip)*percent;
			oldHeight = carHeight;
		}
	}
	
}

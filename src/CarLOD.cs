/*
 * Scales per-car detail by distance from the main camera. Start caches the camera. Unless the
 * scene has a Snow or Sand parameter, Start also removes null projectors and the dirt projector;
 * otherwise it just remembers the dirt projector. Update switches all projectors on or off around
 * projectorDisableDistance and shrinks their far clip with distance. It also fades smoke and the
 * player name label between their ranges and sets the spark count that SparksLODCount exposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarLOD : MonoBehaviour {

	public CarVisuals visual;
	public Camera mainCamera;
	public List<Projector> projectors;
	[Range (0, 1000)]
	public float projectorDisableDistance;
	public Vector2 projectorFarClipRange = new Vector2(0, 6);

	public Vector2 smokeRange = new Vector2(15, 50);

	public Vector2 sparksRange = new Vector2(15, 50);
	public int sparksMinCount = 10;
	public int sparksMaxCount = 1000;
	public int SparksLODCount{
		get {return sparksLODCount;}
	}

	public Vector2 playerNameRange = new Vector2(15, 100);
	[HideInInspector]
	public UILabel playerName = null;
	
	private Projector dirtProjector;
	
	private int sparksLODCount;
	
	GameSession session;
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	// Use this for initialization
	void Start () 
	{		
		session = GameSession.instance;
		mainCamera = session.mainCamera.camera;
		
		
		bool sw  = SceneParameters.ParamExist("Snow");
		bool sa = SceneParameters.ParamExist("Sand");
		
		if(!sw && !sa)
		{
			for(int i = 0; i < projectors.Count; i++)
			{
				if(projectors[i] == null)
				{
					Debug.LogError("null projector");
					// Stepping i back makes the loop check the element that shifted into this
					// slot.
					projectors.RemoveAt(i);
					i--;
				}
			}
			
			projectors.RemoveAll(x=>x.gameObject.name == "Projector_Dirt");
		}
		else
		{		
			dirtProjector = projectors.Find(x=>x.gameObject.name == "Projector_Dirt");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		float dis = (mainCamera.transform.position - transform.position).magnitude;

		if(projectors.Count > 0){
			if(projectors[0] == null){
				Debug.LogError("Projector is null");
				enabled = false;
				return;			
			}
			// The first projector's active state stands for the whole list, because all of them
			// are switched together.
			if(projectors[0].gameObject.activeInHierarchy){
				//disable projector on distance
				if(dis > projectorDisableDistance){
					for(int i = 0; i < projectors.Count; i++)
					{
						projectors[i].gameObject.SetActive(false);				
					}			
				}
				else 	//update far clip
				{
					// For example, disable distance 100 and distance 25 give percent 0.75, which
					// is a far clip of 4.5 with the default range 0..6.
					float percent = 1f - dis / projectorDisableDistance;
					float fcp = (percent) * (projectorFarClipRange.y - projectorFarClipRange.x) + projectorFarClipRange.x;
						
					for(int i = 0; i < projectors.Count; i++)
					{
						// The dirt projector keeps its own far clip.
						if(projectors[i] == dirtProjector)
						{
							continue;
						}
						projectors[i].farClipPlane = fcp;
					}				
				}
			}
			else{
				if(dis < projectorDisableDistance){
					for(int i = 0; i < projectors.Count; i++)
					{
						projectors[i].gameObject.SetActive(true);					
					}			
				}
			}
		}
		
		//smoke lod
		float dis2 = Mathf.Clamp(dis, smokeRange.x, smokeRange.y);
		// The factor is 1 at or below smokeRange.x and 0 at or beyond smokeRange.y. At distance
		// 32.5 with the defaults 15..50 it is 0.5.
		dis2 = 1f - (dis2 - smokeRange.x) / (smokeRange.y - smokeRange.x);
		visual.smokeFactor = dis2;
		
		//player name
		if(playerName != null){
			if(dis < playerNameRange.y){
				if(!playerName.gameObject.activeInHierarchy){
					playerName.gameObject.SetActive(true);			
				}
			}
			else if(dis > (playerNameRange.y + 1)){
				if(playerName.gameObject.activeInHierarchy){
					playerName.gameObject.SetActive(false);			
				}			
			}
			//playerName lod
			float dis3 = Mathf.Clamp(dis, playerNameRange.x, playerNameRange.y);
			dis3 = 1f - (dis3 - playerNameRange.x) / (playerNameRange.y - playerNameRange.x);
			playerName.alpha = dis3;
			Color c = playerName.effectColor;
			c.a = dis3;
			playerName.effectColor = c;
		}

		//sparks lod
		float dis4 = Mathf.Clamp(dis, sparksRange.x, sparksRange.y);
		dis4 = 1f - (dis4 - sparksRange.x) / (sparksRange.y - sparksRange.x);
		// For example, factor 0.5 with the defaults gives Lerp(10, 1000, 0.5) = 505 sparks.
		sparksLODCount = Mathf.RoundToInt( Mathf.Lerp(sparksMinCount, sparksMaxCount, dis4));
        
	}
	
	
	
}

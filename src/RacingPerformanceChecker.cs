/*
 * Debug panel of toggles for measuring frame cost. Each handler hides, deactivates or swaps one
 * part of the scene, such as terrain, AI cars, water, shaders, renderers, terrain detail, NGUI
 * camera clearing or HUD roots, and rewrites its button label to name the next press. Start finds
 * the scene objects by name once and sets the first labels. Toggles that touch many objects record
 * what they changed in a list, and a non-empty list means the next call restores. Update brings
 * back whatever HideAllGUI hid after ten seconds, and the performance panel after five.
 */
using UnityEngine;
using System.Collections.Generic;


public class RacingPerformanceChecker : MonoBehaviour 
{
	// Objects to deactivate
	GameObject terrain;
	/// <summary>
	/// A non-empty list marks its toggle as on and holds exactly what was changed, so the undo
	/// touches nothing else.
	/// </summary>
	List<GameObject> deactivatedCars;
	GameObject teamChannel;
	List<Material> convertedMaterials;
	
	List<GameObject> sideObjects;
	List<GameObject> roadObjects;
	/// <summary>
	/// Renderers disabled by HideAllObjects.
	/// </summary>
	List<Renderer> allHidenObjects;
	
	// deactivate one by one
	GameObject waterObject;
	GameObject miniMap;
	
	// gui stuff
	List<GameObject> guiObjects;
	/// <summary>
	/// Cameras whose clear flags FixNGUI set to Nothing.
	/// </summary>
	List<Camera> guiFixedCameras;
	/// <summary>
	/// Seconds since the GUI roots were hidden; reset to zero when they come back.
	/// </summary>
	float	guiHiddenElapsed = 0f;
	
	GameObject racingHud;
	GameObject scoringGui;
	GameObject inputGui;
	GameObject performanceGui;
	/// <summary>
	/// Seconds the performance root has been inactive; reset to zero when Update reactivates it.
	/// </summary>
	float performanceHiddenElapsed = 0f;
	
	public UILabel terrainLabel;
	public UILabel carsLabel;
	public UILabel teamChannelLabel;
	public UILabel materialsLabel;
	public UILabel sideLable;
	public UILabel roadLabel;
	public UILabel objectsLabel;
	public UILabel waterLabel;
	public UILabel miniMapLabel;
	
	public UILabel guiLabel;
	public UILabel guiFixLabel;
	public UILabel mapDistanceLabel;
	public UILabel pixelErrorLabel;
	public UILabel textureScaleLabel;
	
	public UILabel racingHudLabel;
	public UILabel scoreLabel;
	public UILabel inputLabel;
	public UILabel performanceLabel;
	
	// Use this for initialization
	void Start () 
	{
	  	// Objects are found by name once; a handler whose object is missing leaves it null and
	  	// does nothing when pressed.
	  	terrain = GameObject.Find("Terrain");
		deactivatedCars = new List<GameObject>();
		teamChannel = GameObject.Find("teamChannel");
		convertedMaterials = new List<Material>();
		
		sideObjects = new List<GameObject>();
		roadObjects = new List<GameObject>();
		
		allHidenObjects = new List<Renderer>();
		
		waterObject = GameObject.Find("Daylight Water");
		miniMap = GameObject.Find("miniMap");
		
		guiObjects = new List<GameObject>();
		guiFixedCameras = new List<Camera>();
		
		racingHud = GameObject.Find("racingSystem");
		scoringGui = GameObject.Find("Scorring");
		inputGui = GameObject.Find("JSInGameMenu");
		performanceGui = GameObject.Find("performanceChecker/UI Root (2D)");
		
		GameObject mainObject = GameObject.Find("MAIN");
		
		// Labels start with the text for the first press, which assumes everything is visible and
		// active at load.
		terrainLabel.text = "Hide Terrain";
		carsLabel.text = "DeActivate Cars";
		teamChannelLabel.text = "DeActivate Team Channel";
		materialsLabel.text = "Convert Materials To Mobile";
		sideLable.text = "Hide Sides";
		roadLabel.text = "Hide Road";
		objectsLabel.text = "Hide All Objects";
		waterLabel.text = "Hide Water";
		miniMapLabel.text = "DeActivate MiniMap";
		
		guiLabel.text = "Hide GUI";
		guiFixLabel.text = "Fix NGUI cameras";
		mapDistanceLabel.text = "Map Distance";
		pixelErrorLabel.text = "pixel Error";
		textureScaleLabel.text = "TextureScale";
		
		racingHudLabel.text = "Hide Racing Hud";
		scoreLabel.text = "Hide Scoring Menu";
		inputLabel.text = "Hide Input Menu";
		performanceLabel.text = "Hide Performance Menu";
	}
	
	// Update is called once per frame
	void Update () 
	{
	  // guiObjects is filled only by HideAllGUI. That call also deactivates the performance root,
	  // so the root returns after about five seconds through the check below, while the other
	  // roots wait the full ten.
	  if (guiObjects.Count > 0)
	  {
		 guiHiddenElapsed += Time.deltaTime;
		 if (guiHiddenElapsed > 10.0f)
		 {
		   guiHiddenElapsed = 0f;
		   foreach(GameObject obj in guiObjects)
		   {
		     obj.SetActiveRecursively(true);
		   }
		   guiObjects.Clear();
		 }
	  }   
      
			
	  // The timer only accumulates while the root is inactive.
	  if (!performanceGui.active)
	  {
		 performanceHiddenElapsed += Time.deltaTime;
		 if (performanceHiddenElapsed > 5.0f)
		 {
		   performanceHiddenElapsed = 0f;
		   performanceGui.SetActiveRecursively(true);
		 }
	  }		
	}
	
	/// <summary>
	/// Each HideShow-style toggle flips the object's own active flag recursively, then labels the
	/// button for the opposite action.
	/// </summary>
	void HideShowTerrain()
	{
		if (terrain != null)
	    {
		  bool state = !terrain.active;
		  Debug.Log("Terrain state is " + state);
		  terrain.SetActiveRecursively(state);
		  
		  if (state)
			terrainLabel.text = "Hide Terrain";
		  else
		    terrainLabel.text = "Show Terrain";
	    }
	}
	
	/// <summary>
	/// If cars are recorded, only those come back. Otherwise every object found now with
	/// AI4EdyVehiclePhysics is deactivated and recorded. FindObjectsOfType sees only active
	/// objects, so cars that appear later are left alone.
	/// </summary>
	void HideAICars()
	{
	  if (deactivatedCars.Count > 0)
	  {
		carsLabel.text = "DeActivate Cars"; 
		foreach(GameObject car in deactivatedCars)
		{
		  car.SetActiveRecursively(true);	
		}
		deactivatedCars.Clear();
	  }
	  else
	  {
		carsLabel.text = "Activate Cars";
		AI4EdyVehiclePhysics[] sceneCars = FindObjectsOfType(typeof(AI4EdyVehiclePhysics)) as AI4EdyVehiclePhysics[];
		foreach(AI4EdyVehiclePhysics car in sceneCars)
		{
			car.gameObject.SetActiveRecursively(false);
			deactivatedCars.Add(car.gameObject);
		}  
	  }
	}
	
	void HideTeamChannel()
	{
		if (teamChannel != null)
	    {
		  bool state = !teamChannel.active;
		  teamChannel.SetActiveRecursively(state);
		  
		  if (state)
			teamChannelLabel.text = "DeActivate Team Channel";
		  else
		    teamChannelLabel.text = "Activate Team Channel";
	    }
	}
	
	/// <summary>
	/// Going to mobile, each material whose shader name contains "Diffuse" gets Mobile/VertexLit
	/// and is recorded. Going back, each recorded material gets plain Diffuse, so a material that
	/// started on "Bumped Diffuse" returns as "Diffuse".
	/// </summary>
	void ConvertMaterials()
	{
	  if (convertedMaterials.Count > 0)
	  {
		materialsLabel.text = "Convert Materials To Mobile";  
		foreach(Material mat in convertedMaterials)
		{
		  mat.shader = Shader.Find("Diffuse");	
		}
		convertedMaterials.Clear();
	  }
	  else
	  {
		materialsLabel.text = "Convert Materials To PC";
		Renderer[] sceneRenderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
		foreach(Renderer renderer in sceneRenderers)
		{
			foreach(Material mat in renderer.materials)
			{
				if (mat.shader.name.Contains("Diffuse"))
				{
				  mat.shader = Shader.Find("Mobile/VertexLit");
				  convertedMaterials.Add(mat);
				}
			}
		}
	  }
	}
	
	/// <summary>
	/// Only the two named side walls are handled. If neither is found, the list stays empty and the
	/// next press tries to hide again instead of restoring.
	/// </summary>
	void HideSides()
	{
		if (sideObjects.Count > 0)
		{
		  sideLable.text = "Hide Sides";	
		  foreach(GameObject side in sideObjects)
		  {
		    side.SetActiveRecursively(true);	
		  }
		  sideObjects.Clear();
		}
		else
		{
		  sideLable.text = "Show Sides";
		  GameObject side = GameObject.Find("SideWallLeftProc");
		  if (side != null)
		  {
		    side.SetActiveRecursively(false);
			sideObjects.Add(side);
		  }
		
		  side = GameObject.Find("SideWallRight1Proc");
		  if (side != null)
		  {
		    side.SetActiveRecursively(false);
			sideObjects.Add(side);
		  }
		}
	}
	
	/// <summary>
	/// Same record-and-restore pattern as HideSides, for the two named road objects.
	/// </summary>
	void HideRoad()
	{
		if (roadObjects.Count > 0)
		{
		  roadLabel.text = "Hide Road";	  
		  foreach(GameObject road in roadObjects)
		  {
		    road.SetActiveRecursively(true);	
		  }
		  roadObjects.Clear();
		}
		else
		{
		  roadLabel.text = "Show Road";
		  GameObject road = GameObject.Find("TerrainTrack1");
		  if (road != null)
		  {
		    road.SetActiveRecursively(false);
			roadObjects.Add(road);
		  }
		
		  road = GameObject.Find("road");
		  if (road != null)
		  {
		    road.SetActiveRecursively(false);
			roadObjects.Add(road);
		  }
		}
	}
	
	/// <summary>
	/// Turns off drawing for every active Renderer, whatever it draws, while leaving the objects
	/// themselves active, and records each one for the restore.
	/// </summary>
	void HideAllObjects()
	{
		if (allHidenObjects.Count > 0)
		{
		  objectsLabel.text = "Hide All Objects";	  
		  foreach(Renderer renderer in allHidenObjects)
	      {
		    renderer.enabled = true;
	      }
	      allHidenObjects.Clear();
		}
		else{
		  objectsLabel.text = "Show All Objects";
		  Renderer[] sceneRenderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
	      foreach(Renderer renderer in sceneRenderers)
	      {
		    renderer.enabled = false;
		    allHidenObjects.Add(renderer);
	      }
		}
	}
	
	void HideShowWater()
	{
		if (waterObject != null)
	    {
		  bool state = !waterObject.active;
		  waterObject.SetActiveRecursively(state);
		  
		  if (state)
			waterLabel.text = "Hide Water";
		  else
		    waterLabel.text = "Show Water";
	    }
	}
	
	void HideShowMiniMap()
	{
		if (miniMap != null)
	    {
		  bool state = !miniMap.active;
		  miniMap.SetActiveRecursively(state);
		  
		  if (state)
			miniMapLabel.text = "DeActivate MiniMap";
		  else
		    miniMapLabel.text = "Activate MiniMap";
	    }
	}
	
	/// <summary>
	/// Not a toggle: each call deactivates whichever of the four named roots it finds.
	/// GameObject.Find only returns active objects, so roots already hidden are not found again.
	/// </summary>
	void HideAllGUI()
	{
		GameObject gui = GameObject.Find("racingSystem");
		if (gui != null)
	    {
		  guiObjects.Add(gui);
		  gui.SetActiveRecursively(false);
	    }
		
		gui = GameObject.Find("Scorring");
		if (gui != null)
	    {
		  guiObjects.Add(gui);
		  gui.SetActiveRecursively(false);
	    }
		
		gui = GameObject.Find("JSInGameMenu");
		if (gui != null)
	    {
		  guiObjects.Add(gui);
		  gui.SetActiveRecursively(false);
	    }
		
		gui = GameObject.Find("performanceChecker/UI Root (2D)");
		if (gui != null)
	    {
		  guiObjects.Add(gui);
		  gui.SetActiveRecursively(false);
	    }
	}
	
	/// <summary>
	/// Turning on sets every camera not named MainCamera to clear nothing. Turning off sets each
	/// recorded camera to Depth, whatever flag it had before.
	/// </summary>
	void FixNGUI()
	{
		if (guiFixedCameras.Count > 0)
		{
		  guiFixLabel.text = "Fix NGUI cameras";	  
		  foreach(Camera cam in guiFixedCameras)
	      {
			cam.clearFlags = CameraClearFlags.Depth;
	      }
	      guiFixedCameras.Clear();	
		}
		else{
		  guiFixLabel.text = "Un Fix NGUI cameras"	;
		  Camera[] sceneCameras = FindObjectsOfType(typeof(Camera)) as Camera[];
	      foreach(Camera cam in sceneCameras)
	      {
			// don't change main camera
			if (cam.gameObject.name != "MainCamera")
			{
			  cam.clearFlags = CameraClearFlags.Nothing;
			  guiFixedCameras.Add(cam);
			}
	      }
		}
	}
	
	/// <summary>
	/// Any value other than exactly 0 counts as set, so a terrain starting at 1000 goes to 0 on the
	/// first press and to 2000 on the next.
	/// </summary>
	void ChangeTerrainDetails()
	{
	  if (terrain != null)
	  {
		Terrain terr = terrain.GetComponent<Terrain>();
		if (terr.basemapDistance == 0f)
		{
		  mapDistanceLabel.text = "Map Distance is 2000";
		  terr.basemapDistance = 2000f;	
		}
		else {
		  mapDistanceLabel.text ="Map Distance is 0";
		  terr.basemapDistance = 0f;
		}
	  }	
	}
	
	/// <summary>
	/// Only an exact 1 switches to 200; any other starting value, such as 5, goes to 1 first and
	/// then to 200 on the next press.
	/// </summary>
	void ChangePixelsError()
	{
	  if (terrain != null)
	  {
		Terrain terr = terrain.GetComponent<Terrain>();	
		if (terr.heightmapPixelError == 1f)
		{ 
		  terr.heightmapPixelError = 200f;
		  pixelErrorLabel.text = "pixel Error is 200";  
		}
		else
		{
		  terr.heightmapPixelError = 1f;	
		  pixelErrorLabel.text = "pixel Error is 1";  
		}
	  }
	}
	
	/// <summary>
	/// Cycles the tiling of all terrain materials from 1 to 50 to 100 to 150 and back to 1,
	/// choosing the step from the first material's x scale. Below 2 goes to 50, below 51 to 100,
	/// below 101 to 150, and anything else to 1, so a starting scale of 10 jumps straight to 100.
	/// </summary>
	void changeTexturesScale()
	{
	  if (terrain != null)
	  {	
	    if (terrain.renderer.material.mainTextureScale.x < 2.0f)
		{
		  textureScaleLabel.text = "Texture Scale is 50";	
		  foreach(Material mat in terrain.renderer.materials)
		  {
			mat.mainTextureScale = new Vector2(50f, 50f);
		  }
		}
		else if (terrain.renderer.material.mainTextureScale.x < 51.0f)
		{
	      textureScaleLabel.text = "Texture Scale is 100";	
		  foreach(Material mat in terrain.renderer.materials)
		  {
			mat.mainTextureScale = new Vector2(100f, 100f);
		  }		
		}
		else if (terrain.renderer.material.mainTextureScale.x < 101.0f)
		{
		  textureScaleLabel.text = "Texture Scale is 150";	
		  foreach(Material mat in terrain.renderer.materials)
		  {
			mat.mainTextureScale = new Vector2(150f, 150f);
		  }		
		}
	    else
		{
		  textureScaleLabel.text = "Texture Scale is 1";	
		  foreach(Material mat in terrain.renderer.materials)
		  {
			mat.mainTextureScale = new Vector2(1f, 1f);
		  }		
		}
	  }	
	}
	
	/// <summary>
	/// The three HUD toggles use the flip-and-relabel pattern on the roots found in Start.
	/// </summary>
	void hideShowRacingHud()
	{
		if (racingHud != null)
	    {
		  bool state = !racingHud.active;
		  racingHud.SetActiveRecursively(state);
		  
		  if (state)
			racingHudLabel.text = "Hide Racing Hud";
		  else
		    racingHudLabel.text = "Show Racing Hud";
	    }
	}
	
	void hideShowScoringGui()
	{
		if (scoringGui != null)
	    {
		  bool state = !scoringGui.active;
		  scoringGui.SetActiveRecursively(state);
		  
		  if (state)
			scoreLabel.text = "Hide Scoring Menu";
		  else
		    scoreLabel.text = "Show Scoring Menu";
	    }
	}
	
	void hideShowInputGui()
	{
		if (inputGui != null)
	    {
		  bool state = !inputGui.active;
		  inputGui.SetActiveRecursively(state);
		  
		  if (state)
			inputLabel.text = "Hide Input Menu";
		  else
		    inputLabel.text = "Show Input Menu";
	    }
	}
	
	/// <summary>
	/// One-way and leaves its label alone; Update turns the panel back on about five seconds later.
	/// </summary>
	void hideShowPerformanceGui()
	{
		if (performanceGui != null)
	    {
		  performanceGui.SetActiveRecursively(false);
	    }
	}
	
	
}

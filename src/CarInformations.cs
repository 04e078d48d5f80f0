/*
 * Holds one garage car's stats, asset names, lock status and body paint, keeping the lock and
 * paint in PlayerPrefsWrapper under keys prefixed with carName. Start and OnEnable read the lock
 * state and update the lock button and the lock-dependent GUI. Selecting the item runs
 * checkifLoadingIsRequired, which loads the garage model from Resources once, replaces the
 * previously shown shared garageCar, sets the camera height, finds the body mesh, attaches the
 * number plate, applies the saved body texture or color, and records the car as selected when
 * unlocked. Unselecting destroys every child except the ones named "label" and "locklabel".
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CarInformations : MonoBehaviour
{
	public	string	carID;
	public	int		IconIndex;
	public  string  coloredName;
	public	string	carName;
	[NonSerialized]
	public	GameObject	carModelHI;
	[NonSerialized]
	public	GameObject	carModelLOW;
	public GameObject	bodyMesh;
	public	string carModelHIAsset;
	public	string carModelLOWAsset;
	public  int     handling;
	public  int     topSpeed;
	public  int     acceleration;
	public bool		unlockAtStart;
	public bool		defaultHidden;
	public	 int 	bodyMaterialIndex;
	[HideInInspector]
	public	bool		isLocked = true;
	public bool		rewardCar;
	public bool		burjArabCar;
	public bool		airplaneGarageCar;
	public bool		soccerGarageCar;
	public bool		InterstellarGarageCar;
	public string[]	allBodyTexturesNames;
	private Texture2D[] allBodyTextures;
	private Shader	orginalShader;
	private	string carBodyTexture;

	/// <summary>
	/// Shared by all cars and looked up lazily the first time it is needed.
	/// </summary>
	public static ToggleUnlockButton UnlockButton;
	
	public	GameObject 	carInstance;
	
	public 	Vector3		pos;
	public	Quaternion	rot;
	public	Vector3		scale;
	public	string		bodyMeshName;
	
	public	Vector3[]		tirePos;
	public	Quaternion[]	tireRot;
	public	Vector3[]		tireScale;

	/// <summary>
	/// Static, so only one garage model exists at a time; loading a new one destroys the previous
	/// one.
	/// </summary>
	public static GameObject garageCar;
	
	public GameObject[] HideGuiObjectsIfLocked;

	public object Data;
	/// <summary>
	/// Reports true in every case; it does not read isLocked.
	/// </summary>
	public bool unlocked { get { return true; } }

	/// <summary>
	/// Loads only the one texture it needs: the saved name's index, or element 0 when nothing is
	/// saved; the other slots of allBodyTextures stay null. A saved name that matches no entry
	/// gives -1, which Mathf.Max turns into 0.
	/// </summary>
	private	IEnumerator	setTexture()
	{
		if(!orginalShader && bodyMesh) orginalShader = bodyMesh.renderer.materials[bodyMaterialIndex].shader;
		
		carBodyTexture = PlayerPrefsWrapper.GetString(carName + "_bodyTexture", string.Empty);
		
		
		if (allBodyTexturesNames.Length>0)
		{
			allBodyTextures = new Texture2D[allBodyTexturesNames.Length];
			
			if (string.IsNullOrEmpty(carBodyTexture))
			{
				allBodyTextures[0] = (Texture2D)Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(allBodyTexturesNames[0]), typeof(Texture2D));
			}
			else
			{
                int index = Mathf.Max(getTextureIndex(carBodyTexture), 0);
                allBodyTextures[index] = (Texture2D)Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(allBodyTexturesNames[index]), typeof(Texture2D));
			}
		}
		
		
		// On first use the first texture name is saved as the car's default, so later reads find a
		// value.
		if (carBodyTexture==string.Empty && allBodyTexturesNames.Length>0)
		{
			carBodyTexture = allBodyTexturesNames[0];
			PlayerPrefsWrapper.SetString(carName + "_bodyTexture", allBodyTexturesNames[0]);
		}
		
		if (carBodyTexture!=string.Empty && allBodyTexturesNames.Length>0)
		{
			// A saved value of the form "color_XXXXXX" tints the material instead of swapping its
			// texture; Substring(6) strips the prefix.
			if (carBodyTexture.StartsWith("color_")) {
				Color c = GetColorFromString(carBodyTexture.Substring(6));
                if (bodyMesh.renderer && bodyMesh.renderer.materials!=null && bodyMesh.renderer.materials.Length>bodyMaterialIndex)
					bodyMesh.renderer.materials[bodyMaterialIndex].color = c;
			}
			else
			{
				int index = Mathf.Max(getTextureIndex(carBodyTexture), 0);
				if (bodyMesh)
					bodyMesh.renderer.materials[bodyMaterialIndex].mainTexture = allBodyTextures[index];
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Reads the characters at 0, 2 and 4 as single hex digits divided by 16, so "F0A0C0" gives red
	/// 15/16, green 10/16 and blue 12/16; the highest reachable channel is 15/16. Input shorter
	/// than five characters or with a non-hex digit is logged and gives transparent black
	/// (0,0,0,0).
	/// </summary>
	Color GetColorFromString(string input)
	{
		Color fillColor = new Color(0, 0, 0, 0);
		{
			try
			{
				float red = System.Convert.ToInt32(input.Substring(0, 1), 16) / 16f;
				float green = System.Convert.ToInt32(input.Substring(2, 1), 16) / 16f;
				float blue = System.Convert.ToInt32(input.Substring(4, 1), 16) / 16f;
				fillColor = new Color(red, green, blue);
			}
			catch
			{
				Debug.LogError("Invalid Color value provided");
			}
		}
		
		return fillColor;
	}
	
	void Start () 
	{
		// A disabled component does no lookup and no unlocking here.
		if (!enabled) return;
		
		// Null becomes empty before the string.Empty checks in setTexture run.
		if (carBodyTexture==null) carBodyTexture = string.Empty;

		if (UnlockButton == null) {
			UnlockButton = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
		}
		doUnlocking();
	}

	void	OnEnable()
	{
		if (carBodyTexture==null) carBodyTexture = string.Empty;
		doUnlocking();
	}

	public void doUnlocking()
	{
		string carLockString = carName + "_locked_status";
		
		// A missing status counts as locked; only unlockAtStart writes "false" to prefs.
		if (unlockAtStart)
		{
			isLocked = false;
			PlayerPrefsWrapper.SetString(carLockString, "false");
		}
		else if (PlayerPrefsWrapper.GetString(carLockString, "true")=="true")
		{
			isLocked = true;
		}
		else
		{
			isLocked = false;
		}
		
		
		// Lock-dependent GUI objects are shown only while the car is unlocked; null entries are
		// skipped.
		for (int i = 0; i < HideGuiObjectsIfLocked.Length; i++) {
			if (HideGuiObjectsIfLocked[i] != null)
				HideGuiObjectsIfLocked[i].SetActive(!isLocked);
		}
		if (UnlockButton == null) {
			UnlockButton = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
		}
		if (UnlockButton != null) {
			UnlockButton.ShowLock(isLocked);
		}
	}
	
	/// <summary>
	/// Exact, case-sensitive match; returns -1 when no entry matches, which callers clamp to 0.
	/// </summary>
	private	int getTextureIndex(string textureName)
	{
		for (int i = 0; i < allBodyTexturesNames.Length; i++) {
			if (textureName == allBodyTexturesNames[i])
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Moves to the next texture name and wraps from the last to the first (with three names, index
	/// 2 goes to 0), saves it and pushes it to every SetTextureFromPlayerPref under carInstance.
	/// Backslashes in the saved name become slashes before comparing; if no entry matches, nothing
	/// changes.
	/// </summary>
	private	void NextBodyTexture()
	{
		Debug.Log("NextBodyTexture");
		for (int i = 0; i < allBodyTexturesNames.Length; i++) {
			string CarBodyTexName = allBodyTexturesNames[i];
			string PlayerPrefsBodyTexName = carBodyTexture.Replace("\\", "/");
			if (CarBodyTexName == PlayerPrefsBodyTexName)
			{
				int next = i + 1;
				if (next > allBodyTexturesNames.Length - 1)
					next = 0;
				carBodyTexture = allBodyTexturesNames[next];
				PlayerPrefsWrapper.SetString(carName + "_bodyTexture", carBodyTexture);
			
				SetTextureFromPlayerPref[] setTextures = carInstance.GetComponentsInChildren<SetTextureFromPlayerPref>();
				foreach (SetTextureFromPlayerPref setTexture in setTextures)
				{
					setTexture.doSet(carBodyTexture);
				}
				break;
			}
		}
	}
	
	static private CameraRotate cameraRotate;
	
	IEnumerator	checkifLoadingIsRequired()
	{
		if (cameraRotate == null) {
			cameraRotate = (CameraRotate)GameObject.FindObjectOfType(typeof(CameraRotate));
		}
		
		// A model counts as present when carInstance is set or any child other than "label" or
		// "locklabel" exists, so selecting the car again does not reload it.
		bool found = carInstance != null;
		if (!found)
		{
			foreach(Transform t in transform)
			{
				string name = t.name.ToLower();
				if (name=="label") continue;
				if (name=="locklabel") continue;
				found = true;
				break;
			}
		}
		
		if (!found)
		{
			GameObject loadedCar = null;
			GameObject	model;
			
			// The prefab comes from Resources under "InGarage/", named after carModelHI when that
			// is set or else carModelHIAsset; a missing prefab is logged and ends the coroutine
			// before the texture and lock steps.
			if (carModelHI) {
				UnityEngine.Object carPrefab       = Resources.Load<GameObject>("InGarage/"+carModelHI.name);
				if (carPrefab == null) {
					Debug.LogError ("Can not load " + carModelHI.name);
					yield break;
				}
				carInstance = loadedCar = (GameObject)Instantiate(carPrefab);
				model = loadedCar;
				
				utiles.ExecludeFromBlur(carInstance);
			}
			else
			{
				UnityEngine.Object carPrefab       = Resources.Load<GameObject>("InGarage/"+carModelHIAsset);
				if (carPrefab == null) {
					Debug.LogError ("Can not load "+carModelHIAsset);
					yield break;
				}
				
				carInstance = loadedCar = (GameObject)Instantiate(carPrefab);
				
				model = loadedCar;
				
				utiles.ExecludeFromBlur(carInstance);
			}
			
			try
			{
				// Destroys the previously shown car so only the newest model stays in the garage.
				if (garageCar != null)
				{
					Destroy(garageCar);
				}
				
				garageCar = carInstance;
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			
			// The model is placed at a fixed point, takes this item's scale and is parented to its
			// grandparent, so it is not among the children OnUnSelectItem destroys; garageCar
			// replacement removes it instead.
			model.transform.position = new Vector3(0, 0, -0.3f);
			model.transform.rotation = Quaternion.identity;
			model.transform.localScale = transform.localScale;
			model.transform.parent = transform.parent.parent;
			
			{
				// A CameraHeight component on the model sets the camera's height; without one,
				// cameraRotate.cameraHeight is used. A CameraRotate must exist in the scene.
				CameraHeight ch = model.GetComponent<CameraHeight>();
				if (ch)
				{
					cameraRotate.transform.position = new Vector3(cameraRotate.transform.position.x, ch.height, cameraRotate.transform.position.z);
				}
				else
				{
					cameraRotate.transform.position = new Vector3(cameraRotate.transform.position.x, cameraRotate.cameraHeight, cameraRotate.transform.position.z);
				}
			}
			
			string carLockString = carName + "_locked_status";
			
			string boolString = PlayerPrefsWrapper.GetString(carLockString, "true");
			
			if (boolString == "true")
			{
				isLocked = true;
			}
			else
			{
				isLocked = false;
			}
			
			Debug.Log("carLockString " + carLockString + " == isLocked : " + isLocked);
			// The lock-dependent GUI is refreshed 0.1 seconds later through ToggleGUI.
			Invoke("ToggleGUI", 0.1f);
			
			// The first mesh whose shared mesh name contains bodyMeshName, ignoring case, becomes
			// bodyMesh; with no match the existing bodyMesh is kept.
			if (bodyMeshName!=string.Empty)
			{
				MeshFilter[] meshes = model.GetComponentsInChildren<MeshFilter>();

				foreach(MeshFilter m in meshes)
				{
					if (m.sharedMesh == null)
						continue;
					if (m.sharedMesh.name.ToLower().Contains(bodyMeshName.ToLower()))
					{
						bodyMesh = m.gameObject;
						break;
					}
				}
			}
			
			{
				// Every UIButtonMessage found from the model's mesh objects is pointed at the
				// camera rotator.
				MeshFilter[] meshes = model.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter f in meshes)
				{
					UIButtonMessage btnMessage = f.GetComponentInChildren<UIButtonMessage>();
					if (btnMessage && cameraRotate!=null) btnMessage.target = cameraRotate.gameObject;
				}
			}
			
			if (npp == null)
			{
				npp = FindObjectOfType(typeof(NumbersPlatesPrefabs)) as NumbersPlatesPrefabs;
			}

			// Applies the saved plate area, code and number to the new model.
			if (npp)
				npp.LinkToCar(model, NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate);
		}
		
		try
		{
			// setTexture yields only at its end, so the texture or color is applied before
			// doUnlocking runs.
			StartCoroutine(setTexture());
			// Reads the lock again, so only an unlocked car is stored as selected.
			doUnlocking();
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
		
		
		// The selected car is saved under "car_body_model" by the name GetCarName returns.
		if (!isLocked)
		{
			string bodyString = GetCarName();
			PlayerPrefsWrapper.SetString("car_body_model", bodyString);
		}
		
		// Runs after every selection to free the assets of models that are no longer shown.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Shows lock-dependent GUI objects only while unlocked, the same rule doUnlocking applies.
	/// </summary>
	private void ToggleGUI()
	{
		for (int i = 0; i < HideGuiObjectsIfLocked.Length; i++) {
			HideGuiObjectsIfLocked[i].SetActive(!isLocked);
		}
	}

	private static  NumbersPlatesPrefabs   npp;
	
	/// <summary>
	/// Android and iPhone builds use the LOW model, other platforms the HI one; an assigned model
	/// object's name wins over the asset string.
	/// </summary>
	public	string	GetCarName()
	{
		string carName = string.Empty;
		
		// replace HI/LOW quality assets
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			carName = carModelLOW ? carModelLOW.name : carModelLOWAsset;
		}
		else
		{
			carName = carModelHI ? carModelHI.name : carModelHIAsset;
		}

		return carName;
	}
	
	void	OnSelectItem()
	{
		Debug.Log("on select item: " + isLocked);
		StartCoroutine(checkifLoadingIsRequired());
	}
	
	/// <summary>
	/// Walks backwards because DestroyImmediate removes each child at once and would shift the
	/// indices ahead of it.
	/// </summary>
	void	OnUnSelectItem()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform t = transform.GetChild(i);
			string name = t.name.ToLower();
			if (name == "label") continue;
			if (name == "locklabel") continue;
			DestroyImmediate(t.gameObject);
		}
	}

	/// <summary>
	/// Compares the saved "car_body_model" value with carModelHIAsset of each loaded
	/// CarInformations; returns null when nothing is saved or no car matches.
	/// </summary>
	public static string GetSelectedCarID()
	{
		string bodyString = PlayerPrefsWrapper.GetString("car_body_model", string.Empty);
		if (!string.IsNullOrEmpty(bodyString))
		{
			CarInformations[] infos = FindObjectsOfType(typeof(CarInformations)) as CarInformations[];
			foreach(CarInformations ci in infos)
			{
				if (ci.carModelHIAsset.Equals(bodyString))
				{
					return ci.carID;
				}
			}
		}
		return null;
	}
}

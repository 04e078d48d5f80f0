/*
 * Attached to each plate entry in the selection grid, it holds that entry's PlateData and builds
 * or removes its 3D model as the grid selects and deselects it. On selection it loads the
 * catalogue entry by plateindex when no data is set, instantiates the model from Resources under
 * this object and, if unlocked, stores the model name in prefs. On deselection it destroys every
 * child except the label and locklabel children, then asks the PlateSystem object to reprice.
 * setPlateData swaps in a purchased plate and takes its placement from the matching catalogue
 * model.
 */
using UnityEngine;
using System.Collections;

public class PlateInformations : MonoBehaviour {
	/// <summary>
	/// Index into the platesList asset's plates array, read only when no plate data has been set.
	/// </summary>
	public int plateindex;
	PlateData plateData;
	[HideInInspector]
	public string plateName;
	[HideInInspector]
	public string plateModel;
	public GameObject modelObject;
	public bool isLocked = false;
	public bool unlockAtStart;
	public GameObject isLockedLabelObject;
	float elapsed = 0;
	//-------------
	private Manager m;
	//-------------
	private string debug = "debug text";
	//------------
	public PlateData getPlateData()
	{
		return plateData;
	}
	//------------
	public void setPlateData(PlateData pData)
	{
		plateData = pData;
		// Names and placement come from the first catalogue entry whose model matches. With no
		// match, plateName and plateModel keep their previous values and the given data's
		// placement is left as it is.
		PlateListData platelist = Resources.Load("platesList", typeof(PlateListData)) as PlateListData;
		foreach(PlateData pdata in platelist.plates)
		{
			if(plateData.model == pdata.model)
			{
				plateName = pdata.name;
				plateModel = pdata.model;
				
				plateData.pos = pdata.pos;
				plateData.rot = pdata.rot;
				plateData.scale = pdata.scale;
				
				break;
			}
		}
	}
	//-------------
	public void UpdatePlate()
	{
		if(plateData != null)
		{
			Transform labelCode = modelObject.transform.FindChild("label(code)");
			Transform labelNumber = modelObject.transform.FindChild("label(number)");
			
			UILabelDynamic uicode = labelCode.gameObject.GetComponent<UILabelDynamic>() as UILabelDynamic;
			UILabelDynamic uinumber = labelNumber.gameObject.GetComponent<UILabelDynamic>() as UILabelDynamic;
			
			uicode.type = UILabelDynamic.Type.None;
			uicode.TextKey = plateData.code;
			
			uinumber.type = UILabelDynamic.Type.None;
			uinumber.TextKey = plateData.number;
		}
	}
	//---------------------
	public void SetPlateCodeInPrefs()
	{
		if(plateData != null)
		{
			PlayerPrefsWrapper.SetString("PlateCode",plateData.code);
			PlayerPrefsWrapper.SetString("PlateNumber",plateData.number);
			// Stores the unique code, which is the same key that NumberPlateSystem used to save
			// this plate.
			PlayerPrefsWrapper.SetString("currentSelectedPlate",plateData.getUniqueCode());
			
			if(!Manager.Instance.Release)
				Debug.Log("PlateCode: " + plateData.code);
			if(!Manager.Instance.Release)
				Debug.Log("PlateNumber: " + plateData.number);
		}
	}
	//------------
	void loadPlateData()
	{
		PlateListData platelist = Resources.Load("platesList", typeof(PlateListData)) as PlateListData;
		if(plateindex >= platelist.plates.Length)
		{
			Debug.LogError("plates index is worng ");
		}
		
		// PlateData is a class, so plateData refers to the loaded asset's array element itself.
		plateData = platelist.plates[plateindex];
		plateName = plateData.name;
		plateModel = plateData.model;
	}
	//------------
	void Start () {
		if(!enabled)
			return;
		StartCoroutine(fixPos());
	}
	//-------------
	void OnEnable()
	{
	}
	//-------------
	IEnumerator fixPos()
	{
		// After 0.2 seconds, the first child that is not a label or locklabel is moved to the
		// stored position; plateData must be set by then, and with no such child nothing moves.
		yield return new WaitForSeconds(0.2f);
		bool found = false;
		GameObject plate = null;
		foreach(Transform t in transform)
		{
			string name = t.name.ToLower();
			if(name == "label")
				continue;
			if(name == "locklabel")
				continue;
			found = true;
			plate = t.gameObject;
			break;
		}
		
		if(found)
		{
			plate.transform.localPosition = plateData.pos;
		}
	}
	//-------------
	IEnumerator loadAssetBundle()
	{
		m  = FindObjectOfType(typeof(Manager)) as Manager;
		if(m)
			m.ShowLoading("Loading Plate",true,false,false);
		
		debug = AssetBundleManager.GetPath( plateData.model ) ;
		elapsed = 0;
		WWW w = AssetBundleManager.Get( plateData.model );
		yield return w;
		
		GameObject g  = w.assetBundle.mainAsset as GameObject;
		InstantiatePlate(g);
		
		if(m)
			m.HideLoading("Loading Plate");
	}
	//-------------
	void InstantiatePlate(GameObject baseModel)
	{
		// The new instance becomes modelObject, where UpdatePlate and NumberPlateSystem look for
		// the label children.
		GameObject o = Instantiate(baseModel) as GameObject;
		o.transform.parent = transform;
		o.transform.localPosition = plateData.pos;
		o.transform.localRotation = plateData.rot;
		o.transform.localScale = plateData.scale;
		modelObject = o;
	}
	//-------------
	void checkifLoadingIsRequired()
	{
		// Any child other than label and locklabel counts as an already built model, so selecting
		// the entry again does not instantiate a second copy.
		bool found = false;
		foreach(Transform t in transform)
		{
			string name = t.name.ToLower();
			if(name == "label")
				continue;
			if(name == "locklabel")
				continue;
			found = true;
			break;
		}
		
		if(!found)
		{
			if(plateData == null)
			{
				loadPlateData();
			}
			// The model is loaded from Resources by plateData.model, so that name must match a
			// resource path.
			InstantiatePlate(Resources.Load(plateData.model) as GameObject);
		}
	}
	//-------------
	void OnSelectItem()
	{
		// Needs a child named exactly Label with a UILabel; the text is cleared again in this same
		// call, once the synchronous load is done.
		UILabel label = transform.FindChild("Label").GetComponent<UILabel>();
		label.text = "loading";
		//--------
		checkifLoadingIsRequired();
		//--------
		
		label.text = string.Empty;
		
		if(isLockedLabelObject) {
			// The lock label's visibility follows isLocked, and only unlocked plates are saved as
			// plate_model.
			isLockedLabelObject.SetActiveRecursively(isLocked);
		}
		
		if(!isLocked)
		{
			string plateModel = plateData.model;
			
			PlayerPrefsWrapper.SetString("plate_model",plateModel);
			PlayerPrefsWrapper.Save();
			
			if(!Manager.Instance.Release)
				Debug.Log("plate_model: " + plateModel);
		}	
	}
	//-------------
	void OnUnSelectItem()
	{
		debug = string.Empty;
		StopCoroutine("loadAssetBundle");
		if(plateData!=null && plateData.model != string.Empty)
		{
			AssetBundleManager.Unload(plateData.model);
		}
		
		//------
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform t = transform.GetChild(i);
			string name = t.name.ToLower();
			if(name == "label")
				continue;
			if(name == "locklabel")
				continue;
			DestroyImmediate(t.gameObject,true);
		}
		UILabel label = transform.FindChild("Label").GetComponent<UILabel>();
		label.text = "--";
		// Needs a scene object named PlateSystem; DontRequireReceiver only stops an error when
		// that object has no UpdatePrice method.
		GameObject.Find("PlateSystem").SendMessage("UpdatePrice",SendMessageOptions.DontRequireReceiver);
	}
	//------
	void OnDestroy()
	{
		Manager.Instance.HideLoading("Loading Plate");
	}
}

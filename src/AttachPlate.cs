/*
 * Places a number-plate model under this object and fills in its code and number labels. Plate
 * data comes from the purchased plates, the platesList resource, a given model or a random pick.
 * setPlateData then copies name, model and transform values from the platesList entry with the
 * same model. Each public entry point runs three steps in order: set the data, instantiate the
 * model from Resources if no model child exists yet, then write the labels on modelObject.
 * Children named label or locklabel, in any case, are never treated as the model, either when
 * searching or when unloading.
 */
using UnityEngine;
using System.Collections;

public class AttachPlate : MonoBehaviour {
	
	/// <summary>
	/// Index into the platesList entries; loadPlateData reads it and setRandomPlateData overwrites
	/// it.
	/// </summary>
	public int plateindex;
	private PlateData plateData;
	[HideInInspector]
	public string plateName;
	[HideInInspector]
	public string plateModel;
	public GameObject modelObject;
	private float elapsed=0f;
	private Manager m;
	
	public string PurchasedPlatesKey="PurchasedPlates";
	
	private string debug = "debug text";
	
	public PlateData getPlateData(){
		return plateData;
	}
	
	/// <summary>
	/// Stores the given object itself and then writes the matching entry's position, rotation and
	/// scale onto it, so the caller's object changes too. If no entry shares the model, name, model
	/// and transform values stay as they were.
	/// </summary>
	public void setPlateData(PlateData pData){
		this.plateData = pData;	
		PlateListData platesList = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
		
		foreach (PlateData p in platesList.plates) {			
			if(plateData.model == p.model){
				plateName = p.name;
	       		plateModel =  p.model;
				plateData.pos=p.pos;
				plateData.rot=p.rot;
				plateData.scale=p.scale;
				break;
			}
		}
	}
	
	/// <summary>
	/// Needs modelObject to hold children named label(code) and label(number), which is why callers
	/// run checkifLoadingIsRequired first. Nothing happens while plateData is null.
	/// </summary>
	public void UpdatePlate(){
		
		//if plate number was set
		if(plateData!=null){
			
			//unset labels
			Transform codeLabel = modelObject.transform.FindChild("label(code)");
			Transform numberLabel = modelObject.transform.FindChild("label(number)");
			UILabelDynamic codeLabelDyn = codeLabel.gameObject.GetComponent<UILabelDynamic>();
			UILabelDynamic numberLabelDyn = numberLabel.gameObject.GetComponent<UILabelDynamic>();
			codeLabelDyn.type = UILabelDynamic.Type.None;
			codeLabelDyn.TextKey=plateData.code;
			numberLabelDyn.type = UILabelDynamic.Type.None;
			numberLabelDyn.TextKey=plateData.number;
		}
	}
	
	void loadPlateData(){
		
		PlateListData platesList = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
		
		//check if plate index is worng
		if(plateindex>=platesList.plates.Length){
			Debug.LogError("plates index is worng ");
		}
		
		//plateData
		plateData = platesList.plates[plateindex];
		
		plateName = plateData.name;
		plateModel =  plateData.model;
	}
	
	void Start() {
		if(!enabled){
			return;
		}
		
		StartCoroutine(fixPos());
	}
	
	/// <summary>
	/// After a 0.2 second wait, moves the first non-label child to the stored position and leaves
	/// its rotation and scale untouched.
	/// </summary>
	IEnumerator fixPos(){		
		
		yield return new WaitForSeconds(.2f);
		
		bool found = false;
		GameObject plate=null;
		foreach(Transform t in transform){
			string name = t.name.ToLower();
			if( name == "label"){
				continue;
			}else if( name == "locklabel"){
				continue;
			}else{
				found = true;
				plate = t.gameObject;
				break;
			}
		}
		
		if(found){
			plate.transform.localPosition = plateData.pos;
		}
		
	}
	
	/// <summary>
	/// Shows a loading message, waits for the model's bundle download, instantiates the bundle's
	/// main asset, then hides the message.
	/// </summary>
	IEnumerator loadAssetBundle() {
		
		m = GameObject.FindObjectOfType(typeof(Manager)) as Manager;
		if(m){
			m.ShowLoading("Loading Plate",true,false,false);
		}
		
		debug = AssetBundleManager.GetPath(plateData.model);

		elapsed=0f;
		WWW w = AssetBundleManager.Get(plateData.model);
		yield return w;
		
		GameObject g=(GameObject)w.assetBundle.mainAsset;
		InstantiatePlate(g);
		
		if(m){
			m.HideLoading("Loading Plate");
		}
	}
	
	/// <summary>
	/// modelObject is pointed at the new copy so that UpdatePlate labels this one.
	/// </summary>
	void InstantiatePlate(GameObject baseModel){
		GameObject plate = (GameObject)Instantiate(baseModel);
        plate.transform.parent = transform;
        plate.transform.localPosition = plateData.pos;
        plate.transform.localRotation = plateData.rot;
		plate.transform.localScale = plateData.scale;		
		modelObject = plate;
	}
	
	/// <summary>
	/// Instantiates only when no model child exists. If one does, modelObject keeps its earlier
	/// value. A null plateData is filled from plateindex first.
	/// </summary>
	public void checkifLoadingIsRequired(){
		
		bool found = false;
		foreach(Transform t in transform){
			string name = t.name.ToLower();
			if( name == "label"){
				continue;
			}else if( name == "locklabel"){
				continue;
			}else{
				found = true;
				break;
			}
		}
		
		if(!found){
			
			
			//if plateData == null
			if(plateData==null){
				loadPlateData();
			}
			
			InstantiatePlate(
					(GameObject)Resources.Load(plateData.model)
					);
		}
		
	}
	
	/// <summary>
	/// Picks the purchased plate whose unique code equals the saved currentSelectedPlate value, and
	/// returns with nothing changed if none matches.
	/// </summary>
	public void LoadPlateNow(){
		
		 TrackData trackData = TrackListData.GetDataOf(Application.loadedLevelName);
            System.Collections.Generic.List<PlateData> plates = NumberPlateSystem.getPurchasedPlates(PurchasedPlatesKey);
            string lastplate = PlayerPrefsWrapper.GetString("currentSelectedPlate");
			PlateData plate = null;
            for (int i = 0; i < plates.Count; i++)
            {
                PlateData p = plates[i];
                if (p.getUniqueCode() == lastplate)
                {
                    plate = p;
                    break;
                }
            }
			
			//check for null
			if(plate==null){
				return;
			}
			
			//set
			this.setPlateData(plate);
			//load model or instantiate it
			this.checkifLoadingIsRequired();
			//set labels
			this.UpdatePlate();
		
	}


    /// <summary>
    /// Unloads the model's bundle when a model name is set, destroys every non-label child at once,
    /// and sets the Label text to --.
    /// </summary>
    void UnLoadPlateNow()
    {
        debug = string.Empty;
        StopCoroutine("loadAssetBundle");

        if (plateData != null && plateData.model != string.Empty)
        {
            AssetBundleManager.Unload(plateData.model);
        }

        foreach (Transform t in transform)
        {
            string name = t.name.ToLower();
            if (name == "label")
            {
                continue;
            }
            else if (name == "locklabel")
            {
                continue;
            }
            else
            {
                DestroyImmediate(t.gameObject, true);
            }
        }

        UILabel Label = transform.FindChild("Label").GetComponent<UILabel>();
        Label.text = "--";
    }

	
	PlateData setRandomPlateData(){
		
		PlateListData platesList = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
		
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// Length-1. plateData becomes the list's own entry, so later code and number writes land
		// on that entry.
		plateindex = Random.Range(0, platesList.plates.Length);
		plateModel = platesList.plates[plateindex].model;
		setPlateData(platesList.plates[plateindex]);
		
		return platesList.plates[plateindex];
	}
	
	public PlateData SetRandomPlate(){
		
		setRandomPlateData();
		
		string code = string.Empty;
		// Random.Range(1, 2) always returns 1, so the code is one letter.
		for (int i = 0; i < Random.Range(1, 2); i++){
		    code += GetLetter();
		}
		plateData.code = code;
		
		string number = string.Empty;
		// The bound is drawn again on each pass and the loop stops at the first draw not above i,
		// so the number has 1 to 4 digits.
		for (int i = 0; i < Random.Range(1, 5); i++){
		    number += GetNumber().ToString();
		}
		plateData.number = number;
		
		checkifLoadingIsRequired();
		
		UpdatePlate();
		
		return plateData;
	}

	/// <summary>
	/// plateNumber needs a space: "ab 123" gives code ab and number 123. Text after a second space
	/// is dropped, and with no space split[1] throws.
	/// </summary>
	public PlateData SetPlate(string plateNumber, string _model){
		string[] split = plateNumber.Split (new char[] {' '});
		
		PlateData plate = new PlateData();
		plate.model= _model;//if this is set, set method will load the rest
		plate.code = split[0];
		plate.number = split[1];
		
        setPlateData(plate);
		
		checkifLoadingIsRequired();
		
		UpdatePlate();
		
		return plate;
		
	}
	
	/// <summary>
	/// Splits the text the same way, but the model and its transform values come from a random
	/// platesList entry.
	/// </summary>
	public PlateData SetPlate(string plateNumber){
		string[] split = plateNumber.Split (new char[] {' '});
		
        setRandomPlateData();
		plateData.code = split[0];
		plateData.number = split[1];
		
		checkifLoadingIsRequired();
		
		UpdatePlate();
		
		return plateData;
		
	}
	
	public PlateData SetRandomPlate(string _model){
		
		PlateData plate = new PlateData();
		plate.model= _model;//if this is set, set method will load the rest
		
		string code = string.Empty;
		for (int i = 0; i < Random.Range(1, 2); i++){
		    code += GetLetter();
		}
		
		string number = string.Empty;
		for (int i = 0; i < Random.Range(1, 5); i++){
		    number += GetNumber().ToString();
		}
		
		plate.code = code;
		plate.number = number;
		
        setPlateData(plate);
		
		checkifLoadingIsRequired();
		
		UpdatePlate();
		
		return plate;
		
	}
	
	int GetNumber (){		
		// Returns 0 to 8, because the upper bound is excluded.
		int num = Random.Range(0, 9);
		return num;
	}
	
	string GetLetter(){		
		int num = Random.Range(0, 26);
		// 97 is 'a', so 0 to 25 maps to a to z; for example, 2 gives c.
		return ((char) (97 + num)).ToString();
	}

    /// <summary>
    /// Hides the Loading Plate message through Manager.Instance on destruction, if a Manager
    /// exists.
    /// </summary>
    void OnDestroy()
    {
        if (Manager.Instance)
        {
            Manager.Instance.HideLoading("Loading Plate");
        }
    }
}

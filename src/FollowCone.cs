/*
 * Keeps a static list of AI cars and steers them toward cone objects, with scoring and racing-line
 * paths. Awake adds each instance to the list, and Start leaves only the instance at index 0
 * enabled. OnDestroy hands that role to the next entry. NewCone retargets every
 * CamSmoothLookAtFromPos camera, then sends each listed car to the cone. SetracingLine gives each
 * car the line and a fresh path-scoring object.
 */
using UnityEngine;

using System.Collections.Generic;

public class FollowCone : MonoBehaviour {
public string name;
	/// <summary>
	/// The list is static, so it is shared by every instance. Its order decides which car Start
	/// leaves enabled and which car serves as a camera's default position.
	/// </summary>
	public static List<FollowCone> allInstances = new List<FollowCone>();
	private static FollowCone lastScored= null;

	static int raceLineCount = 0;

	private GameSession session = null;
	private GameObject lastCone = null;
	private playerFollowPath lastCreatedPath = null;

	public class AIPlayerInfo
	{
		public string name;
		public int score;
	}

	/// <summary>
	/// The ranking holds the player plus one entry per listed car and is sorted ascending. For
	/// example, scores 3, 1 and 5 come back as 1, 3, 5, lowest first.
	/// </summary>
	public static AIPlayerInfo[] GetRanking(string playerName, int playerScore)
	{
		List<AIPlayerInfo> result = new List<AIPlayerInfo>();

		result.Add(new AIPlayerInfo{score = playerScore, name= playerName});
		foreach(FollowCone f in allInstances)
		{
			var rb = f.GetComponent<NetworkRigidbody>();

			// Car scores come from each car's NetworkRigidbody, not from this class's
			// coneCollected counter.
			result.Add(new AIPlayerInfo{score = rb.ConeCollected, name = f.name });
		}

		result.Sort((AIPlayerInfo x, AIPlayerInfo y) => x.score.CompareTo(y.score));

		return result.ToArray();
	}

	private int coneCollected = 0;
	// Use this for initialization
	void Awake()
	{
		allInstances.Add (this);


	}
	void Start () {

		session = GameSession.instance;
		enabled = allInstances.IndexOf(this) == 0;

		var listlights = this.gameObject.GetComponentsInChildren<Light>();
		foreach( Light l in listlights)
		{
			l.flare = null;
		}
	}

	void GotoCone(GameObject go)
	{
		if(go != null && go != lastCone)
		{
			// The AI's list of cars holds every listed car plus the player rigidbody when one
			// exists.
			List<MonoBehaviour> mblist = new List<MonoBehaviour>();
			mblist.AddRange(allInstances.ToArray());
			if(GameSession.instance.rigidPlayer != null)
			{
				mblist.Add(GameSession.instance.rigidPlayer);
			}

			raceLineCount++;
			var ai = GetComponent<AI4EdyVehiclePhysics>();
			if(ai != null){
				// better than invoke 
				ai.AI.OvrideDest = go.transform; 
				ai.AI.allthecars = mblist.ToArray();
			}

		}

	}


	static public void NewCone(GameObject go)
	{

		if(go == null)
		{
			Debug.LogError("============ object is null");
			return;
		}

		CamSmoothLookAtFromPos[] someCameras = FindObjectsOfType(typeof(CamSmoothLookAtFromPos)) as CamSmoothLookAtFromPos[];
		foreach(CamSmoothLookAtFromPos c in someCameras)
		{
			if(PortalEnter.instance!= null)
			{
				c.SetTarget(PortalEnter.instance.transform);
			}else
			{
				c.SetTarget(go.transform);
			}

			// A camera with no position source falls back to the first listed car.
			if(c.pos == null)
			{
				if(allInstances == null || allInstances.Count == 0)
				{
					Debug.LogError("allInstances is wrong : value is null = " + (allInstances== null) );
				}else
				c.pos = allInstances[0].transform;
			}
		}

		foreach(FollowCone f in allInstances )
		{
			if(f )
				f.GotoCone(go);
		}

	}

	public static void SetCameraSource(GameObject go)
	{
		
		
		
		// The break means only the first camera whose source is unset, or is a FollowCone car,
		// gets go.
		CamSmoothLookAtFromPos[] someCameras = FindObjectsOfType(typeof(CamSmoothLookAtFromPos)) as CamSmoothLookAtFromPos[];
		foreach(CamSmoothLookAtFromPos c in someCameras)
		{
			if(c.pos == null)
			{
				c.pos = go.transform;
				break;
			}
			if(c.pos.GetComponent<FollowCone>() != null)
			{
				c.pos = go.transform;
				break;
			}
		}
		
	}

	static public void SetracingLine(RacingLine brl)
	{
		foreach(FollowCone f in allInstances )
		{
			if(f )
			{
				// The previous path object is destroyed first, so each car keeps at most one.
				if(f.lastCreatedPath != null)
                {
					Destroy(f.lastCreatedPath.gameObject);
				}

				var ai = f.GetComponent<AI4EdyVehiclePhysics>();
				ai.AI.SetRacingLine(brl);

				var pathTemplate = GameObject.Find("carPathScroringObj");
				// The template is found by name for each car, and each clone is placed under the
				// template's parent.
				var go = Instantiate(pathTemplate as Object) as GameObject;
				var path = go.GetComponent<playerFollowPath>();
				f.lastCreatedPath = path;
				path.playerTransform = f.transform;
				path.transform.parent = pathTemplate.transform.parent;
			}
		}
	}

	public int  ConeCollected
	{
		set{coneCollected = value;}
		get{return coneCollected;}
	}


	public void CaptureTheCone()
	{
		coneCollected++;
		// Increments the score and shows it on the child UILabel named ScoreLabel.
		var scoreLabel = utiles.findChildByName<UILabel>(transform,"ScoreLabel");
		scoreLabel.text = coneCollected.ToString();
		lastScored = this;
	}
	void OnGUIeeee()
	{
		if(GUILayout.Button("Restart"))// show restart
		{
			ProgressLoadingLevel.loadLevel(Application.loadedLevelName,false);
		}

	}


	void OnDestroy()
	{

		// The index is checked before removal, because Remove shifts the entries after it.
		bool restartMe = allInstances.IndexOf(this) == 0;

		// cannot start the move until destory has been called
		allInstances.Remove(this);

		if(restartMe && allInstances.Count > 0)
			allInstances[0].enabled = true;

	}
}

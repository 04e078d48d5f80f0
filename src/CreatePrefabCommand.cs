/*
 * Spawns prefabs loaded from Resources as an undoable command, optionally switching off the
 * cameras already in the scene while the prefabs are shown. Do snapshots the cameras, lets the
 * named pool process the command, instantiates each prefab path in create and records its name,
 * then registers an undo entry and disables the snapshotted cameras. UnDo and Stop reverse this by
 * finding the spawned objects by name, destroying them and re-enabling the snapshotted cameras.
 * Commands listed in dependsOn and dependingMe link to each other, so stopping one can stop the
 * command it depends on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatePrefabCommand : Command
{
	public string[] create;
	public GameObject createdGameObject;
	public bool disableOldCameras;
	public bool	clearPool;
	/// <summary>
	/// Holds every path spawned by Do; each Do appends again, so a repeated Do leaves repeated
	/// names here.
	/// </summary>
	private List<string> createdObjects = new List<string>();
	
	[HideInInspector]
	public List<Camera> currentSceneActiveCamera = new List<Camera>();
	
	[HideInInspector]
	public List<UICamera> currentSceneActiveUICamera = new List<UICamera>();
	
		
	/// <summary>
	/// Stop only uses the first entry, removing this command from that entry's dependingMe.
	/// </summary>
	public List<CreatePrefabCommand> dependsOn = new List<CreatePrefabCommand>();
	
	
	public List<CreatePrefabCommand> dependingMe = new List<CreatePrefabCommand>();
	
	void Start()
	{
	}
	
	/// <summary>
	/// Objects are located by GameObject.Find on their recorded names, so this relies on each
	/// instance having been renamed to its path in Do.
	/// </summary>
	public override void Stop()
	{
		for (int i = 0; i < createdObjects.Count; i++)
		{
			GameObject go = GameObject.Find(createdObjects[i]);
			if (go != null)
			{
				Destroy(go);
			}
		}
		if (disableOldCameras)
		{
			foreach (Camera cam in currentSceneActiveCamera)
			{
				if (cam)
				{
					cam.enabled = true;
				}
			}
			currentSceneActiveCamera.Clear();
			foreach (UICamera cam in currentSceneActiveUICamera)
			{
				if (cam)
				{
					cam.enabled = true;
				}
			}
			currentSceneActiveUICamera.Clear();
		}
		
		if (dependsOn.Count > 0)
		{			
			CreatePrefabCommand cpc = dependsOn[0];
			cpc.dependingMe.Remove(this);
			dependsOn.Remove(cpc);
			// When the command this one depended on has no dependents left it is stopped too, so
			// teardown can cascade down a chain of commands.
			if (cpc.dependingMe.Count == 0)
			{
				cpc.Stop();
			}
		}
	}
	
	public override void Do()
	{
		if (clearPool)
		{
			manager.ClearPool(addToPoolProperty.poolName, false);
		}
		if (disableOldCameras)
		{
			// Cameras are recorded before base.Do and before any prefab is instantiated, so
			// cameras inside the new prefabs are never captured and switched off.
			calculateOldCameras();
		}
		base.Do();
		
		if (!string.IsNullOrEmpty(addToPoolProperty.poolName))
		{		
			CommandsPool pool = manager.GetPool(addToPoolProperty.poolName);
			if (pool != null)
			{
				pool.ProcessDo(this);
			}
			else
			{
				Debug.LogError(" Pool " + addToPoolProperty.poolName + " is not found in manager");
			}
		}
		
		for (int i = 0; i < create.Length; i++)
		{
			GameObject go = GameObject.Find(create[i]);
			createdObjects.Add(create[i]);
			GameObject prefab = Resources.Load(create[i], typeof(GameObject)) as GameObject;
			if (prefab != null)
			{
				GameObject objInstace = (GameObject)Instantiate(prefab);
				// The instance is renamed to its resource path so Stop and UnDo can find it again
				// by that name.
				objInstace.name = create[i];
	
				// Overwritten on each successful load, so for create = {"a", "b"} this ends as the
				// "b" instance, and it is left unchanged when a prefab is missing.
				createdGameObject = objInstace;
			}
			else
			{
				Debug.LogError("can not find prefab : " + create[i] + " in resources folder");
			}
		}
		
		// The pool is looked up again whether or not a pool name is set; an undo entry is
		// registered only when a pool is found.
		CommandsPool commandsPool = manager.GetPool(addToPoolProperty.poolName);
		if (commandsPool != null)
		{
			commandsPool.RegisterUndo("");
		}
		
		if (disableOldCameras)
		{
			foreach (Camera cam in currentSceneActiveCamera)
			{
				if (cam != null)
				{
					cam.enabled = false;
				}
				else
				{
					Debug.LogError("camera is null");
				}
			}
			foreach (UICamera cam in currentSceneActiveUICamera)
			{
				if (cam != null)
				{
					cam.enabled = false;
				}
				else
				{
					Debug.LogError("uicamera is null");
				}
			}
		}
		
		OnDone();
	}
	
	public override void UnDo()
	{
		// Returns early when the command is already in the UnDo state, so a second call does
		// nothing.
		if (state == CommandState.UnDo)
		{
			return;
		}
		
		base.UnDo();
		
		if (!string.IsNullOrEmpty(addToPoolProperty.poolName))
		{
			CommandsPool pool = manager.GetPool(addToPoolProperty.poolName);
			if (pool != null)
			{
				pool.ProcessUnDo(this);
			}
			else
			{
				Debug.LogError(" Pool " + addToPoolProperty.poolName + " is not found in manager");
			}
		}
		
		for (int i = 0; i < createdObjects.Count; i++)
		{
			GameObject go = GameObject.Find(createdObjects[i]);
			if (go != null)
			{
				// Destroyed immediately rather than at the end of the frame, so the objects are
				// already gone when the pool's Undo runs below.
				DestroyImmediate(go, true);
			}
		}
		
		CommandsPool commandsPool = manager.GetPool(addToPoolProperty.poolName);
		if (commandsPool != null)
		{
			commandsPool.PopLastUndo();
			commandsPool.Undo("");
		}
		
		if (disableOldCameras)
		{
			foreach (Camera cam in currentSceneActiveCamera)
			{
				if (cam)
				{
					cam.enabled = true;
				}
			}
			currentSceneActiveCamera.Clear();
			foreach (UICamera cam in currentSceneActiveUICamera)
			{
				if (cam)
				{
					cam.enabled = true;
				}
			}
			currentSceneActiveUICamera.Clear();
		}
		
		OnUndoDone();
	}
	
	public override void OnDone()
	{
		base.OnDone();
	}
	
	public override void OnUndoDone()
	{
		base.OnUndoDone();
	}
	

	
	public override Command Clone()
	{
		// The clone shares create, createdObjects, the camera lists and both dependency lists by
		// reference, so changes made through either command show in both.
		CommandsRoot commandsRoot = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
		if (commandsRoot == null)
		{
			GameObject go = new GameObject();
			go.name = "commandsRoot";
			commandsRoot = go.AddComponent<CommandsRoot>();
		}
					
		GameObject newCommandGO = new GameObject();
		
		newCommandGO.name = "commandClone";
		newCommandGO.transform.parent = commandsRoot.transform;
		CreatePrefabCommand p = newCommandGO.AddComponent<CreatePrefabCommand>();
		
		p.CloneBaseFrom(this);
		
		p.addToPoolProperty.poolName = addToPoolProperty.poolName;
		p.addToPoolProperty.addType = addToPoolProperty.addType;
		
		p.addToPoolProperty.dependsOn = addToPoolProperty.dependsOn;
		
		p.create = create;
		p.createdObjects = createdObjects;
		p.disableOldCameras = disableOldCameras;
		p.currentSceneActiveCamera = currentSceneActiveCamera;
		p.currentSceneActiveUICamera = currentSceneActiveUICamera;
		
		p.dependsOn = dependsOn;
		p.dependingMe = dependingMe;
		
		return p;
	}
	
	private void calculateOldCameras()
	{
	    Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
	    currentSceneActiveCamera.Clear();
	    foreach (Camera cam in cameras)
	    {
	        // Cameras that clear to a skybox or a solid colour are skipped, so only enabled
	        // cameras with any other clear flags are recorded; UI cameras are recorded whenever
	        // they are enabled.
	        if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor)
	            continue;
	        if (cam.enabled)
	        {
	            currentSceneActiveCamera.Add(cam);
	        }
	    }
		
		currentSceneActiveUICamera.Clear();
		UICamera[] cams = FindObjectsOfType(typeof(UICamera)) as UICamera[];
	    foreach (UICamera cam in cams)
	    {
	        
	        if (cam.enabled)
	        {
	            currentSceneActiveUICamera.Add(cam);
	        }
	    }
	}
	
	/// <summary>
	/// Builds a new command under the CommandsRoot object, creating that root first if none exists,
	/// runs it at once and returns the last prefab it instantiated, or null when no prefab could be
	/// loaded.
	/// </summary>
	public static GameObject Do(string[] prefabs, AddToPoolProperty.AddType addType, string poolName, string dependsOn = "")
	{
		CommandsRoot commandsRoot = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
		if (commandsRoot == null)
		{
			GameObject go = new GameObject();
			go.name = "commandsRoot";
			commandsRoot = go.AddComponent<CommandsRoot>();
		}
					
		GameObject newCommandGO = new GameObject();
		
		newCommandGO.name = "commandClone";
		newCommandGO.transform.parent = commandsRoot.transform;
		CreatePrefabCommand cpc = newCommandGO.AddComponent<CreatePrefabCommand>();
		
		cpc.create = prefabs;
		cpc.addToPoolProperty.poolName = poolName;
		cpc.addToPoolProperty.addType = addType;
		cpc.addToPoolProperty.dependsOn = dependsOn;
		
		cpc.Do();
		return cpc.createdGameObject;
	}
}

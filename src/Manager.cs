using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives from the splash on (DontDestroyOnLoad). Holds the screen command pools, the stack of
/// commands that Escape undoes (newest last), the history of every command done, and the loading
/// overlay that ShowLoading/HideLoading raise and clear by title.
/// </summary>
public class Manager : MonoBehaviour
{
	private static Manager instance;

	/// <summary>
	/// With Release off, the game writes its debug logs.
	/// </summary>
	public bool Release = false;

	/// <summary>
	/// Pools made at start; CreatePrefabCommand and GuiManager use "MainMenuView".
	/// </summary>
	public string[] poolNames = new string[] { "MainMenuView" };

	/// <summary>
	/// Prefab of the loading overlay; its first UILabel shows the newest title.
	/// </summary>
	public string loadingPrefab = "Loading";

	private List<CommandsPool> pools;

	class StackEntry
	{
		public Command command;
		public string scene;
	}

	private List<StackEntry> stack = new List<StackEntry>();
	private List<Command> history = new List<Command>();

	private List<string> loadingTitles = new List<string>();
	private GameObject loadingObject;
	private List<UICamera> frozenCameras = new List<UICamera>();

	/// <summary>
	/// The running manager: the one in the scene, else one made from the "manager" prefab, else a
	/// new one.
	/// </summary>
	public static Manager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Manager)) as Manager;
				if (instance == null)
				{
					GameObject prefab = Resources.Load("manager", typeof(GameObject)) as GameObject;
					GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("manager");
					go.name = "manager";
					instance = go.GetComponent<Manager>();
					if (instance == null)
						instance = go.AddComponent<Manager>();
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		ensurePools();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// The overlay of a level load ends when the level is in.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (loadingTitles.Contains(ProgressLoadingLevel.LoadingTitle))
			HideLoading(ProgressLoadingLevel.LoadingTitle);
	}

	void ensurePools()
	{
		if (pools != null)
			return;
		pools = new List<CommandsPool>();
		foreach (string n in poolNames)
		{
			// CommandsPool keeps its constructor private (pools are made only here).
			CommandsPool p = (CommandsPool)System.Activator.CreateInstance(typeof(CommandsPool), true);
			p.name = n;
			pools.Add(p);
		}
	}

	#region commands

	/// <summary>
	/// Null for an unknown or empty name.
	/// </summary>
	public CommandsPool GetPool(string poolName)
	{
		ensurePools();
		if (string.IsNullOrEmpty(poolName))
			return null;
		return pools.Find(p => p.name == poolName);
	}

	/// <summary>
	/// Stops (or with undo, undoes) every command of the pool and drops their entries from the
	/// Escape stack.
	/// </summary>
	public void ClearPool(string poolName, bool undo)
	{
		CommandsPool pool = GetPool(poolName);
		if (pool == null)
			return;
		stack.RemoveAll(e => e.command == null || e.command.addToPoolProperty.poolName == poolName);
		pool.Clear(undo);
	}

	/// <summary>
	/// A command for the same screen as an older entry replaces that entry, so a screen brought back
	/// by an undo is not stacked twice.
	/// </summary>
	public void AddCommandToStack(Command c)
	{
		CreatePrefabCommand cp = c as CreatePrefabCommand;
		if (cp != null)
		{
			stack.RemoveAll(e => e.command == null || (e.command is CreatePrefabCommand && ((CreatePrefabCommand)e.command).create == cp.create));
		}
		stack.Add(new StackEntry() { command = c, scene = Application.loadedLevelName });
	}

	public void AddCommandToHistory(Command c)
	{
		history.Add(c);
	}

	public void DoingCommand(Command c)
	{
		if (!Release)
			Debug.Log("Manager : doing " + c.GetType().Name + " " + c.data);
		if (c.freezUser)
			freezeUI(true);
	}

	public void UnDoingCommand(Command c)
	{
		stack.RemoveAll(e => e.command == c || e.command == null);
		if (c.freezUser)
			freezeUI(false);
	}

	/// <summary>
	/// Undoes the newest command on the stack; false when there is none or it may not be undone by
	/// Escape.
	/// </summary>
	public bool UndoLast()
	{
		stack.RemoveAll(e => e.command == null);
		if (stack.Count == 0)
			return false;
		StackEntry top = stack[stack.Count - 1];
		if (!top.command.undoOnEscape)
			return false;
		stack.RemoveAt(stack.Count - 1);
		top.command.UnDo();
		return true;
	}

	public int StackCount
	{
		get
		{
			stack.RemoveAll(e => e.command == null);
			return stack.Count;
		}
	}

	/// <summary>
	/// Stops and drops every command stacked since the first one made in this scene.
	/// </summary>
	public void RemoveAllCommandsAfterScene(string scene)
	{
		int first = stack.FindIndex(e => e.scene == scene);
		if (first < 0)
			return;
		List<StackEntry> removed = stack.GetRange(first, stack.Count - first);
		stack.RemoveRange(first, stack.Count - first);
		for (int i = removed.Count - 1; i >= 0; i--)
		{
			if (removed[i].command != null)
				removed[i].command.Stop();
		}
	}

	#endregion

	#region loading

	/// <summary>
	/// Shows the overlay with title (titles stack; each HideLoading removes its own). With freezUser
	/// the UI cameras take no input until the last title is hidden.
	/// </summary>
	public void ShowLoading(string title, bool showProgress, bool freezUser, bool ableToCancel)
	{
		loadingTitles.Add(title);
		if (loadingObject == null)
		{
			GameObject prefab = Resources.Load(loadingPrefab, typeof(GameObject)) as GameObject;
			if (prefab != null)
			{
				loadingObject = (GameObject)Instantiate(prefab);
				loadingObject.name = loadingPrefab;
				DontDestroyOnLoad(loadingObject);
			}
		}
		setLoadingText();
		if (freezUser)
			freezeUI(true);
		if (!Release)
			Debug.Log("Manager : loading " + title);
	}

	public void HideLoading(string title)
	{
		loadingTitles.Remove(title);
		if (loadingTitles.Count > 0)
		{
			setLoadingText();
			return;
		}
		if (loadingObject != null)
			Destroy(loadingObject);
		loadingObject = null;
		freezeUI(false);
	}

	public bool IsLoading
	{
		get { return loadingTitles.Count > 0; }
	}

	void setLoadingText()
	{
		if (loadingObject == null || loadingTitles.Count == 0)
			return;
		UILabel label = loadingObject.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = loadingTitles[loadingTitles.Count - 1];
	}

	void freezeUI(bool freeze)
	{
		if (freeze)
		{
			foreach (UICamera cam in FindObjectsOfType(typeof(UICamera)) as UICamera[])
			{
				if (cam.enabled)
				{
					cam.enabled = false;
					frozenCameras.Add(cam);
				}
			}
		}
		else
		{
			foreach (UICamera cam in frozenCameras)
			{
				if (cam != null)
					cam.enabled = true;
			}
			frozenCameras.Clear();
		}
	}

	#endregion
}

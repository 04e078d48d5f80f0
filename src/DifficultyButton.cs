/*
 * Drives a difficulty entry in a draggable menu grid: the first click selects the entry and a
 * second click on the selected entry commits the difficulty. Committing saves the choice, then
 * either loads the saved track in single player or, in multiplayer, pings the master server
 * through a coroutine and creates the multiplayer game. The first entry selects and commits itself
 * on Start in multiplayer or Free Mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DifficultyButton : MonoBehaviour 
{
	public int index;
	public DifficultyButton right;
	public DifficultyButton left;	
	private UIGridSelected uiGridSelected;
	
	void Start () 
	{
		if(index == 0)
		{
			string difficulty = GameManager.gameDifficulty;
			DifficultyData data = DifficultyListData.GetDataAt(0);
			difficulty = data.name;
		}
		PageInfo pageInfo = gameObject.GetComponent<PageInfo>();
		if(pageInfo == null)
			pageInfo = gameObject.AddComponent<PageInfo>();
		
		DifficultyData diffData = DifficultyListData.GetDataAt(index);
		pageInfo.Title = diffData.readableName;

		UIDragCamera uiDragCamera = GetComponent<UIDragCamera>();
		uiGridSelected = uiDragCamera.draggableCamera.GetComponent<UIGridSelected>();
		
		if(index == 0)
		{
			string gameMode = GameManager.gameMode;
			string gameType = GameManager.gameType;
			
			// Selected is set before OnClick, so OnClick skips its select-only branch and commits
			// straight away.
			if(gameType == "multiplayer" || gameMode == "Free Mode")
			{
				uiGridSelected.Selected = gameObject;
				OnClick();
				Camera[] cameras = gameObject.transform.root.gameObject.GetComponentsInChildren<Camera>();
				foreach(Camera camera in cameras)
				{
					camera.enabled = false;
				}
			}
		}
	}
	
	void OnClick()
	{
		if(uiGridSelected.Selected != gameObject)
		{
			uiGridSelected.Selected = gameObject;
			return;
		}
		
		DifficultyData data = DifficultyListData.GetDataAt(index);
		if(data != null)
		{
			GameManager.gameDifficulty = data.name;
			
			PlayerPrefsWrapper.Save();
			
			string gameType = GameManager.gameType;
			
			if(gameType == "multiplayer")
			{
				StopCoroutine("pingAndGo");
				// Stopping by name first makes sure only one ping coroutine runs when the entry is
				// clicked again.
				StartCoroutine("pingAndGo");
			}
			else if(gameType == "single player")
			{
				// The whole menu hierarchy is deactivated before the level load starts.
				transform.root.gameObject.SetActiveRecursively(false);
				enabled = false;
				
				string currentMap = PlayerPrefsWrapper.GetString("gameTrack");
				ProgressLoadingLevel.loadLevel(currentMap , false);
				Debug.Log("Go is called ");
			}
		}
		else
		{
			Debug.LogError("ModeButton wrong mode data");
		}
	}
	
	
	private IEnumerator pingAndGo()
	{
		// show pinging message
		Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
		if(manager)
		{
			manager.ShowLoading("ping master server", false,false,false);
		}
		NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		
		Ping tester = new Ping(ConfigFile.MASTER_SERVER_HOST);
		float oldTime= Time.realtimeSinceStartup;
		// Polls about once a second and gives up once more than 5 seconds of real time have
		// passed, so time scale does not affect the timeout.
		while(!tester.isDone)
		{
			float realTime = Time.realtimeSinceStartup;
			if(realTime - oldTime > 5.0f)
			{
				break;
			}
			yield return new WaitForSeconds(1);
		}
		
		// ping has finished
		
		// hide pinging message
		if(manager)
		{
			manager.HideLoading("ping master server");
		}
		
		float time = Time.realtimeSinceStartup;
		if(!tester.isDone)
		{

			Debug.LogError("ping failed");
			GuiManager guiManager = FindObjectOfType(typeof(GuiManager)) as GuiManager;
			tester.DestroyPing();
			yield break;
		}
		
		string prefix = GameManager.gameDifficulty;
		// Hard sets 300, Medium 600 and Easy 900; any other difficulty leaves the stored gameTime
		// unchanged.
		if(prefix == "Hard")
		{
			PlayerPrefsWrapper.SetInt("gameTime", 300);
			PlayerPrefsWrapper.Save();
		}
		else if(prefix == "Medium")
		{
			PlayerPrefsWrapper.SetInt("gameTime", 600);
			PlayerPrefsWrapper.Save();
		}
		else if(prefix == "Easy")
		{
			PlayerPrefsWrapper.SetInt("gameTime", 900);	
			PlayerPrefsWrapper.Save();
		}		
		// The two strings name this component's success and failure methods below.
		ButtonMultiplayerCreate.Create(gameObject, "createMultiplayerSucceed", "createMultiplayerFailed");
	}
	
	private void createMultiplayerSucceed()
	{
		CreatePrefabCommand.Do(new string[]{"multiplayer_players"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView","multiplayer_menu");
	}
	
	private void createMultiplayerFailed()
	{
		
	}
	
	private void OnSelectItem()
	{
	}
	
	private void OnUnSelectItem()
	{
	}

    /// <summary>
    /// Hides the ping message in case the button is destroyed while the ping coroutine is still
    /// waiting.
    /// </summary>
    private void OnDestroy()
    {
        Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
        if(manager)
        {
            manager.HideLoading("ping master server");

        }
    }
}

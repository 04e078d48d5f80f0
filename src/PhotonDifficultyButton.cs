/*
 * One difficulty entry in a paged grid. Start titles the page from the difficulty at index and
 * finds the grid through its drag camera. A click selects the entry, and a click on the already
 * selected entry confirms it. Confirming stores the difficulty, then creates a multiplayer room or
 * loads the saved track in single player. In multiplayer the first entry clicks itself on start
 * and turns off every camera under its root.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class PhotonDifficultyButton : MonoBehaviour
{
    public int index;
    private UIGridSelected uiGridSelected;
	// Use this for initialization
	void Start ()
    {
		if(index==0)
		{
			String diffculty = GameManager.gameDifficulty;
			DifficultyData mode = DifficultyListData.GetDataAt(0);
			diffculty = mode.name;
		}
        PageInfo pInfo = gameObject.GetComponent<PageInfo>();
        if (pInfo == null)
        {
            pInfo = gameObject.AddComponent<PageInfo>();
        }
        DifficultyData data = DifficultyListData.GetDataAt(index);
        pInfo.Title = data.readableName;
        UIDragCamera drag = gameObject.GetComponent<UIDragCamera>();
        // Expects a UIDragCamera whose draggable camera carries the UIGridSelected; OnClick relies
        // on this reference.
        uiGridSelected = drag.draggableCamera.GetComponent<UIGridSelected>();
		
        if(index==0)
		{
			String menu = GameManager.gameType;
			if(menu == "multiplayer")
			{
				OnClick();
				Camera[] cams = (gameObject.transform.root).gameObject.GetComponentsInChildren<Camera>();
				
				foreach(Camera cam in cams)
				{
					cam.enabled = false;
				}
			}
		}
	}

    void OnClick()
    {
        if (uiGridSelected.Selected != gameObject  )
        {
            uiGridSelected.Selected = gameObject;
        }
        else
        {
            DifficultyData data = DifficultyListData.GetDataAt(index);
            if (data != null)
            {
                GameManager.gameDifficulty = data.name;
				
				
				String menu = GameManager.gameType;
				if(menu == "multiplayer")
				{
	                go();
				}
				else if(menu =="single player")
				{
	                // Single player hides the whole menu hierarchy and disables this script before
	                // loading the track saved under "gameTrack".
	                transform.root.gameObject.SetActiveRecursively(false);  

					this.enabled = false;
					string track = PlayerPrefsWrapper.GetString("gameTrack");
					ProgressLoadingLevel.loadLevel(track);
					Debug.Log("Go is called ");
				}

            }
            else
            {
                Debug.LogError("ModeButton wrong mode data");
            }
        }
    }
    
    void go()
    {
		string diffculty = GameManager.gameDifficulty;
		// Multiplayer games get a fixed gameTime of 420 in preferences before the room is created;
		// the create helper calls back createMultiplayerSucceed.
		PlayerPrefsWrapper.SetInt("gameTime", 420);
        
		
		PhotonCreateRoomButton.Create(gameObject, "createMultiplayerSucceed", "createMultiplayerFailed");
    }
    
    void createMultiplayerSucceed()
	{
        GuiManager.PushGui ("photon_multiplayer_players", "photon_multiplayer_menu");
    }

	void createMultiplayerFailed()
	{
	}
	
	void OnSelectItem ()
	{
	}
	
	void OnUnSelectItem ()
	{
	}

	void OnDestroy()
	{
		// Clears the "ping master server" loading entry when a Manager is present.
		Manager m = FindObjectOfType (typeof(Manager)) as Manager;
		if (m)
			m.HideLoading ("ping master server");
	}
}

using UnityEngine;

/// <summary>
/// A game mode entry (index into the "modesList" asset) of the mode screen, linked to its left and
/// right neighbours for keyboard moves. Choosing it starts a single-player game and stores the mode: its readable name as
/// GameManager.gameMode, its name as the race's logic type.
/// </summary>
public class ModeButton : MonoBehaviour
{
	public int index;
	public ModeButton left;
	public ModeButton right;

	void Start()
	{
		ModeData data = ModeListData.GetDataAt(index);
		if (data == null)
			return;
		PageInfo pageInfo = GetComponent<PageInfo>();
		if (pageInfo == null)
			pageInfo = gameObject.AddComponent<PageInfo>();
		pageInfo.Title = data.readableName;
	}

	void OnClick()
	{
		ModeData data = ModeListData.GetDataAt(index);
		if (data == null)
		{
			Debug.LogError("ModeButton wrong mode data");
			return;
		}
		GameManager.gameType = "single player";
		GameManager.gameMode = data.readableName;
		GameManager.SetGameLogicType(data.name);
		PlayerPrefsWrapper.SetString("gameMode", data.readableName);
	}
}

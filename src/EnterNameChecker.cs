using UnityEngine;

/// <summary>
/// Asks for a player name while the profile has none; the name entered is saved as "playerName".
/// </summary>
public class EnterNameChecker : MonoBehaviour
{
	public void Start()
	{
		if (string.IsNullOrEmpty(PlayerPrefsWrapper.GetString("playerName", string.Empty).Trim()))
			GuiManager.ShowEnterNameMessage(gameObject, string.Empty);
	}

	/// <summary>
	/// A blank name asks again a second later.
	/// </summary>
	void OnOK(string name)
	{
		if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
		{
			Invoke("Start", 1);
			return;
		}
		PlayerPrefsWrapper.SetString("playerName", name.Trim());
		PlayerPrefsWrapper.Save();
	}

	void OnCancel(string name)
	{
	}
}

using UnityEngine;

/// <summary>
/// Loads a level: the menu screens of the old level are dropped, the loading overlay is shown (when
/// showLoading) until the new level has loaded, and the level is loaded.
/// </summary>
public static class ProgressLoadingLevel
{
	public const string LoadingTitle = "Loading level";

	public static void loadLevel(string level, bool showLoading = true)
	{
		if (string.IsNullOrEmpty(level))
		{
			Debug.LogError("ProgressLoadingLevel : no level to load");
			return;
		}
		Manager m = Manager.Instance;
		m.ClearPool(GuiManager.Pool, false);
		if (showLoading)
			m.ShowLoading(LoadingTitle, true, true, false);
		Application.LoadLevel(level);
	}
}

using UnityEngine;

public class BackWhenClicked : MonoBehaviour {

	void OnClick() {
		// kind of a hack but reset any menu-selected dims
		NetworkLobby.isPro = false;
		// Back closes the review panel first if it is showing. Otherwise it acts as Escape.
		if (ReviewSystem.Instance != null && ReviewSystem.Instance.gui.gameObject.activeSelf) {
			ReviewSystem.Instance.Hide();
		} else {
			GuiManager.OnEscape();
		}
	}

}

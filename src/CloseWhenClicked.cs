using UnityEngine;

public class CloseWhenClicked : MonoBehaviour {

	void OnClick() {
		// kind of a hack but reset any menu-selected dims
		NetworkLobby.isPro = false;
		
		// Unlike BackWhenClicked, this clears the GUI instead of calling OnEscape.
		GuiManager.ClearGui();
	}

}

/*
 * On click, switches to the GUI named in the gui field.
 */
using UnityEngine;

public class CreateGuiButton : MonoBehaviour {
    public string gui;

    void Start() {
        
    }

    void OnClick() {
        GuiManager.SetGui(gui);
    }
}

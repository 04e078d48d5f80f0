/*
 * A click switches the GUI to the "Bundles" screen.
 */
using UnityEngine;
using LitJson;
public class BundleIcon : MonoBehaviour 
{
    public BundleIcon()
    {
    }

    void OnClick()
    {
        GuiManager.SetGui("Bundles",string.Empty);
    }
}

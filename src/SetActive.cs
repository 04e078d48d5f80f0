/*
 * On click, clears the GUI, then sets go active or inactive according to enable, and logs an error
 * when go is unassigned.
 */
using UnityEngine;

[AddComponentMenu("Inbox/UI/SetActive")]
public class SetActive : MonoBehaviour
{
	public GameObject go;

	public bool enable;

	private void Start()
	{
	}

	private void OnClick()
	{
		GuiManager.ClearGui();
		if (this.go != null)
		{
			this.go.SetActive(this.enable);
		}
		else
		{
			UnityEngine.Debug.LogError("EnableGameObject : go = null");
		}
	}
}

using UnityEngine;

/// <summary>
/// The garage camera: dragging turns it around target. While DisableRotating is above zero it
/// counts down and the camera stays still (touches on the menus set it for a moment; an opened
/// screen sets it high until EnableGUI). DisableGUI hides the garage's own GUI (guiObjects) while a
/// screen is open; EnableGUI brings it back. cameraHeight is the usual height of the camera.
/// The garage's NOS, smoke and effect buttons ask it for their shop pages (ShowBuyNosGUI...): a copy
/// of the page kept hidden in the scene is shown on GuiManager's stack, so Back closes it.
/// </summary>
public class CameraRotate : MonoBehaviour
{
	public static CameraRotate instance;

	public Transform target;
	public float speed = 5f;
	public float cameraHeight;
	public float DisableRotating = 0f;
	public DrawFocuseArea focuserObject;
	public GameObject[] guiObjects = new GameObject[0];
	public GameObject buyNosGUI;
	public GameObject buySmokeGUI;
	public GameObject buyEffectGUI;

	void Awake()
	{
		instance = this;
		if (cameraHeight == 0)
			cameraHeight = transform.position.y;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Update()
	{
		if (DisableRotating > 0)
		{
			DisableRotating = Mathf.Max(0, DisableRotating - Time.deltaTime);
			return;
		}
		if (!Input.GetMouseButton(0))
			return;
		float angle = Input.GetAxis("Mouse X") * speed;
		if (angle != 0)
		{
			Vector3 center = target != null ? target.position : Vector3.zero;
			transform.RotateAround(center, Vector3.up, angle);
		}
	}

	public void DisableGUI()
	{
		foreach (GameObject go in guiObjects)
		{
			if (go != null)
				go.SetActive(false);
		}
		DisableRotating = 1000f;
	}

	void ShowBuyNosGUI() { showPage(buyNosGUI); }
	void ShowBuySmokeGUI() { showPage(buySmokeGUI); }
	void ShowBuyEffectGUI() { showPage(buyEffectGUI); }

	void showPage(GameObject page)
	{
		if (page == null)
			return;
		GameObject go = (GameObject)Instantiate(page);
		go.name = page.name;
		go.transform.parent = page.transform.parent;
		GuiManager.SetGui(go, string.Empty);
	}

	public void EnableGUI()
	{
		foreach (GameObject go in guiObjects)
		{
			if (go != null)
				go.SetActive(true);
		}
		DisableRotating = 0f;
	}
}

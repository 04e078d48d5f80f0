using UnityEngine;

/// <summary>
/// The garage's smoke button: shows how many smokes are left ("SmokeCount"), opens the smoke shop
/// and previews the colours picked from the swatches on the garage car.
/// </summary>
public class BuySmoke : MonoBehaviour
{
    public GameObject cameraObj;
    public progressBarGUI preview;

    void Start()
    {
        UpdateLabel();
    }

    void OnClick()
    {
        // Clicks are ignored while a DirectorGarage instance exists.
        if (DirectorGarage.instance != null)
            return;

        if (cameraObj)
            cameraObj.SendMessage("ShowBuySmokeGUI", SendMessageOptions.DontRequireReceiver);
    }

    public void UpdateLabel()
    {
        int remaining = Mathf.Max(0, PlayerPrefsWrapper.GetInt("SMOKE", 0) - PlayerPrefsWrapper.GetInt("ConsumedSmoke"));

        var countLabel = GameObject.Find("SmokeCount");
        if (countLabel != null)
        {
            countLabel.GetComponent<UILabel>().text = remaining.ToString();
        }
    }

    /// <summary>
    /// The chosen colours go on this button's preview and on the smoke of the car shown.
    /// </summary>
    public void SettyresColor(Color[] colors)
    {
        if (preview != null)
        {
            preview.colors = colors;
        }
        CarSmoke[] smokes = FindObjectsOfType<CarSmoke>();
        for (int i = 0; i < smokes.Length; i++)
        {
            smokes[i].colors = colors;
        }
    }
}

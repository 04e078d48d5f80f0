/*
 * Opens the NOS purchase screen on click and shows the remaining NOS count in the label named
 * "NosCount".
 */
using UnityEngine;

public class BuyNos : MonoBehaviour
{
    public GameObject cameraObj;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        // Clicks do nothing while a garage director instance exists.
        if (DirectorGarage.instance != null)
            return;

        Debug.Log("Show Buy nos gui");

        if (cameraObj)
            cameraObj.SendMessage("ShowBuyNosGUI");
    }

    public void UpdateLabel()
    {
        int totalNos = PlayerPrefsWrapper.GetInt("NOS", 0);
        int consumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos");

        // Remaining is the total minus the consumed count, clamped at zero. For example, 3 bought
        // and 5 consumed shows 0.
        int remainingNos = totalNos - consumedNos;
        if (remainingNos < 0)
            remainingNos = 0;

        var nosCountLabel = GameObject.Find("NosCount");
        if (nosCountLabel != null)
        {
            nosCountLabel.GetComponent<UILabel>().text = remainingNos.ToString();
        }
    }
}

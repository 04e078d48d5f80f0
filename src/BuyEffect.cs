using UnityEngine;

/// <summary>
/// The garage's effect button: shows how many effects are left ("EffectCount"), opens the effect
/// shop and shows the effect picked on its "EffectName" label.
/// </summary>
public class BuyEffect : MonoBehaviour
{
    public GameObject cameraObj;
    public UILabel effectName;

    void Start()
    {
        UpdateLabel();
        SetEffect(EncryptedPlayerPrefs.GetString("EffectPrefab", "TNT"));
    }

    void OnClick()
    {
        // Clicks are ignored while a DirectorGarage instance exists.
        if (DirectorGarage.instance != null)
            return;

        if (cameraObj)
            cameraObj.SendMessage("ShowBuyEffectGUI", SendMessageOptions.DontRequireReceiver);
    }

    public void UpdateLabel()
    {
        int remaining = Mathf.Max(0, PlayerPrefsWrapper.GetInt("EFFECT") - PlayerPrefsWrapper.GetInt("ConsumedEffect"));

        var countLabel = GameObject.Find("EffectCount");
        if (countLabel != null)
        {
            countLabel.GetComponent<UILabel>().text = remaining.ToString();
        }
    }

    public void SetEffect(string effect)
    {
        if (effectName == null)
        {
            effectName = utiles.findChildByName<UILabel>(transform, "EffectName", false);
        }
        if (effectName != null)
        {
            effectName.text = effect;
        }
    }
}

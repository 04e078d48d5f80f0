using UnityEngine;

/// <summary>
/// The helmet shop. UnlockHelmets unlocks ("&lt;helmet&gt;_locked_status" false) each helmet the
/// verification server has a receipt for; UpdateMarket refreshes the shop's buttons.
/// </summary>
public class AvatarMarket : MonoBehaviour
{
	public static AvatarMarket instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static void UnlockHelmets()
	{
		foreach (string helmet in InAppProducts._nonConsumablesHelmetsIdentifiers)
		{
			string productId = helmet;
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				productId = "dws_" + helmet;
			if (InAppRecieptManager.Instance.GetPurchasedItemByKey(productId) != null)
				PlayerPrefsWrapper.SetString(helmet + "_locked_status", "false");
		}
		if (instance != null)
			instance.UpdateMarket();
	}

	public void UpdateMarket()
	{
		foreach (CarButton b in GetComponentsInChildren<CarButton>(true))
			b.setInfo();
	}
}

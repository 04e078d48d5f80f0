using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Asks the verification server which rewards the player has won (get_rewards.jsp) and, when there
/// are any, shows checkRewardsButton; a click opens the "claim_reward" screen (RewardClaimGui) with
/// them. Consumable rewards of one kind ("nos_5", "nos_10"...) are merged into one claim whose count
/// is their sum; every other reward is claimed on its own.
/// </summary>
public class RewardsChecker : MonoBehaviour
{
	public GameObject checkRewardsButton;
	public ToggleUnlockButton unlockToggleButton;
	public UIGridSelected carsGrid;

	public const string ClaimPrefab = "claim_reward";

	/// <summary>
	/// A won competition: its id, picture and message, and the products the player may choose from.
	/// </summary>
	public class Reward
	{
		public long ID;
		public string ImageURL = string.Empty;
		public string Message = string.Empty;
		public List<string> Rewards = new List<string>();
	}

	/// <summary>
	/// Rewards claimed together: type is the kind ("nos", "smoke", "effect", or the product of a
	/// single reward) and count the amount they add up to.
	/// </summary>
	public class MergedReward
	{
		public List<Reward> Merged = new List<Reward>();
		public int count;
		public string type = string.Empty;

		public int[] GetIdsArray()
		{
			int[] ids = new int[Merged.Count];
			for (int i = 0; i < Merged.Count; i++)
				ids[i] = (int)Merged[i].ID;
			return ids;
		}

		public string[] GetProducts()
		{
			string[] products = new string[Merged.Count];
			for (int i = 0; i < Merged.Count; i++)
				products[i] = Merged[i].Rewards.Count > 0 ? Merged[i].Rewards[0] : string.Empty;
			return products;
		}
	}

	public class RewardsReply
	{
		public List<Reward> Rewards = new List<Reward>();
		public string Error;
	}

	public List<MergedReward> rewards = new List<MergedReward>();

	void Start()
	{
		if (checkRewardsButton != null)
			checkRewardsButton.SetActive(false);
		StartCoroutine(CheckRewards());
	}

	public IEnumerator CheckRewards()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_rewards.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("RewardsChecker : " + www.error);
			yield break;
		}
		RewardsReply reply = null;
		try
		{
			reply = JsonMapper.ToObject<RewardsReply>(www.text);
		}
		catch (Exception e)
		{
			Debug.LogError("RewardsChecker : " + e.Message);
		}
		if (reply == null || !string.IsNullOrEmpty(reply.Error) || reply.Rewards == null)
			yield break;
		rewards = Merge(reply.Rewards);
		if (checkRewardsButton != null)
			checkRewardsButton.SetActive(rewards.Count > 0);
	}

	/// <summary>
	/// Single-product consumable rewards ("kind_amount" with kind nos, smoke or effect, any prefix
	/// such as "dws_" kept) are summed per kind; the others stay one claim each.
	/// </summary>
	public static List<MergedReward> Merge(List<Reward> won)
	{
		List<MergedReward> merged = new List<MergedReward>();
		foreach (Reward r in won)
		{
			string kind;
			int amount;
			if (r.Rewards != null && r.Rewards.Count == 1 && consumable(r.Rewards[0], out kind, out amount))
			{
				MergedReward m = merged.Find(x => x.type == kind);
				if (m == null)
				{
					m = new MergedReward() { type = kind };
					merged.Add(m);
				}
				m.Merged.Add(r);
				m.count += amount;
			}
			else
			{
				MergedReward m = new MergedReward() { count = 1 };
				m.type = r.Rewards != null && r.Rewards.Count > 0 ? r.Rewards[0] : string.Empty;
				m.Merged.Add(r);
				merged.Add(m);
			}
		}
		return merged;
	}

	static bool consumable(string product, out string kind, out int amount)
	{
		kind = string.Empty;
		amount = 0;
		int cut = product.LastIndexOf('_');
		if (cut <= 0 || !int.TryParse(product.Substring(cut + 1), out amount))
			return false;
		kind = product.Substring(0, cut).ToLower();
		string bare = kind.Replace("dws_", string.Empty);
		return bare == "nos" || bare == "smoke" || bare == "effect";
	}

	void OnClick()
	{
		ShowRewards();
	}

	public void ShowRewards()
	{
		if (rewards.Count == 0)
			return;
		ToggleUnlockButton unlock = unlockToggleButton != null ? unlockToggleButton : ToggleUnlockButton.Instance;
		ShowClaim(rewards, unlock, carsGrid);
	}

	/// <summary>
	/// Opens the claim screen for the first of the rewards (it goes on to the next after a claim).
	/// </summary>
	public static void ShowClaim(List<MergedReward> rewards, ToggleUnlockButton unlock, UIGridSelected grid)
	{
		GameObject prefab = Resources.Load(ClaimPrefab, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("can not find prefab : " + ClaimPrefab + " in resources folder");
			return;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = ClaimPrefab;
		RewardClaimGui gui = go.GetComponentInChildren<RewardClaimGui>();
		if (gui == null)
		{
			Debug.LogError(ClaimPrefab + " has no RewardClaimGui");
			Destroy(go);
			return;
		}
		gui.Rewards = rewards;
		gui.unlockToggleButton = unlock;
		if (grid != null)
			gui.carsGrid = grid;
		GuiManager.SetGui(go, string.Empty);
		gui.Initialize();
	}
}

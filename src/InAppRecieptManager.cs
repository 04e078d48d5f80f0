using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The purchase receipts and the session tokens, both checked by the verification server
/// (ConfigFile.InAppVerificationServer):
/// - the receipts of the store purchases are kept (per user) and sent to verify_reciepts.jsp; what
///   the server has verified (also fetched with get_purchased_products.jsp) is what unlocks cars;
/// - get_consumable.jsp gives the bought NOS, smoke and effect totals and the Soccer Arena;
/// - get_token.jsp gives the session token that online play needs, and verify_token.jsp checks
///   another player's token (a token that is not valid is refused).
/// </summary>
public class InAppRecieptManager : MonoBehaviour
{
	public static bool IsInAppVerificationEnabled = true;

	/// <summary>
	/// The device's push notification token, empty while there is none.
	/// </summary>
	public static string PushToken = string.Empty;

	static InAppRecieptManager instance;

	/// <summary>
	/// The purchased receipts loaded for the current user; null makes them load again.
	/// </summary>
	public InAppReciepts reciepts;

	private InAppReciepts verified;
	private string verifiedUser;

	static Action listOfProductsCompleted;
	static Action verificationCompleted;

	public static InAppRecieptManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(InAppRecieptManager)) as InAppRecieptManager;
				if (instance == null)
				{
					GameObject go = new GameObject("InAppRecieptManager");
					instance = go.AddComponent<InAppRecieptManager>();
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public static void setListOfProductsCompletedDelegate(Action onDone)
	{
		listOfProductsCompleted = onDone;
	}

	public static void setVerficationCompletedDelegate(Action onDone)
	{
		verificationCompleted = onDone;
	}

	static void call(ref Action action)
	{
		Action a = action;
		action = null;
		if (a != null)
			a();
	}

	#region stored receipts

	static string purchasedKey { get { return "PurchasedReciepts_" + ConfigFile.UserId; } }
	static string verifiedKey { get { return "VerifiedReciepts_" + ConfigFile.UserId; } }

	static InAppReciepts load(string key)
	{
		string json = EncryptedPlayerPrefs.GetString(key, string.Empty);
		InAppReciepts r = null;
		if (!string.IsNullOrEmpty(json))
		{
			try
			{
				r = JsonMapper.ToObject<InAppReciepts>(json);
			}
			catch (Exception e)
			{
				Debug.LogError("InAppRecieptManager : bad saved receipts " + e.Message);
			}
		}
		if (r == null)
			r = new InAppReciepts();
		if (r.Reciepts == null)
			r.Reciepts = new List<InAppRecieptV1>();
		return r;
	}

	static void save(string key, InAppReciepts r)
	{
		EncryptedPlayerPrefs.SetString(key, JsonMapper.ToJson(r));
		EncryptedPlayerPrefs.Save();
	}

	/// <summary>
	/// The receipts of the purchases made on this device (never null).
	/// </summary>
	public InAppReciepts GetPurchasedReciepts()
	{
		if (reciepts == null)
			reciepts = load(purchasedKey);
		return reciepts;
	}

	public void SavePurchasedReciepts(InAppReciepts r)
	{
		reciepts = r ?? new InAppReciepts() { Reciepts = new List<InAppRecieptV1>() };
		if (reciepts.Reciepts == null)
			reciepts.Reciepts = new List<InAppRecieptV1>();
		save(purchasedKey, reciepts);
	}

	/// <summary>
	/// The receipts the server has verified for this user, or null when it has verified none.
	/// </summary>
	public InAppReciepts GetVerifiedReciepts()
	{
		if (verified == null || verifiedUser != ConfigFile.UserId)
		{
			verified = load(verifiedKey);
			verifiedUser = ConfigFile.UserId;
		}
		return verified.Reciepts.Count > 0 ? verified : null;
	}

	/// <summary>
	/// The verified receipt of the product (case ignored), or null.
	/// </summary>
	public InAppRecieptV1 GetPurchasedItemByKey(string productId)
	{
		InAppReciepts v = GetVerifiedReciepts();
		if (v == null || productId == null)
			return null;
		return v.Reciepts.Find(x => x.ProductID != null && string.Equals(x.ProductID, productId, StringComparison.OrdinalIgnoreCase));
	}

	void setVerified(List<InAppRecieptV1> products)
	{
		verified = new InAppReciepts() { Reciepts = products ?? new List<InAppRecieptV1>() };
		verifiedUser = ConfigFile.UserId;
		save(verifiedKey, verified);
	}

	#endregion

	#region server

	static WWWForm userForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		return form;
	}

	/// <summary>
	/// A failure to reach the server, as opposed to an HTTP status ("404 Not Found").
	/// </summary>
	static bool unreachable(string error)
	{
		return !string.IsNullOrEmpty(error) && !char.IsDigit(error[0]);
	}

	static T parse<T>(WWW www, out string error) where T : class
	{
		error = www.error;
		if (!string.IsNullOrEmpty(error))
			return null;
		try
		{
			return JsonMapper.ToObject<T>(www.text);
		}
		catch (Exception e)
		{
			error = e.Message;
			return null;
		}
	}

	/// <summary>
	/// Fetches the products the server has verified for this user; the list-of-products delegate
	/// runs when the reply is in.
	/// </summary>
	public IEnumerator GetListOfCars()
	{
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_purchased_products.jsp", userForm());
		yield return www;
		string error;
		VerificationReply reply = parse<VerificationReply>(www, out error);
		if (reply != null && string.IsNullOrEmpty(reply.Error))
			setVerified(reply.Products);
		else
			Debug.LogError("GetListOfCars : " + (reply != null ? reply.Error : error));
		call(ref listOfProductsCompleted);
	}

	/// <summary>
	/// Sends the purchased receipts; each keeps the status and message the server gives it, and the
	/// verified ones replace the verified list. The verification delegate runs when the reply is in.
	/// </summary>
	public IEnumerator VerifyRecieptsToServer()
	{
		InAppReciepts purchased = GetPurchasedReciepts();
		WWWForm form = userForm();
		form.AddField("reciepts", JsonMapper.ToJson(purchased));
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "verify_reciepts.jsp", form);
		yield return www;
		string error;
		VerificationReply reply = parse<VerificationReply>(www, out error);
		if (reply != null && string.IsNullOrEmpty(reply.Error))
		{
			List<InAppRecieptV1> products = reply.Products ?? new List<InAppRecieptV1>();
			foreach (InAppRecieptV1 p in products)
			{
				InAppRecieptV1 mine = purchased.Reciepts.Find(x => x.ProductID != null && string.Equals(x.ProductID, p.ProductID, StringComparison.OrdinalIgnoreCase));
				if (mine != null)
				{
					mine.Status = p.Status;
					mine.Message = p.Message;
				}
			}
			SavePurchasedReciepts(purchased);
			setVerified(products);
		}
		else
		{
			Debug.LogError("VerifyRecieptsToServer : " + (reply != null ? reply.Error : error));
		}
		call(ref verificationCompleted);
	}

	/// <summary>
	/// Fetches the consumables bought. "IsServerOn" records whether the server answered (purchases
	/// wait for it). The NOS, smoke and effect totals never go below what the player already has.
	/// </summary>
	public IEnumerator GetConsumable()
	{
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_consumable.jsp", userForm());
		yield return www;
		string error;
		ConsumableReturn reply = parse<ConsumableReturn>(www, out error);
		if (reply == null || !string.IsNullOrEmpty(reply.Error))
		{
			EncryptedPlayerPrefs.SetString("IsServerOn", unreachable(error) || reply == null ? "false" : "true");
			Debug.LogError("GetConsumable : " + (reply != null ? reply.Error : error));
			yield break;
		}
		EncryptedPlayerPrefs.SetString("IsServerOn", "true");
		PlayerPrefsWrapper.SetInt("NOS", Mathf.Max(PlayerPrefsWrapper.GetInt("NOS", 0), reply.Nos));
		PlayerPrefsWrapper.SetInt("SMOKE", Mathf.Max(PlayerPrefsWrapper.GetInt("SMOKE", 0), reply.Smoke));
		PlayerPrefsWrapper.SetInt("EFFECT", Mathf.Max(PlayerPrefsWrapper.GetInt("EFFECT", 0), reply.Effect));
		ToggleUnlockButton.SoccerArena = reply.SoccerArena > 0;
		if (!reply.EnableAds)
			AdManager.IsAdsEnabled = false;
		PlayerPrefsWrapper.Save();
	}

	/// <summary>
	/// Asks a session token for online play (for the car, when given) and sends receiver the
	/// TokenReply with method; Error is "offline" when the server can not be reached.
	/// </summary>
	public static void GiveMeToken(GameObject receiver, string method, string car)
	{
		Instance.StartCoroutine(Instance.giveMeToken(receiver, method, car));
	}

	IEnumerator giveMeToken(GameObject receiver, string method, string car)
	{
		WWWForm form = userForm();
		form.AddField("car", car ?? string.Empty);
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_token.jsp", form);
		yield return www;
		string error;
		TokenReply reply = parse<TokenReply>(www, out error);
		if (reply == null)
			reply = new TokenReply() { Error = unreachable(error) ? "offline" : error };
		else if (string.IsNullOrEmpty(reply.Error) && string.IsNullOrEmpty(reply.Token))
			reply.Error = "no token";
		if (receiver != null)
			receiver.SendMessage(method, reply, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Checks another player's token and car; receiver gets a TokenVerifyReply (param: the player)
	/// with method. A token the server does not find valid comes back with an error.
	/// </summary>
	public static void VerifyThisToken(GameObject receiver, string method, object player, TokenInput input)
	{
		Instance.StartCoroutine(Instance.verifyThisToken(receiver, method, player, input));
	}

	IEnumerator verifyThisToken(GameObject receiver, string method, object player, TokenInput input)
	{
		WWWForm form = userForm();
		form.AddField("token", input != null && input.Token != null ? input.Token : string.Empty);
		form.AddField("car", input != null && input.Car != null ? input.Car : string.Empty);
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "verify_token.jsp", form);
		yield return www;
		string error;
		TokenVerify verify = parse<TokenVerify>(www, out error);
		if (verify == null)
			verify = new TokenVerify() { Token = input != null ? input.Token : null, Error = error };
		else if (string.IsNullOrEmpty(verify.Error) && verify.Valid == 0)
			verify.Error = "invalid token";
		if (receiver != null)
			receiver.SendMessage(method, new TokenVerifyReply() { Token = verify, param = player }, SendMessageOptions.DontRequireReceiver);
	}

	#endregion
}

/*
 * Shows either the login label or the logout label, depending on whether Social.localUser is
 * authenticated, and signs in or out on click. Awake stores this component in the static Instance.
 * Start finds any unassigned child references by name, sets the icon, applies the state and
 * subscribes SetLoginState to NetworkChecker.SignInCallBack. OnDestroy removes that subscription.
 */
using UnityEngine;

public class LogOut : MonoBehaviour {

	public UILabel loginLabel;
	public UILabel logoutLabel;
	public UITextureDynamic icon;
	public static LogOut Instance=null;
	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		if (loginLabel == null)
		{
			loginLabel = utiles.findChildByName<UILabel>((MonoBehaviour)Instance, "Login");
		}
		if (logoutLabel == null)
		{
			logoutLabel = utiles.findChildByName<UILabel>((MonoBehaviour)Instance, "Logout");
		}
		
		if (icon == null)
		{
			icon = utiles.findChildByName<UITextureDynamic>((MonoBehaviour)Instance, "icon");
		}
		icon.File="googleplay";
		SetLoginState ();
		NetworkChecker.SignInCallBack+=SetLoginState;

	}

	private bool state=true;
	void OnDestroy()
	{
		NetworkChecker.SignInCallBack-=SetLoginState;
	}
	
	void SetLoginState()
	{
		if (loginLabel == null)
			{
				loginLabel = utiles.findChildByName<UILabel>((MonoBehaviour)Instance, "Login");
			}
		if (logoutLabel == null)
			{
				logoutLabel = utiles.findChildByName<UILabel>((MonoBehaviour)Instance, "Logout");
			}
		// Exactly one of the two labels is active at a time, chosen by the authentication flag.
		loginLabel.gameObject.SetActive(!Social.localUser.authenticated);
		logoutLabel.gameObject.SetActive(Social.localUser.authenticated);

	}

	void OnClick()
	{
		Debug.Log("LoginState now : "+ Social.localUser.authenticated);
		// Sign-in is skipped when NetworkChecker.Instance is absent; sign-out calls it directly.
		if (!Social.localUser.authenticated)
		{
			if(NetworkChecker.Instance)
			{
				NetworkChecker.Instance.SignIn();
			}

		}
		else
		{
			NetworkChecker.Instance.SignOut();
		}

	}
}

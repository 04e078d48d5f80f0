// The start: the CD key screen (build index 0), the splash scene that holds NetworkChecker and InternetReachableChecker,
// and the garage's sign-in and email buttons (LogOut, EnterEmailChecker).
using UnityEngine;

public static partial class Scenes
{
    [Scene("SplashScene")]
    static void Splash()
    {
        new GameObject("NetworkChecker", typeof(NetworkChecker));
        new GameObject("InternetReachableChecker", typeof(InternetReachableChecker));
    }

    /// <summary>enterCDKey on the OK button reads the key input's label; the wrong-answer label plays its animation.</summary>
    [Scene("CDKey")]
    static void CDKey()
    {
        var panel = Make.Obj("CDKey", Make.UiRoot());
        UIInput key = Make.Input("Key", panel);
        UILabel wrong = Make.Label("WrongAnswer", panel, "Wrong CD key");
        wrong.gameObject.AddComponent<UILabelDynamic>();
        wrong.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "WrongAnswer", length = 1f }, "WrongAnswer");
        var check = Make.Button("OK", panel, typeof(enterCDKey)).GetComponent<enterCDKey>();
        check.cdkeylabel = key.GetComponentInChildren<UILabel>();
        check.wrongAnswer = wrong;
    }

    /// <summary>The main menu's sign-in/sign-out button and the button (to the competitions) that asks for sign-in and an email.</summary>
    [SceneAddon("MainmenuGarage"), SceneAddon("MainMenuBurjAlArab"), SceneAddon("MainmenuAirplane"), SceneAddon("MainmenuSoccer")]
    static void SignInButtons()
    {
        GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
        var signIn = Make.Obj("SignIn", root, typeof(BoxCollider), typeof(LogOut));
        Make.Label("Login", signIn, "Sign in");
        Make.Label("Logout", signIn, "Sign out");
        Make.Obj("icon", signIn, typeof(UITexture), typeof(UITextureDynamic)).GetComponent<UITextureDynamic>().File = "googleplay";
        Make.Button("EnterEmail", root, typeof(EnterEmailChecker)).GetComponent<EnterEmailChecker>().command = "CompetitionBoard";
    }
}

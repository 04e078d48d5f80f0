// The splash's prefabs: the splash ad ("Ad" with "AdGui" holding AdSplash) and the update prompt ("UpdateGUI").
using UnityEngine;

public static partial class Prefabs
{
    [Prefab("Ad")]
    static GameObject Ad()
    {
        var ad = Make.Obj("Ad", null);
        var splash = Make.Obj("AdGui", ad, typeof(BoxCollider), typeof(AdSplash)).GetComponent<AdSplash>();
        splash.label = Make.Label("Text", splash.gameObject);
        splash.image = Make.Add<UITexture>("Image", splash.gameObject);
        return ad;
    }

    /// <summary>NetworkChecker.CreateGUI shows "CheckUpdateGUI" (with the UpdateGame button) or "SigninRequired".</summary>
    [Prefab("UpdateGUI")]
    static GameObject UpdateGui()
    {
        var gui = Make.Obj("UpdateGUI", null);
        var check = Make.Obj("CheckUpdateGUI", gui);
        Make.Label("Message", check, "A new version is available. Please update the game.");
        Make.Button("Update", check, typeof(UpdateGame));
        Make.Label("Message", Make.Obj("SigninRequired", gui), "Please sign in to continue.");
        return gui;
    }
}

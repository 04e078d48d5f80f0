// The scripts on cars, cameras and scenery, photo mode, video recording, controllers, reminders and crash reporting,
// added to the scenes other areas build ([SceneAddon]): only the objects and references these scripts bind.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The start's services that live across scenes: reminder notifications and crash reporting.</summary>
    [SceneAddon("SplashScene")]
    static void StartServices()
    {
        new GameObject("LocalNotificationWrapper", typeof(LocalNotificationWrapper));
        new GameObject("CrashLog", typeof(CrashLog));
    }
}

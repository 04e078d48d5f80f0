// The splash scene: the object that holds NetworkChecker.
using UnityEngine;

public static partial class Scenes
{
    [Scene("SplashScene")]
    static void Splash()
    {
        new GameObject("NetworkChecker", typeof(NetworkChecker));
    }
}

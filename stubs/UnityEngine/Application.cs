// Stand-in for UnityEngine.Application (and RuntimePlatform, NetworkReachability, SystemLanguage, iPhoneSettings):
// paths, platform facts, and level loading handed to the runtime (Engine), which has the host build the scene.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
    }

    public sealed partial class Application
    {
        // The last address OpenURL was given (the host and tests read it; nothing is opened).
        public static string lastOpenedURL { get; private set; }

        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        // Settable so a test can play another platform or an offline device.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The saved-data folder: environment variable GAME_DATA_DIR, else a folder under the user's temp dir.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "drift-game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        // The language of the user's culture, English when it names none.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                SystemLanguage lang;
                return Enum.TryParse(name, out lang) ? lang : SystemLanguage.English;
            }
        }

        public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
        public static int loadedLevel { get { return Engine.LoadedLevel; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.Levels.Count) Debug.LogError("Application.LoadLevel: level index " + index + " is out of range");
            else Engine.LoadLevel(index);
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public enum iPhoneNetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaWiFiNetwork = 2 }

    public sealed partial class iPhoneSettings
    {
        public static iPhoneNetworkReachability internetReachability { get { return (iPhoneNetworkReachability)(int)Application.internetReachability; } }
    }
}

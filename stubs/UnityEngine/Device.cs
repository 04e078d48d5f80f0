// Stand-in for UnityEngine.Screen, SystemInfo, DeviceType, QualitySettings and Handheld: facts about this machine
// (the screen size is the host's; nothing is drawn and nothing vibrates).
using System;

namespace UnityEngine
{
    public sealed partial class Screen
    {
        // Settable by the host and tests; 1280x720 unless told otherwise.
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public sealed partial class SystemInfo
    {
        // A stable id for this machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Replace("-", "").ToLowerInvariant();
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public sealed partial class QualitySettings
    {
        public static float lodBias { get; set; } = 1f;
    }

    public sealed partial class Handheld
    {
        public static void Vibrate() { }
    }
}

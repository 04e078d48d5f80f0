/*
 * Keeps its object alive across scene loads and starts crash reporting in Awake.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class CrashLog : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        CrashReporting.Init("YOUR_CRASHLOG_APP_ID", string.Empty, string.Empty);
    }
}

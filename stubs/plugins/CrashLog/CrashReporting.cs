// Stands in for Unity's CrashLog service client (UnityEngine.CrashLog.CrashReporting) that CrashLog.cs starts.
// There is no crash service here: Init records the app id and from then on writes each unhandled exception of
// the process to the log.
using System;

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static string AppId { get; private set; }
		public static bool IsInitialized { get; private set; }

		public static void Init(string appId, string version, string userId)
		{
			AppId = appId;
			if (IsInitialized) return;
			IsInitialized = true;
			AppDomain.CurrentDomain.UnhandledException += (s, e) => Debug.LogError("CrashReporting: " + e.ExceptionObject);
		}
	}
}

// Stand-in for UnityEngine.Debug (log to the console; line drawing is a no-op outside the editor),
// written from the game's calls.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		/// <summary>Where the log goes; the host or a test may point it elsewhere.</summary>
		public static System.IO.TextWriter output = Console.Out;

		static void Write(string kind, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (context != null) text += " (" + context + ")";
			lock (typeof(Debug)) output.WriteLine(kind + text);
		}

		public static void Log(object message) { Write("", message, null); }
		public static void Log(object message, Object context) { Write("", message, context); }
		public static void LogWarning(object message) { Write("Warning: ", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
		public static void LogError(object message) { Write("Error: ", message, null); }
		public static void LogError(object message, Object context) { Write("Error: ", message, context); }
		public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, context); }

		// Rays are drawn only in the editor's scene view: nothing to do here.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}
}

// Stand-in for UnityEngine.Time: the clock the engine stand-in's frame loop advances.
namespace UnityEngine
{
    public sealed partial class Time
    {
        static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This is not smoothed here, unlike Unity's averaged value.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This is the same as time here, while Unity steps it by fixedDeltaTime.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float realtimeSinceStartup { get; internal set; }
        public static float unscaledTime { get { return realtimeSinceStartup; } }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
        public static float maximumDeltaTime { get; set; } = 0.3333f;
    }
}

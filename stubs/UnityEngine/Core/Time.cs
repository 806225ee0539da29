// Stand-in for UnityEngine.Time (Unity's engine is not available here): advances a fixed step each frame of the host loop.
namespace UnityEngine
{
    public static class Time
    {
        public const float step = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = step;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = step; unscaledTime += step;
            deltaTime = step * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}

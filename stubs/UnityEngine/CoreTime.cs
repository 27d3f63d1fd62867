// Stand-in for Unity's engine core: UnityEngine.Time, simulated (advanced only by EngineHost.Frame, never the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static double scaled;
        public static float time => (float)scaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Unlike Unity's, this deltaTime has no Time.maximumDeltaTime cap.
            deltaTime = dt * timeScale;
            scaled += deltaTime;
        }
        internal static void Reset()
        {
            scaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

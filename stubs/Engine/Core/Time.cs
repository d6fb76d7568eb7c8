// Plain stand-in for the engine's UnityEngine.Time, written from the scripts' calls. Time is virtual:
// it advances only by the steps StandInHost.RunFrame is given.
namespace UnityEngine
{
    public static class Time
    {
        private static float scaledTime;
        private static float scaledDelta;
        private static float fixedTimeValue;
        private static bool inFixedStep;

        /// <summary>Game time of this frame (of this fixed step inside FixedUpdate).</summary>
        public static float time => inFixedStep ? fixedTimeValue : scaledTime;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup => unscaledTime;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledTime += delta;
            scaledDelta = delta * timeScale;
            scaledTime += scaledDelta;
        }

        internal static void BeginFixedStep()
        {
            fixedTimeValue += fixedDeltaTime;
            inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void Reset()
        {
            scaledTime = 0f;
            scaledDelta = 0f;
            fixedTimeValue = 0f;
            inFixedStep = false;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

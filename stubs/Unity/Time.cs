// Stand-in for UnityEngine.Time: frame clock driven by Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        static double levelLoad;
        static float scale = 1;

        public static float time => (float)timeD;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeSinceLevelLoad => (float)(timeD - levelLoad);
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0 ? 0 : value;
        }

        internal static void BeginFrame(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            // Unity caps deltaTime at Time.maximumDeltaTime, but this stub applies any frame
            // length without a cap.
            deltaTime = frame * scale;
            timeD += deltaTime;
        }

        internal static void LevelLoaded() => levelLoad = timeD;

        internal static void Reset()
        {
            timeD = levelLoad = 0;
            scale = 1;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
        }
    }
}

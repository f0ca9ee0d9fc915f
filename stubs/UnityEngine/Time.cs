// Stand-in for the Unity engine's Time and Input (a game clock of 1/60 s frames; pointer and keys given by the program through EngineHost).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double scaled;
        internal static double unscaled;
        internal static double fixedScaled;
        internal static float delta;
        internal static bool inFixed;
        private static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float time => (float)(inFixed ? fixedScaled : scaled);
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        /// <summary>
        /// Follows the game clock built from frame times rather than wall-clock time, unlike
        /// Unity's realtimeSinceStartup.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => EngineHost.frameCount;

        internal static void Advance()
        {
            delta = EngineHost.FrameTime * scale;
            scaled += delta;
            unscaled += EngineHost.FrameTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = fixedScaled = 0.0;
            delta = 0f;
            inFixed = false;
            scale = 1f;
        }
    }

    public static class Input
    {
        private static Vector3 mouse;
        private static bool pendingDown, pendingUp, down, up, held;
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only the left button (0) is tracked, so other buttons always read false here, while
        /// Unity reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Move(Vector3 p) => mouse = p;
        internal static void Down(Vector3 p) { mouse = p; pendingDown = true; held = true; }
        internal static void Up(Vector3 p) { mouse = p; pendingUp = true; held = false; }
        internal static void Key(KeyCode k) => pendingKeys.Add(k);

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            pendingDown = pendingUp = held = false;
            pendingKeys.Clear();
            mouse = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}

// Stand-in for the Unity engine: input set by the host (joystick axes, mouse, buttons) and the headset's rotation.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];
        static readonly bool[] held = new bool[3], last = new bool[3], down = new bool[3], up = new bool[3];
        static HashSet<string> pressed = new HashSet<string>(), now = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>
        /// An axis name that was never set gives 0 in this stub, while Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static string[] GetJoystickNames() => (string[])joysticks.Clone();
        public static void SetJoystickNames(params string[] names) { joysticks = names ?? new string[0]; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static void SetMouseButton(int button, bool held) { Input.held[button] = held; }
        /// <summary>
        /// An unknown button name gives false here, where Unity throws.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => now.Contains(buttonName);
        public static void PressButton(string name) { pressed.Add(name); }

        // at the start of each frame: mouse down/up from the change since the last frame; pressed buttons go down for this frame
        internal static void Next()
        {
            for (int i = 0; i < 3; i++) { down[i] = held[i] && !last[i]; up[i] = !held[i] && last[i]; last[i] = held[i]; }
            (now, pressed) = (pressed, now);
            pressed.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            joysticks = new string[0];
            for (int i = 0; i < 3; i++) held[i] = last[i] = down[i] = up[i] = false;
            pressed.Clear(); now.Clear();
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine.VR
{
    public enum VRNode { Head }

    public static class InputTracking
    {
        static readonly Dictionary<VRNode, Quaternion> rotations = new Dictionary<VRNode, Quaternion>();
        public static Quaternion GetLocalRotation(VRNode node) => rotations.TryGetValue(node, out Quaternion q) ? q : Quaternion.identity;
        public static void SetLocalRotation(VRNode node, Quaternion rotation) { rotations[node] = rotation; }
        internal static void Clear() { rotations.Clear(); }
    }
}

// Stand-in for the engine's Standard Assets, which can't be had here: AutoCam, which follows its target's
// position while enabled, and CrossPlatformInputManager's virtual buttons and axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        [SerializeField]
        Transform m_Target;

        public void SetTarget(Transform newTransform) => m_Target = newTransform;

        void Update()
        {
            // Jumps straight to the target's position and never turns, unlike the Standard Assets
            // AutoCam, which moves toward its target smoothly and turns to follow it.
            if (m_Target)
                transform.position = m_Target.position;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool ButtonExists(string name) => buttons.ContainsKey(name);
        public static void RegisterVirtualButton(VirtualButton button) => buttons[button.name] = button;
        public static void UnRegisterVirtualButton(string name) => buttons.Remove(name);
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out VirtualButton button) && button.pressedFrame == Time.frameCount - 1;

        // 0 until set.
        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
        public static void SetAxis(string name, float value) => axes[name] = value;

        public class VirtualButton
        {
            public readonly string name;
            internal int pressedFrame = -2;

            public VirtualButton(string name) { this.name = name; }

            // GetButtonDown is true in the frame after.
            public void Pressed() => pressedFrame = Time.frameCount;
        }
    }
}

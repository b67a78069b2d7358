// Stand-in for Unity Standard Assets CrossPlatformInput (virtual axes for touch controls), written from the calls src/ makes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        static CrossPlatformInputManager() { EngineHost.OnReset += () => axes.Clear(); }

        public static void RegisterVirtualAxis(VirtualAxis axis) { axes[axis.name] = axis; }

        public static void UnRegisterVirtualAxis(string name)
        {
            if (name != null) axes.Remove(name);
        }

        // Sets a virtual axis, creating it if it is not registered (as the mobile input does).
        public static void SetAxis(string name, float value)
        {
            if (!axes.TryGetValue(name, out var axis)) axes[name] = axis = new VirtualAxis(name);
            axis.Update(value);
        }

        // A virtual axis that is held away from zero wins; otherwise the engine's Input axis (what the Player feeds) answers.
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out var axis) && axis.GetValue != 0f) return axis.GetValue;
            return Input.GetAxis(name);
        }

        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);

        public class VirtualAxis
        {
            float _value;

            public string name { get; private set; }
            public bool matchWithInputManager { get; private set; }

            public VirtualAxis(string name) : this(name, true) { }

            public VirtualAxis(string name, bool matchToInputSettings)
            {
                this.name = name;
                matchWithInputManager = matchToInputSettings;
            }

            public void Update(float value) { _value = value; }

            public float GetValue => _value;

            // Unregisters this axis if it is still the one registered under its name.
            public void Remove()
            {
                if (axes.TryGetValue(name, out var current) && current == this) axes.Remove(name);
            }
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    // Screen-space fog effect; nothing is drawn here, the component only exists to be found and switched off.
    public class GlobalFog : MonoBehaviour
    {
    }
}

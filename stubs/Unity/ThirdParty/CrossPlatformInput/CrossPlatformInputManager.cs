// Stand-in for Unity Standard Assets' CrossPlatformInputManager: named virtual axes that one
// script registers and updates (the joystick, GameManager) and another reads (Controller).
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> VirtualAxes = new Dictionary<string, VirtualAxis>();

        /// <summary>Registers the axis under its name; a name can be registered only once (ArgumentException).</summary>
        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            VirtualAxes.Add(axis.name, axis);
        }

        /// <summary>The axis registered under that name, or null.</summary>
        public static VirtualAxis GetVirtualAxis(string name)
        {
            return VirtualAxes.GetValueOrDefault(name);
        }

        /// <summary>The value of the axis registered under that name, 0 when there is none.</summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return VirtualAxes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        }

        public class VirtualAxis
        {
            private float m_Value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public void Update(float value)
            {
                m_Value = value;
            }

            public float GetValue
            {
                get { return m_Value; }
            }
        }
    }
}

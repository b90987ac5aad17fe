// Stand-in for the AlienFX RGB lighting device and its LightFX SDK, not the device: it lights
// nothing, records the last colour and effect it was sent and logs `light: <effect> <colour>` when
// they change.
using UnityEngine;

namespace AlienFX
{
    public enum LightFXEffect
    {
        Color,
        Pulse,
        Morph,
    }

    public static class LightFX
    {
        public static bool Initialized { get; private set; }
        public static Color32 LastColor { get; private set; }
        public static LightFXEffect LastEffect { get; private set; }

        /// <summary>True when a device answers; the stand-in always does.</summary>
        public static bool Initialize()
        {
            Initialized = true;
            return true;
        }

        /// <summary>Lights every zone of the device; ignored before Initialize.</summary>
        public static void Light(Color32 color, LightFXEffect effect)
        {
            if (!Initialized)
                return;
            if (effect != LastEffect || !color.Equals(LastColor))
                Debug.Log("light: " + effect + " " + color);
            LastColor = color;
            LastEffect = effect;
        }
    }
}

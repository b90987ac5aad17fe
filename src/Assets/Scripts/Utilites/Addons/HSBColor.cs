using UnityEngine;

namespace Assets.Scripts.Utilites.Addons
{
    /// <summary>
    /// A colour as hue, saturation, brightness and alpha, each 0..1.
    /// </summary>
    public struct HSBColor
    {
        public float h;
        public float s;
        public float b;
        public float a;

        public HSBColor(float h, float s, float b, float a)
        {
            this.h = h;
            this.s = s;
            this.b = b;
            this.a = a;
        }

        public static HSBColor FromColor(Color color)
        {
            float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            float delta = max - min;

            float hue = 0f;
            if (delta > 0f)
            {
                if (max == color.r)
                {
                    hue = (color.g - color.b) / delta;
                    if (hue < 0f)
                    {
                        hue += 6f;
                    }
                }
                else if (max == color.g)
                {
                    hue = (color.b - color.r) / delta + 2f;
                }
                else
                {
                    hue = (color.r - color.g) / delta + 4f;
                }
                hue /= 6f;
            }

            float saturation = max > 0f ? delta / max : 0f;
            return new HSBColor(hue, saturation, max, color.a);
        }

        public static Color ToColor(HSBColor hsb)
        {
            float brightness = Mathf.Clamp(hsb.b, 0f, 1f);
            float saturation = Mathf.Clamp(hsb.s, 0f, 1f);
            if (saturation <= 0f)
            {
                return new Color(brightness, brightness, brightness, hsb.a);
            }

            float hue = hsb.h - Mathf.Floor(hsb.h);
            float sector = hue * 6f;
            int i = Mathf.FloorToInt(sector) % 6;
            float f = sector - Mathf.Floor(sector);
            float p = brightness * (1f - saturation);
            float q = brightness * (1f - saturation * f);
            float t = brightness * (1f - saturation * (1f - f));

            switch (i)
            {
                case 0: return new Color(brightness, t, p, hsb.a);
                case 1: return new Color(q, brightness, p, hsb.a);
                case 2: return new Color(p, brightness, t, hsb.a);
                case 3: return new Color(p, q, brightness, hsb.a);
                case 4: return new Color(t, p, brightness, hsb.a);
                default: return new Color(brightness, p, q, hsb.a);
            }
        }
    }
}

/*
 * Holds a colour as a hue in degrees, with saturation and value as fractions, and converts it to
 * and from WPF RGB colours. RGB2HSV backs the Color-taking constructor and Convert. HSV2RGB backs
 * both ToColor and the Color property, so those two always agree. Alpha is not carried, since
 * output colours are built with Color.FromRgb.
 */
using System;
using System.Linq;
using System.Windows.Media;


namespace ZentaTia.Control
{
    public struct HSVColor
    {
        public double Hue;
        public double Saturation;
        public double Value;
        /// <summary>
        /// Caps hue at 360 and saturation and value at 1 but sets no lower bound, so negative
        /// inputs are stored as given.
        /// </summary>
        public HSVColor(double H, double S, double V)
        {
            Hue = Math.Min(360, H);
            Saturation = Math.Min(1, S);
            Value = Math.Min(1, V);
        }

        public HSVColor(Color color)
        {
            HSVColor newColor = HSVColor.RGB2HSV(color);
            Hue = newColor.Hue;
            Saturation = newColor.Saturation;
            Value = newColor.Value;

        }

        public Color ToColor()
        {
            return HSVColor.HSV2RGB(this);
        }

        public static HSVColor Convert(Color color)
        {
            return HSVColor.RGB2HSV(color);

        }

        private static HSVColor RGB2HSV(Color color)
        {
            HSVColor value = new HSVColor();

            double max = Math.Max(Math.Max(color.R, color.G), color.B);
            double min = Math.Min(Math.Min(color.R, color.G), color.B);

            // Value is the largest channel scaled to 0..1. For (255, 128, 0) it is 1, saturation
            // is (255 - 0) / 255 = 1, and the red branch gives a hue of 60 * 128 / 255, about
            // 30.1.
            value.Value = max / 255.0;

            // Grey input, black included, has no hue, so hue and saturation are set to 0; this
            // also keeps a zero max out of the division below.
            if (max == min)
            {
                value.Hue = 0;
                value.Saturation = 0;
            }
            else
            {
                value.Saturation = (max - min) / max;
                value.Hue = 0;

                if (max == color.R)
                {
                    value.Hue = (60 * (double)(color.G - color.B) / (max - min));
                    // For (255, 0, 128) the hue comes out near -30.1 and is wrapped to near 329.9.
                    if (value.Hue < 0)
                    {
                        value.Hue += 360;
                    }
                }
                else if (max == color.G)
                {
                    value.Hue = 60 * (2 + (double)(color.B - color.R) / (max - min));
                    if (value.Hue < 0)
                    {
                        value.Hue += 360;
                    }
                }
                else if (max == color.B)
                {
                    value.Hue = 60 * (4 + (double)(color.R - color.G) / (max - min));
                    if (value.Hue < 0)
                    {
                        value.Hue += 360;
                    }
                }


            }

            return value;
        }

        public Color Color
        {
            get
            {
                return HSVColor.HSV2RGB(this);
            }
        }
        private static Color HSV2RGB(HSVColor hsv)
        {
            // Without this, 360 would land in sector 6 % 6 = 0 but with f = 6, pushing t and q out
            // of range.
            if (hsv.Hue == 360)
            {
                hsv.Hue = 0;
            }

            // h is the 60-degree sector and f the position inside it; p, q and t are the low,
            // falling and rising channels. For hue 30, S 1, V 1 this gives h 0, f 0.5, p 0, q and
            // t 127.5, so the result is (255, 127, 0), because byte casts truncate.
            int h = (int)Math.Floor(hsv.Hue / 60) % 6;
            double f = hsv.Hue / 60.0 - h;
            double p = hsv.Value * (1 - hsv.Saturation);
            double q = hsv.Value * (1 - f * hsv.Saturation);
            double t = hsv.Value * (1 - (1 - f) * hsv.Saturation);

            p *= 255; q *= 255; t *= 255;


            Color value = new Color();

            // A sector outside 0 to 5, as a negative hue gives, matches no case and returns the
            // default Color with every channel, alpha included, at zero.
            switch (h)
            {
                case 0:
                    value = Color.FromRgb((byte)(hsv.Value * 255), (byte)t, (byte)p);
                    break;
                case 1:
                    value = Color.FromRgb((byte)q, (byte)(hsv.Value * 255), (byte)p);
                    break;
                case 2:
                    value = Color.FromRgb((byte)p, (byte)(hsv.Value * 255), (byte)t);
                    break;
                case 3:
                    value = Color.FromRgb((byte)p, (byte)q, (byte)(hsv.Value * 255));
                    break;
                case 4:
                    value = Color.FromRgb((byte)t, (byte)p, (byte)(hsv.Value * 255));
                    break;
                case 5:
                    value = Color.FromRgb((byte)(hsv.Value * 255), (byte)p, (byte)q);
                    break;
            }

            return value;

        }

        public override string ToString()
        {
            return "HSV [H=" + Hue.ToString("F") + ", S=" + Saturation.ToString("F") + ",V=" + Value.ToString("F") + "]";
        }
    }
}

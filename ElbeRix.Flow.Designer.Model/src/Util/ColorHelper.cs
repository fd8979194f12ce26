/*
 * Colour helpers: an exact ARGB comparison, a choice of black or white text from background
 * brightness, and a string parse that returns a given default on failure.
 */
using System;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Model.Util
{
    public static class ColorHelper
    {
        public static Boolean AlmostEqual(Color color1, Color color2)
        {
            // All four channels must match exactly. Colours with equal ARGB compare equal even if
            // only one of them is named.
            return color1.A == color2.A
                && color1.R == color2.R
                && color1.G == color2.G
                && color1.B == color2.B;
        }

        public static Color CreateTextColor(this Color background)
        {
            Byte r = background.R;
            Byte g = background.G;
            Byte b = background.B;
            // Weighted brightness ranges from 0 to 255 and alpha is ignored. For example, yellow
            // (255,255,0) gives about 226, above 186, so black; blue (0,0,255) gives about 29, so
            // white.
            Double y = r * 0.299 + g * 0.587 + b * 0.114;
            return y > 186 ? Color.Black : Color.White;
        }

        public static Color ConvertToColor(this String colorStr, Color defaultColor)
        {
            ColorConverter converter = new ColorConverter();
            try
            {
                // A parse exception or a result that is not a Color returns defaultColor instead
                // of throwing.
                Object convertResult = converter.ConvertFromString(colorStr);

                if (convertResult is Color)
                {
                    return (Color)convertResult;
                }
                else
                {
                    return defaultColor;
                }
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }
    }
}

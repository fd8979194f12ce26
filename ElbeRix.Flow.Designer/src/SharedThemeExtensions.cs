/*
 * Converts between System.Drawing colors and the hex codes held by a SharedTheme. Index lookups
 * are left to the theme's hex-code extension methods, and ColorTranslator turns the codes into
 * colors and back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Designer
{
    public static class SharedThemeExtensions
    {
        public static int IndexForColorOrDefault(this SharedTheme sharedTheme, Color color, int defaultIndex)
        {
            // ToHtml gives a name, not #RRGGBB, for named colors such as Color.Red, and the hex
            // lookup receives that string.
            return sharedTheme.IndexForHexCodeOrDefault(ColorTranslator.ToHtml(color), defaultIndex);
        }

        public static Color ColorForIndexOrFirstOrEmpty(this SharedTheme sharedTheme, int index)
        {
            return ColorTranslator.FromHtml(sharedTheme.HexCodeForIndexOrFirstOrEmpty(index));
        }

        public static Color ColorForIndexOrEmpty(this SharedTheme sharedTheme, int index)
        {
            return ColorTranslator.FromHtml(sharedTheme.HexCodeForIndexOrEmpty(index));
        }

        public static List<Color> GetColors(this SharedTheme sharedTheme)
        {
            // A null theme gives an empty list instead of throwing.
            return sharedTheme?.ColorHexCodes.Select(ColorTranslator.FromHtml).ToList() ?? new List<Color>();
        }
    }
}

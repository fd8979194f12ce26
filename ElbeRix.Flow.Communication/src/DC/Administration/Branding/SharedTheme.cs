/*
 * A branding theme is an ordered list of hex color codes. Its lookups translate between a palette
 * index and its code, and they return empty text or a fallback index instead of throwing when an
 * entry is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Administration.Branding
{
    public class SharedTheme
    {
        public Guid Identifier { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>The built-in theme used when none is active.</summary>
        public static SharedTheme DefaultTheme => new SharedTheme
        {
            Name = "Default",
            IsDefault = true,
            ColorHexCodes = new List<string> { "#1E88E5", "#43A047", "#FB8C00", "#E53935", "#8E24AA", "#00ACC1", "#6D4C41", "#546E7A" }
        };

        public List<string> ColorHexCodes { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A null list, a negative index or an index past the end gives empty text; index 8 on the
        /// eight-color DefaultTheme gives "".
        /// </summary>
        public string HexCodeForIndexOrEmpty(int index) =>
            ColorHexCodes != null && index >= 0 && index < ColorHexCodes.Count ? ColorHexCodes[index] : string.Empty;

        public string HexCodeForIndexOrFirstOrEmpty(int index)
        {
            var hex = HexCodeForIndexOrEmpty(index);
            // An empty lookup falls back to the first color, and to "" when the list is null or
            // empty.
            return hex.Length > 0 ? hex : ColorHexCodes?.FirstOrDefault() ?? string.Empty;
        }

        public int IndexForHexCodeOrDefault(string hexCode, int defaultIndex = 0)
        {
            // Matching ignores case, so "#1e88e5" finds index 0 in DefaultTheme; a null list or no
            // match returns defaultIndex.
            var index = ColorHexCodes?.FindIndex(h => string.Equals(h, hexCode, StringComparison.OrdinalIgnoreCase)) ?? -1;
            return index >= 0 ? index : defaultIndex;
        }
    }
}

/*
 * String helpers that cut text into fixed-length chunks and join them as space-separated groups of
 * four.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Because this is an iterator method, the argument checks run only when enumeration
        /// starts. The final part may be shorter: "ABCDEFGHIJ" with 4 gives "ABCD", "EFGH", "IJ".
        /// </summary>
        public static IEnumerable<string> SplitInParts(this string s, int partLength)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            if (partLength <= 0)
                throw new ArgumentException("Part length has to be positive. " + nameof(partLength));

            for (var i = 0; i < s.Length; i += partLength)
                yield return s.Substring(i, Math.Min(partLength, s.Length - i));
        }

        /// <summary>
        /// Null or empty input becomes " " and so returns " "; "12345678" returns "1234 5678".
        /// </summary>
        public static string FormatPinECodeInGroups(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                s = " ";
            }
            return string.Join(" ", s.SplitInParts(4));
        }
    }
}

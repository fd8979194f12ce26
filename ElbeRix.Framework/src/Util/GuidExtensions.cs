using System;

namespace ElbeRix.Framework.Util
{
    public static class GuidExtensions
    {
        /// <summary>
        /// The 22-character URL- and file-safe base64 form of a Guid.
        /// </summary>
        public static string ToShortGuid(this Guid guid)
            => Convert.ToBase64String(guid.ToByteArray()).Substring(0, 22).Replace('/', '_').Replace('+', '-');

        public static Guid ParseShortGuid(this string shortGuid)
            => new Guid(Convert.FromBase64String(shortGuid.Replace('_', '/').Replace('-', '+') + "=="));

        public static bool IsEmpty(this Guid guid) => guid == Guid.Empty;

        /// <summary>The Guid, or the replacement when it is empty.</summary>
        public static Guid IfEmpty(this Guid guid, Guid replacement) => guid == Guid.Empty ? replacement : guid;
    }
}

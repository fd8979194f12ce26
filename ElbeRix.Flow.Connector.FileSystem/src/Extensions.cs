/*
 * Small conversion helpers that turn raw connector parameters into the values System.IO,
 * System.Text and the archive library expect: a search pattern, a directory search depth, a text
 * encoding and an archive replace mode.
 */
using System;
using System.IO;
using System.Text;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Provides Extension methods specific to the FileSystem connector
    /// </summary>
    internal static class Extensions
    {
        public static string ResolveSearchPattern(this string searchPattern)
        {
            // A null, empty or whitespace-only pattern becomes "*", so every file matches instead
            // of the call failing; any other string passes through unchanged.
            if (string.IsNullOrWhiteSpace(searchPattern)) return "*";

            return searchPattern;
        }

        public static SearchOption ResolveSearchOption(this bool recursive)
        {
            return recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        }

        public static Encoding ResolveEncoding(this int codepage)
        {
            // A code page of 0 selects UTF-8 without a byte order mark; any other value goes to
            // Encoding.GetEncoding, which throws for code pages it does not know.
            if (codepage == 0)
            {
                return new UTF8Encoding(false);
            }
            return Encoding.GetEncoding(codepage);
        }

        /// <summary>
        /// Translates the connector's ReplaceMode into the archive library's replace mode
        /// one-to-one; an unlisted value throws ArgumentOutOfRangeException.
        /// </summary>
        public static SBArcBase.TSBArcReplaceMode ToEldos(this FileSystemMethods.ReplaceMode mode)
        {
            switch (mode)
            {
                case FileSystemMethods.ReplaceMode.Always:
                    return SBArcBase.TSBArcReplaceMode.fmAlwaysReplace;
                case FileSystemMethods.ReplaceMode.Never:
                    return SBArcBase.TSBArcReplaceMode.fmNeverReplace;
                case FileSystemMethods.ReplaceMode.Newer:
                    return SBArcBase.TSBArcReplaceMode.fmReplaceNewer;
                case FileSystemMethods.ReplaceMode.ReportError:
                    return SBArcBase.TSBArcReplaceMode.fmReportError;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }
    }
}

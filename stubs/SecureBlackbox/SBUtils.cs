// Stand-in for the SecureBlackbox units SBUtils, SBTypes and SBStringList (the library is not served):
// the licence call, the base error, the case conversion of transferred names and the string list of
// the SSH keyboard-interactive prompts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SBUtils
{
    /// <summary>The library's global functions (SecureBlackbox 14+).</summary>
    public static class __Global
    {
        /// <summary>Takes the key the calling code carries; the stand-in checks no licence of its own.</summary>
        public static void SetLicenseKey(string key)
        {
            LicenseKey = key;
        }

        internal static string LicenseKey { get; private set; }
    }

    /// <summary>The library's global functions (older name, as the FTP connector calls them).</summary>
    public static class Unit
    {
        public static void SetLicenseKey(string key)
        {
            __Global.SetLicenseKey(key);
        }
    }

    /// <summary>Base of the library's errors.</summary>
    public class ESecureBlackboxError : Exception
    {
        public ESecureBlackboxError(string message, int errorCode = 0, Exception inner = null) : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    /// <summary>Name masks ("*.txt", "data??.csv"; several separated by ';' or ',') as the transfer methods match them.</summary>
    internal static class Mask
    {
        public static bool Matches(string name, string mask, bool caseSensitive)
        {
            if (string.IsNullOrEmpty(mask))
            {
                return true;
            }

            var options = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            return mask.Split(';', ',').Select(m => m.Trim()).Where(m => m.Length > 0)
                       .Any(m => Regex.IsMatch(name, "^" + Regex.Escape(m).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", options | RegexOptions.CultureInvariant));
        }

        /// <summary>The local files under a folder whose names match, with their paths relative to the folder.</summary>
        public static IEnumerable<string> LocalFiles(string folder, string mask, bool caseSensitive, bool recursive)
        {
            return Directory.GetFiles(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                            .Where(f => Matches(Path.GetFileName(f), mask, caseSensitive))
                            .Select(f => f.Substring(folder.TrimEnd('/', '\\').Length).TrimStart('/', '\\'));
        }

        public static string Convert(string name, SBTypes.TSBCaseConversion conversion)
        {
            switch (conversion)
            {
                case SBTypes.TSBCaseConversion.ccUpper:
                    return name.ToUpperInvariant();
                case SBTypes.TSBCaseConversion.ccLower:
                    return name.ToLowerInvariant();
                default:
                    return name;
            }
        }

        public static string RemoteCombine(string folder, string name)
        {
            name = name.Replace('\\', '/');
            return string.IsNullOrEmpty(folder) ? name : folder.TrimEnd('/') + "/" + name;
        }
    }
}

namespace SBTypes
{
    /// <summary>How the names of transferred files are changed.</summary>
    public enum TSBCaseConversion
    {
        ccNone,
        ccUpper,
        ccLower
    }
}

namespace SBStringList
{
    /// <summary>A list of strings (the prompts and answers of keyboard-interactive authentication).</summary>
    public class TElStringList : ArrayList
    {
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;

namespace ElbeRix.Framework.Util
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text, or the fallback when the text is null or empty.
        /// </summary>
        public static string IfNullOrEmpty(this string text, string fallback) => string.IsNullOrEmpty(text) ? fallback : text;

        /// <summary>
        /// Some text, or none when the text is null or empty.
        /// </summary>
        public static IMaybe<string> ToMaybeIfNotEmpty(this string text) => string.IsNullOrEmpty(text) ? Actually.No<string>() : Actually.Yes(text);

        public static bool TryParseShortGuid(this string shortGuid, out Guid guid)
        {
            guid = Guid.Empty;
            if (shortGuid == null || shortGuid.Length != 22)
                return false;
            try
            {
                guid = shortGuid.ParseShortGuid();
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The MIME type of a file type ("pdf", ".pdf" or a file name); "application/octet-stream" when unknown.
        /// </summary>
        public static string ResolveMimeType(this string fileType)
        {
            if (string.IsNullOrEmpty(fileType))
                return "application/octet-stream";
            var name = fileType.Contains(".") ? fileType : "file." + fileType;
            return System.Web.MimeMapping.GetMimeMapping(name);
        }

        /// <summary>
        /// Sends an HTTP DELETE to the URL and returns the response body; a failing status throws a WebException.
        /// </summary>
        public static string DeleteFromUrl(this string url, string accept, Action<HttpWebRequest> configure = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "DELETE";
            request.Accept = accept;
            configure?.Invoke(request);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The messages of the exception and all its inner exceptions, one a line.
        /// </summary>
        public static string AllMessages(this Exception exception)
        {
            if (exception is AggregateException aggregate)
                return string.Join(Environment.NewLine, new[] { aggregate.Message }.Concat(aggregate.InnerExceptions.Select(AllMessages)));
            var message = exception.Message;
            return exception.InnerException == null ? message : message + Environment.NewLine + exception.InnerException.AllMessages();
        }
    }
}

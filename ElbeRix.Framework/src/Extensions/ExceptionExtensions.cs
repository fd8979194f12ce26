using System;

namespace ElbeRix.Framework.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The message to show a user: the exception's message followed by those of its inner exceptions.
        /// </summary>
        public static string GetUserMessage(this Exception exception)
        {
            var message = exception.Message;
            for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                if (!message.Contains(inner.Message))
                    message += Environment.NewLine + inner.Message;
            }
            return message;
        }
    }
}

namespace ElbeRix.Framework.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    public static class DictionaryExtensions
    {
        /// <summary>
        /// "key1='value1', key2='value2'" for log lines.
        /// </summary>
        public static string ToLogString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
            => dictionary == null ? "" : string.Join(", ", dictionary.Select(p => $"{p.Key}='{p.Value}'"));
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Extensions
{
    public static class AsyncCollectionExtensions
    {
        /// <summary>A dictionary whose values are awaited one after the other, in the order of the source.</summary>
        public static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<T, TKey, TValue>(this IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, Task<TValue>> valueSelector)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                result.Add(keySelector(item), await valueSelector(item).ConfigureAwait(false));
            }
            return result;
        }
    }
}

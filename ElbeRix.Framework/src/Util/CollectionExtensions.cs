using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Util
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Whether the value equals one of the values.
        /// </summary>
        public static bool In<T>(this T value, params T[] values) => values.Contains(value);

        /// <summary>
        /// The sequence followed by the item.
        /// </summary>
        /// <summary>True when more than one item matches.</summary>
        public static bool MoreThanOne<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Where(predicate).Skip(1).Any();

        /// <summary>The items that have no children, found at any depth below the given ones.</summary>
        public static IEnumerable<T> SelectLeafs<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> children) =>
            (source ?? Enumerable.Empty<T>()).SelectMany(item => children(item)?.Any() == true ? children(item).SelectLeafs(children) : new[] { item });

        public static IEnumerable<T> And<T>(this IEnumerable<T> source, T item) => source.Concat(new[] { item });

        /// <summary>
        /// The first item of each key, in order.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            return source.Where(item => seen.Add(keySelector(item)));
        }

        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int FirstIndexWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        public static IMaybe<int> FirstIndexOrNone<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = source.FirstIndexWhere(predicate);
            return index < 0 ? Actually.No<int>() : Actually.Yes(index);
        }

        /// <summary>
        /// The index of the item (by Equals), or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, T item) => source.FirstIndexWhere(x => Equals(x, item));

        /// <summary>
        /// The name, or when one of the items already has it, the name with the lowest number (2, 3, ...) appended
        /// that none has. Names compare ignoring case.
        /// </summary>
        public static string UniqueName<T>(this IEnumerable<T> items, string name, Func<T, string> nameOf)
        {
            var taken = new HashSet<string>(items.Select(nameOf), StringComparer.OrdinalIgnoreCase);
            if (!taken.Contains(name))
                return name;
            var number = 2;
            while (taken.Contains(name + number))
                number++;
            return name + number;
        }

        /// <summary>
        /// The names in order, a repeated one with the lowest number (2, 3, ...) appended that keeps it unique.
        /// </summary>
        public static IEnumerable<string> MakeUnique(this IEnumerable<string> names)
        {
            var result = new List<string>();
            foreach (var name in names)
                result.Add(result.UniqueName(name, n => n));
            return result;
        }

        /// <summary>
        /// Maps the items one after another.
        /// </summary>
        public static async Task<IEnumerable<TResult>> SelectAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<TResult>> selector)
        {
            var results = new List<TResult>();
            foreach (var item in source)
                results.Add(await selector(item));
            return results;
        }

        public static async Task<IEnumerable<TResult>> SelectAsyncValue<T, TResult>(this IEnumerable<T> source, Func<T, ValueTask<TResult>> selector)
        {
            var results = new List<TResult>();
            foreach (var item in source)
                results.Add(await selector(item));
            return results;
        }

        public static async Task<IEnumerable<TResult>> SelectManyAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<IEnumerable<TResult>>> selector)
        {
            var results = new List<TResult>();
            foreach (var item in source)
                results.AddRange(await selector(item));
            return results;
        }

        /// <summary>
        /// Whether every item matches; stops at the first that does not.
        /// </summary>
        public static async Task<bool> AllAsync<T>(this IEnumerable<T> source, Func<T, Task<bool>> predicate)
        {
            foreach (var item in source)
            {
                if (!await predicate(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the action for the items one at a time.
        /// </summary>
        public static async Task ForEachAsyncValueTask<T>(this IEnumerable<T> source, Func<T, ValueTask> action)
        {
            foreach (var item in source)
                await action(item);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Compilation
{
    /// <summary>An outbound connection of a canvas item together with the step compiled from its target.</summary>
    internal class CompiledTarget<TConnection, TCompiled>
    {
        public CompiledTarget(TConnection connection, TCompiled compiled)
        {
            Connection = connection;
            Compiled = compiled;
        }

        public TConnection Connection { get; }

        public TCompiled Compiled { get; }
    }
}

namespace ElbeRix.Flow.Designer.Compilation
{
    internal static class CompilationEnumerableExtensions
    {
        /// <summary>The selected values of the items that pass the filter, in order.</summary>
        public static TResult[] SelectWhere<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, bool> predicate, Func<TSource, TResult> selector)
            => source.Where(predicate).Select(selector).ToArray();
    }
}

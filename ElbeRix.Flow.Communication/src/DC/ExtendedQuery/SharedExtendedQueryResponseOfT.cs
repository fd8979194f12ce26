/*
 * Query results as a read-only collection with a separately set total count.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
    public class SharedExtendedQueryResponse <T>
    {
        public IReadOnlyCollection<T> QueryResult { get; set; }
        public int TotalCount { get; set; }
    }
}

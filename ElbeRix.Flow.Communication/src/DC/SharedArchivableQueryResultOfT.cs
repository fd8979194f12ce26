/*
 * One read-only batch of query results, with a total count held separately.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedArchivableQueryResult <T>
    {
        public IReadOnlyCollection<T> QueryResult { get; set; }
        public int TotalCount { get; set; }
    }
}

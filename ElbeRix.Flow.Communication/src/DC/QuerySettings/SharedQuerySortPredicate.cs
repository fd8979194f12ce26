/*
 * Pairs a field code with an ordering string, used both for sorting and for grouping.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySortPredicate
    {
        public string Code { get; set; }
        public string OrderBy { get; set; }
    }
}

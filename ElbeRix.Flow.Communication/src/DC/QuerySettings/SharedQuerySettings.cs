/*
 * Paging, a tree of search conditions, sort order and one grouping of a data source query;
 * ToTrinketAsync turns it into a trinket.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySettings
    {
        public SharedQuerySortPredicate Group { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public List<SharedQuerySearchPredicate> Search { get; set; }
        public List<SharedQuerySortPredicate> Sort { get; set; }
    }
}

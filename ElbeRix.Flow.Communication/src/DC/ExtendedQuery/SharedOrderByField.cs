/*
 * A field name to order by with an Asc direction flag.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
    public class SharedOrderByField
    {
        public bool Asc { get; set; }
        public string Name { get; set; }
    }
}

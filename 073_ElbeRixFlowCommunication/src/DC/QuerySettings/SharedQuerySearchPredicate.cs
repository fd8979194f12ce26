using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySearchPredicate
    {
        public string Editor { get; set; }
        public string Key { get; set; }
        public string Logic { get; set; }
        public string Operator { get; set; }
        public List<SharedQuerySearchPredicate> Predicates { get; set; }
        public string Value { get; set; }
    }
}

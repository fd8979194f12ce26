/*
 * One search condition: field key, operator, string value and its editor kind, plus a logic link;
 * Predicates nests further conditions, so conditions form a tree.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySearchPredicate
    {
        public SharedQuerySearchEditorType Editor { get; set; }
        public string Key { get; set; }
        public SharedQuerySearchLogic Logic { get; set; }
        public SharedQuerySearchOperator Operator { get; set; }
        public List<SharedQuerySearchPredicate> Predicates { get; set; }
        public string Value { get; set; }
    }
}

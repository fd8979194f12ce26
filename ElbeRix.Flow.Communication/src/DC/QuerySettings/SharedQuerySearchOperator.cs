/*
 * The comparison a search predicate applies: equality, ordering, text matching, and tests for null
 * and for null or whitespace.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public enum SharedQuerySearchOperator
    {
        EqualTo,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith,
        IsNull,
        IsNotNull,
        IsNullOrWhiteSpace,
        IsNotNullNorWhiteSpace
    }
}

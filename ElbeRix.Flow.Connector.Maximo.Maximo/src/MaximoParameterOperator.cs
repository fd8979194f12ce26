/*
 * Lists the comparison operators a Maximo parameter can use; each member except Default carries a
 * Description string such as "=" or "SW".
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public enum MaximoParameterOperator
    {
        /// <summary>
        /// Default has no Description attribute, unlike every other member.
        /// </summary>
        Default,
        [Description("=")]
        Equals,
        [Description("!=")]
        NotEquals,
        [Description("<")]
        LessThan,
        [Description("<=")]
        LessThanEquals,
        [Description(">")]
        GreaterThan,
        [Description(">=")]
        GreaterThanEquals,
        [Description("EW")]
        EndsWith,
        [Description("SW")]
        StartsWith
    }
}

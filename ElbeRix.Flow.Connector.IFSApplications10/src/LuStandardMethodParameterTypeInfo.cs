/*
 * Pairs an Oracle database type name with a maximum length, which is -1 unless set.
 */
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    internal class LuStandardMethodParameterTypeInfo
    {
        public string OracleDbType { get; set; }
        public int MaxLength { get; set; } = -1;
    }
}

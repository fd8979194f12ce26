/*
 * Holds the final command text together with the provider parameters built for it, each paired
 * with the name used to map it back to a variable.
 */
using System.Collections.Generic;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace ElbeRix.Flow.Connector.Database
{
    internal class ParameterizedCommand
    {
        public string CommandText { get; set; }
        public IEnumerable<ParameterWrapper> Parameters { get; set; }

        public class ParameterWrapper
        {
            public IDbDataParameter DbParameter { get; set; }
            public string Name { get; set; }

            public override string ToString()
            {
                // Formats as name, DbType and Size, e.g. id (Int32 [0]).
                return $"{Name} ({DbParameter.DbType} [{DbParameter.Size}])";
            }
        }
    }
}

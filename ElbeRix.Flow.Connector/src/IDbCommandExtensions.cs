/*
 * Adds a batch of parameters to a command, turning null values into DBNull.Value so providers
 * receive an explicit SQL NULL.
 */
using System.Collections.Generic;
using System.Data;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Utility functions to work with database commands.
    /// </summary>
    internal static class IDbCommandExtensions
    {
        public static void AddParameters(this IDbCommand command, IEnumerable<IDbDataParameter> parameters)
        {
            foreach (var param in parameters)
            {
                if (param.Value == null)
                {
                    // The caller's parameter object is modified in place.
                    param.Value = System.DBNull.Value;
                }
                command.Parameters.Add(param);
            }
        }
    }
}

/*
 * Runs a query on the given connection, binds positional input parameters and maps every row
 * through the caller's function into a list. The connection is opened and closed inside the call,
 * so callers pass one that is closed. All rows are read before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ifs.Fnd.AccessProvider;
using ElbeRix.Flow.Connector.IFSApplications10;
using System.Data.Common;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    internal static class Ora
    {
        public static IEnumerable<T> Query<T>(DbConnection connection, string query, Func<IDataReader, T> process, params object[] parameters)
        {

            var ret = new List<T>();

            connection.Open();
            
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query;
                // The timeout is given in seconds.
                command.CommandTimeout = 90;

                int i = 0;
                foreach (var parameter in parameters)
                {
                    var param = command.CreateParameter();
                    // The pre-increment names the parameters p1, p2 and so on in argument order,
                    // and the query text must refer to those names.
                    param.ParameterName = "p" + ++i;
                    param.Value = parameter;
                    param.Direction = ParameterDirection.Input;

                    command.Parameters.Add(param);
                }
                
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ret.Add(process.Invoke(reader));
                    }
                }
            }

            connection.Close();

            // The list is fully built, so callers can enumerate it after the connection has been
            // closed.
            return ret;
        }
    }
}

// Stand-in for a Dynamics AX 2012 AOS and its services, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums;

namespace Microsoft.Dynamics
{
    public class AxTable
    {
        public string Name;
        public List<FieldMetadata> Fields = new List<FieldMetadata>();
        /// <summary>The fields of the primary index: updates and deletes find the record by them.</summary>
        public string[] Key;
        public List<Dictionary<string, object>> Records = new List<Dictionary<string, object>>();
    }

    public class AxClass
    {
        public string Name;
        public List<MethodMetadata> Methods = new List<MethodMetadata>();
        public Dictionary<string, Func<object[], object>> Code = new Dictionary<string, Func<object[], object>>();
    }

    public static class AxSystem
    {
        /// <summary>AOS address ("host:port") of the Business Connector.</summary>
        public static int AosPort = 2712;
        /// <summary>Base address of the AIF services; "MetadataService" and "QueryService" follow it.</summary>
        public static string ServiceBase = "net.tcp://localhost:8201/DynamicsAx/Services/";
        public static readonly Dictionary<string, string> Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, AxTable> Tables = new Dictionary<string, AxTable>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, AxClass> Classes = new Dictionary<string, AxClass>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Queries by name: data sources over tables with the fields they return.</summary>
        public static readonly Dictionary<string, Func<QueryMetadata>> Queries = new Dictionary<string, Func<QueryMetadata>>(StringComparer.OrdinalIgnoreCase);

        public static void Reset()
        {
            Users.Clear();
            Tables.Clear();
            Classes.Clear();
            Queries.Clear();
        }

        public static AxTable AddTable(string name, string[] key, params string[] fields)
        {
            var table = new AxTable { Name = name, Key = key, Fields = fields.Select((f, i) => new FieldMetadata { FieldId = i + 1, Name = f }).ToList() };
            Tables[name] = table;
            return table;
        }

        public static AxClass AddStaticMethod(string className, string methodName, Types returnType, string[] parameters, Func<object[], object> code)
        {
            if (!Classes.TryGetValue(className, out var axClass))
            {
                Classes[className] = axClass = new AxClass { Name = className };
            }
            axClass.Methods.Add(new MethodMetadata
            {
                Name = methodName, ReturnType = returnType,
                Parameters = parameters.Select((p, i) => new ParameterMetadata { ParameterId = i + 1, Name = p }).ToArray(),
            });
            axClass.Code[methodName] = code;
            return axClass;
        }

        /// <summary>A query with one data source over a table, returning the given fields (all when none given).</summary>
        public static void AddQuery(string name, string table, params string[] fields)
        {
            Queries[name] = () => new QueryMetadata
            {
                Name = name,
                DataSources = new List<QueryDataSourceMetadata>
                {
                    new QueryDataSourceMetadata
                    {
                        Name = table, Table = table,
                        Fields = (fields.Length > 0 ? fields : Tables[table].Fields.Select(f => f.Name).ToArray())
                            .Select(f => (QueryFieldMetadata)new QueryDataFieldMetadata { FieldName = f, TableName = table, FieldId = Tables[table].Fields.First(x => x.Name == f).FieldId }).ToList(),
                    },
                },
            };
        }

        /// <summary>
        /// Users are checked by name and password against this table. An AOS authenticates Windows
        /// users and keeps no password list of its own.
        /// </summary>
        internal static void Authenticate(string user, string password)
        {
            if (string.IsNullOrEmpty(user) || !Users.TryGetValue(user, out var stored) || stored != password)
            {
                throw new UnauthorizedAccessException($"The user '{user}' could not be authenticated.");
            }
        }

        internal static void CheckService(string address, string service)
        {
            if (!string.Equals(address, ServiceBase + service, StringComparison.OrdinalIgnoreCase))
            {
                throw new System.ServiceModel.EndpointNotFoundException($"There was no endpoint listening at {address}.");
            }
        }

        internal static AxTable Table(string name) =>
            Tables.TryGetValue(name ?? "", out var table) ? table : throw new InvalidOperationException($"Table '{name}' does not exist.");
    }
}

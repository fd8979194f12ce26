// Stand-in for the Dynamics AX 2012 AIF services' clients and contracts (metadata service, query service), on AxSystem.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums;

namespace Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums
{
    public enum Types
    {
        Void, String, Integer, Real, Date, Enum, Int64, UtcDateTime, Container, Record, Class, Guid, AnyType
    }
}

namespace Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts
{
    public class FieldMetadata
    {
        public int FieldId { get; set; }
        public string Name { get; set; }
    }

    public class TableMetadata
    {
        public string Name { get; set; }
        public FieldMetadata[] Fields { get; set; }
    }

    public class ParameterMetadata
    {
        public int ParameterId { get; set; }
        public string Name { get; set; }
    }

    public class MethodMetadata
    {
        public string Name { get; set; }
        public Types ReturnType { get; set; }
        public ParameterMetadata[] Parameters { get; set; }
    }

    public class ClassMetadata
    {
        public string Name { get; set; }
        public MethodMetadata[] Methods { get; set; }
    }

    public abstract class QueryFieldMetadata
    {
    }

    public class QueryDataFieldMetadata : QueryFieldMetadata
    {
        public int FieldId { get; set; }
        public string FieldName { get; set; }
        public string TableName { get; set; }
    }

    public abstract class QueryRangeMetadata
    {
        public bool Enabled { get; set; }
    }

    public class QueryDataRangeMetadata : QueryRangeMetadata
    {
        public string FieldName { get; set; }
        public string TableName { get; set; }
        public string Value { get; set; }
    }

    public class QueryDataSourceMetadata
    {
        public string Name { get; set; }
        public string Table { get; set; }
        public List<QueryFieldMetadata> Fields { get; set; } = new List<QueryFieldMetadata>();
        public List<QueryRangeMetadata> Ranges { get; set; } = new List<QueryRangeMetadata>();
        public List<QueryDataSourceMetadata> DataSources { get; set; } = new List<QueryDataSourceMetadata>();
    }

    public class QueryMetadata
    {
        public string Name { get; set; }
        public List<QueryDataSourceMetadata> DataSources { get; set; } = new List<QueryDataSourceMetadata>();
        public bool ReturnFlatDataSet { get; set; }
    }
}

namespace Microsoft.Dynamics.AX.Framework.Services
{
    /// <summary>What the service clients share: credentials, open/close and the endpoint check.</summary>
    public abstract class AxServiceClient
    {
        private readonly string address;
        private readonly string service;
        private bool open;

        /// <summary>
        /// The binding argument is ignored here and calls are answered from AxSystem, unlike a
        /// generated WCF client, whose ClientBase builds its channel from the binding.
        /// </summary>
        protected AxServiceClient(Binding binding, EndpointAddress remoteAddress, string service)
        {
            address = remoteAddress?.Uri.ToString();
            this.service = service;
        }

        public ClientCredentials ClientCredentials { get; } = new ClientCredentials();

        public void Open()
        {
            AxSystem.CheckService(address, service);
            var credential = ClientCredentials.Windows.ClientCredential;
            try
            {
                AxSystem.Authenticate(credential?.UserName, credential?.Password);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new System.ServiceModel.Security.SecurityNegotiationException(e.Message, e);
            }
            open = true;
        }

        /// <summary>
        /// Close only clears the flag, so this stub can be opened again, unlike a WCF client, whose
        /// closed channel cannot be reopened.
        /// </summary>
        public void Close() => open = false;

        protected void CheckOpen()
        {
            if (!open)
            {
                throw new CommunicationObjectFaultedException($"The {service} channel is not open.");
            }
        }
    }
}

namespace Microsoft.Dynamics.AX.Framework.Services.Metadata.Client
{
    public class AxMetadataServiceClient : AxServiceClient
    {
        public AxMetadataServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress, "MetadataService")
        {
        }

        public string[] GetQueryNames()
        {
            CheckOpen();
            return AxSystem.Queries.Keys.OrderBy(n => n).ToArray();
        }

        public string[] GetTableNames()
        {
            CheckOpen();
            return AxSystem.Tables.Keys.OrderBy(n => n).ToArray();
        }

        public string[] GetClassNames()
        {
            CheckOpen();
            return AxSystem.Classes.Keys.OrderBy(n => n).ToArray();
        }

        public QueryMetadata[] GetQueryMetadataByName(string[] names)
        {
            CheckOpen();
            return names.Select(n => AxSystem.Queries.TryGetValue(n, out var query) ? query() : throw new FaultException($"Query '{n}' does not exist.")).ToArray();
        }

        public TableMetadata[] GetTableMetadataByName(string[] names)
        {
            CheckOpen();
            return names.Select(n => AxSystem.Table(n)).Select(t => new TableMetadata { Name = t.Name, Fields = t.Fields.ToArray() }).ToArray();
        }

        public ClassMetadata[] GetClassMetadataByName(string[] names)
        {
            CheckOpen();
            return names.Select(n => AxSystem.Classes.TryGetValue(n, out var c) ? new ClassMetadata { Name = c.Name, Methods = c.Methods.ToArray() } : throw new FaultException($"Class '{n}' does not exist.")).ToArray();
        }
    }
}

namespace Microsoft.Dynamics.AX.Framework.Services.QueryService
{
    /// <summary>
    /// Paging is empty here, and ExecuteQuery neither reads nor changes it, returning every
    /// matching record at once, whereas the AX query service pages the result through it.
    /// </summary>
    public class Paging
    {
    }

    public class QueryServiceClient : AxServiceClient
    {
        public QueryServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress, "QueryService")
        {
        }

        /// <summary>
        /// Runs the query over the table records of its first data source: each enabled range keeps the records whose
        /// field matches its value (a comma list of alternatives, each a value, "from..to", "!value" or a "*" pattern).
        /// </summary>
        public DataSet ExecuteQuery(QueryMetadata query, ref Paging paging)
        {
            CheckOpen();
            // Only the first data source is read, so nested data sources and ReturnFlatDataSet are
            // ignored, unlike the AX query service, which joins nested data sources into the
            // result; an empty DataSources list throws ArgumentOutOfRangeException.
            var dataSource = query.DataSources[0];
            var table = AxSystem.Table(dataSource.Table);
            var fields = dataSource.Fields.OfType<QueryDataFieldMetadata>().Select(f => f.FieldName).ToList();
            var result = new DataTable(dataSource.Name);
            fields.ForEach(f => result.Columns.Add(f, typeof(string)));
            var ranges = dataSource.Ranges.OfType<QueryDataRangeMetadata>().Where(r => r.Enabled && r.Value != null).ToList();
            foreach (var record in table.Records.Where(r => ranges.All(range => Matches(r.TryGetValue(range.FieldName, out var v) ? v : null, range.Value))))
            {
                result.Rows.Add(fields.Select(f => (object)(record.TryGetValue(f, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : null) ?? DBNull.Value).ToArray());
            }
            var set = new DataSet(query.Name);
            set.Tables.Add(result);
            return set;
        }

        private static bool Matches(object value, string range)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            return range.Split(',').Select(r => r.Trim()).Any(r =>
            {
                if (r.StartsWith("!")) return !string.Equals(text, r.Substring(1), StringComparison.OrdinalIgnoreCase);
                var between = r.IndexOf("..", StringComparison.Ordinal);
                if (between >= 0)
                {
                    var from = r.Substring(0, between);
                    var to = r.Substring(between + 2);
                    return Compare(text, from) >= 0 && (to == "" || Compare(text, to) <= 0);
                }
                if (r.Contains("*") || r.Contains("?"))
                {
                    return Regex.IsMatch(text, "^" + Regex.Escape(r).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                }
                return string.Equals(text, r, StringComparison.OrdinalIgnoreCase);
            });
        }

        private static int Compare(string a, string b) =>
            decimal.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out var y)
                ? x.CompareTo(y) : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }
}

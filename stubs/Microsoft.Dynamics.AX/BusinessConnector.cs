// Stand-in for the Dynamics AX Business Connector (Microsoft.Dynamics.BusinessConnectorNet), on AxSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Microsoft.Dynamics.BusinessConnectorNet
{
    [Serializable]
    public class LogonFailedException : Exception
    {
        public LogonFailedException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    [Serializable]
    public class XppException : Exception
    {
        public XppException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class Axapta : IDisposable
    {
        private bool loggedOn;

        /// <summary>Logs on to the AOS given as "host:port".</summary>
        public bool LogonAs(string user, string domain, NetworkCredential bcProxyCredentials, string company, string language, string objectServer, string configuration)
        {
            var separator = (objectServer ?? "").LastIndexOf(':');
            var host = separator > 0 ? objectServer.Substring(0, separator) : objectServer;
            if (separator < 0 || objectServer.Substring(separator + 1) != AxSystem.AosPort.ToString() || !(host.Contains("localhost") || host.Contains("127.0.0.1")))
            {
                throw new LogonFailedException($"Logon failed: the Application Object Server '{objectServer}' is not reachable.");
            }
            try
            {
                // The password in bcProxyCredentials is checked as the user's own, and domain,
                // company, language and configuration are ignored. In the Business Connector those
                // credentials belong to the proxy account, and company selects the company the
                // session works in.
                AxSystem.Authenticate(user, bcProxyCredentials?.Password);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new LogonFailedException("Logon failed: " + e.Message, e);
            }
            loggedOn = true;
            return true;
        }

        private void CheckLogon()
        {
            if (!loggedOn)
            {
                throw new LogonFailedException("Not logged on.");
            }
        }

        public AxaptaRecord CreateAxaptaRecord(string tableName)
        {
            CheckLogon();
            return new AxaptaRecord(AxSystem.Table(tableName));
        }

        public object CallStaticClassMethod(string className, string methodName, params object[] parameters)
        {
            CheckLogon();
            if (!AxSystem.Classes.TryGetValue(className, out var axClass) || !axClass.Code.TryGetValue(methodName, out var code))
            {
                throw new XppException($"Method '{className}::{methodName}' does not exist.");
            }
            var expected = axClass.Methods.First(m => m.Name == methodName).Parameters.Length;
            if (parameters.Length != expected)
            {
                throw new XppException($"'{className}::{methodName}' takes {expected} arguments, {parameters.Length} given.");
            }
            try
            {
                return code(parameters);
            }
            catch (Exception e) when (!(e is XppException))
            {
                throw new XppException(e.Message, e);
            }
        }

        public bool Logoff()
        {
            loggedOn = false;
            return true;
        }

        public void Dispose() => Logoff();
    }

    public class AxaptaRecord : IDisposable
    {
        private readonly AxTable table;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal AxaptaRecord(AxTable table)
        {
            this.table = table;
        }

        public void set_Field(string fieldName, object value)
        {
            if (!table.Fields.Any(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new XppException($"Field '{fieldName}' does not exist in table '{table.Name}'.");
            }
            values[fieldName] = value;
        }

        /// <summary>
        /// A field that was never set gives null here; in AX every field holds a value, its type's
        /// default when unset.
        /// </summary>
        public object get_Field(string fieldName) => values.TryGetValue(fieldName, out var value) ? value : null;

        private Dictionary<string, object> Find()
        {
            var found = table.Records.FirstOrDefault(r => table.Key.All(k => Equals(Text(r, k), Text(values, k))));
            return found ?? throw new XppException($"Cannot edit a record in {table.Name}: the record does not exist.");
        }

        private static string Text(IDictionary<string, object> record, string field) =>
            record.TryGetValue(field, out var value) ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;

        public void Insert()
        {
            if (table.Records.Any(r => table.Key.All(k => Equals(Text(r, k), Text(values, k)))))
            {
                throw new XppException($"Cannot create a record in {table.Name}. The record already exists.");
            }
            table.Records.Add(new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase));
        }

        public void Update()
        {
            // The record is found by the primary key fields in values. The Business Connector
            // updates only a record selected for update inside a transaction, so code that never
            // selects one passes here but fails against AX.
            var record = Find();
            foreach (var pair in values)
            {
                record[pair.Key] = pair.Value;
            }
        }

        public void Delete() => table.Records.Remove(Find());

        public void Dispose()
        {
        }
    }
}

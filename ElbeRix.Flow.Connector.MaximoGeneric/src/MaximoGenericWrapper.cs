/*
 * Gives access to Maximo services by building WsWrapper objects from each service's WSDL URL and
 * the config's credentials and protocol settings. The wrappers are cached per service name in
 * wsWrappers for the life of the instance. ReLoad clears that cache, queries the registry service
 * and fills AllServices with the name of every service. TestCredentials uses this query as its
 * check.
 */
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    public class MaximoGenericWrapper
    {
        private const string MAXIMO_MAIN_SERVICE = "MXWSREGISTRY";
        private const string MAXIMO_MAIN_SERVICE_QUERY = "QueryMXWSREGISTRY";
        private const string MAXIMO_MAIN_SERVICE_NAMES = "WSNAME";

        private const string MAXIMO_WSDL_TEMPLATE = "{0}://{1}/meaweb/wsdl/{2}.wsdl";

        /// <summary>
        /// Keyed by service name with the default case-sensitive comparer.
        /// </summary>
        private Dictionary<string, WsWrapper> wsWrappers = new Dictionary<string, WsWrapper>();

        public MaximoGenericConnectorConfig ConnectorConfig { get; }
        /// <summary>
        /// Stays null until a ReLoad completes, and IsLoad tests exactly that.
        /// </summary>
        public List<string> AllServices { get; private set; }

        public MaximoGenericWrapper(MaximoGenericConnectorConfig connectorConfig)
        {
            ConnectorConfig = connectorConfig;
        }

        /// <summary>
        /// Is load successfully loaded
        /// </summary>
        public bool IsLoad => AllServices != null;

        /// <summary>
        /// Reload list of all services
        /// </summary>
        public void ReLoad(TimeMeasurement timeMeasurement)
        {
            // Clearing the cache first makes the registry wrapper and any later service wrappers
            // be rebuilt from the current WSDL.
            wsWrappers = new Dictionary<string, WsWrapper>();

            var mainWsWrapper = GetWsWrapper(MAXIMO_MAIN_SERVICE);
            // Looks up the registry query method by exact name.
            var registryMethod = mainWsWrapper.GetWsMethods().Find(p => p.Name == MAXIMO_MAIN_SERVICE_QUERY);

            var result = mainWsWrapper.InvokeMethod(registryMethod, timeMeasurement);

            // A null result or one that is not a table throws, and AllServices keeps whatever it
            // held before.
            if (!(result is DataTable data))
            {
                throw new NotSupportedException("Unable to load data from main Maximo service");
            }

            // Takes one name per row from the WSNAME column; a DBNull cell becomes null.
            AllServices = data.AsEnumerable().Select(p => p.Field<string>(MAXIMO_MAIN_SERVICE_NAMES)).ToList();
        }

        public bool TestCredentials()
        {
            return RootTimeMeasurement.Measure("MaximoGenericTaskEditor.TestCredentials",
                measurement =>
                {
                    try
                    {
                        ReLoad(measurement);
                        // An empty registry counts as a failed check. Any exception in the call is
                        // turned into false.
                        return AllServices.Count > 0;
                    }
                    catch
                    {
                        return false;
                    }
                });
        }

        public WsWrapper GetWsWrapper(string serviceName, ILoggingConfiguration logSettings = null)
        {
            // A wrapper is added only when the name is missing, so logSettings given in later
            // calls for the same name are ignored.
            if (!wsWrappers.ContainsKey(serviceName))
            {
                wsWrappers.Add(serviceName, new WsWrapper(GetWsDefinition(serviceName), logSettings));
            }

            return wsWrappers[serviceName];
        }

        private WsDefinition GetWsDefinition(string serviceName)
        {
            return new WsDefinition
            {
                Credential = new NetworkCredential(ConnectorConfig.MaximoUser, ConnectorConfig.MaximoPwd),
                ServerName = ConnectorConfig.ServerName,
                Wsdl = string.Format(MAXIMO_WSDL_TEMPLATE, ConnectorConfig.ProtocolType, ConnectorConfig.ServerName, serviceName),
                RemoveIsNullableXmlAttribute = true,
                AuthenticationType = ConnectorConfig.AuthenticationType,
                AuthHeaderType = ConnectorConfig.AuthHeaderType,
                SoapVersion = ConnectorConfig.SoapVersion == SoapVersion.Soap11 ? WsRuntime.DataObjects.SoapVersion.Soap : WsRuntime.DataObjects.SoapVersion.Soap12
            };
        }
    }
}

/*
 * Plugs Maximo into the flow engine as a connector. Initialize takes the maximoBaseUrl setting and
 * the instance identity, and ParseTask turns a stored task element into a MaximoConnectorTask
 * wrapping a MaximoCommand. No authentication is required and credentials are not checked here;
 * the user name and password of each run go on to the command when a task executes.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine.Model.Machine;
using System.Xml.Linq;
using System.Collections.Generic;
using System;

namespace ElbeRix.Flow.Connector.Maximo
{
   public class MaximoConnector : IFlowConnector
   {
      private const string CONFIG_MAXIMO_BASE_URL_TAG = "maximoBaseUrl";

      public static XNamespace Namespace => (XNamespace)"http://elberix.se/connector/maximo/1.0";

      public string MaximoBaseAddress { get; private set; }

      /// <summary>
      /// Scans every configuration key and keeps the value of maximoBaseUrl; other keys are
      /// ignored, and when that key is absent MaximoBaseAddress is set to an empty string.
      /// </summary>
      public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
      {
         var maximoBaseAddress = string.Empty;
         foreach (var setting in configuration.Keys)
         {
            var value = configuration[setting];
            if (setting == CONFIG_MAXIMO_BASE_URL_TAG)
            {
               maximoBaseAddress = value;
            }
         }
         MaximoBaseAddress = maximoBaseAddress;

         InstanceName = connectorInstanceName;
         ConnectorId = connectorId;
      }

      public bool HasCachableTasks => false;

      public string InstanceName { get; private set; }

      public Guid? ConnectorId { get; private set; }

      public bool RequiresAuthentication => false;

      /// <summary>
      /// Accepts any user and password.
      /// </summary>
      public bool TestCredentials(string user, string password)
      {
         return true;
      }

      public IFlowConnectorTask ParseTask(XElement element)
      {
         // Errors in the element, such as a missing service or operation element, surface as the
         // MaximoCommand constructor's exception.
         return new MaximoConnectorTask(new MaximoCommand(element));
      }

      public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
      {
         get
         {
            yield return new ConnectorConfigurationKey(CONFIG_MAXIMO_BASE_URL_TAG, "Maximo Web Service Address");
         }
      }

      /// <summary>
      /// Both export methods return the given dictionary unchanged, so no setting is removed or
      /// masked.
      /// </summary>
      public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
      {
         return configuration;
      }

      public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
      {
         return configuration;
      }

      public Dictionary<string, string> GetClientCredentials()
      {
         return new Dictionary<string, string>();
      }
   }
}

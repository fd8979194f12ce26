/*
 * Connects workflows to web form submission and holds the configuration shared by all of its
 * tasks. Initialize turns the raw key/value configuration into a GlobalConfiguration: an
 * authentication URI with credentials, an optional text encoding and extra HTTP headers. ParseTask
 * then gives each parsed task a reference to that object. ConfigurationKeys describes the same
 * keys for an editor. The export helpers strip secrets from a configuration dictionary.
 * TestCredentials checks a login against the configured authentication page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.WebSubmit
{
    public class WebSubmitConnector : IFlowConnector
    {
        internal class GlobalConfiguration
        {
            public const string CONFIG_AUTHENTICATION_REQUIRED_TAG = "authentication";
            public const string CONFIG_AUTHENTICATION_URL_TAG = "url";
            public const string CONFIG_USERNAME_TAG = "userName";
            public const string CONFIG_PASSWORD_TAG = "password";

            public const string CONFIG_BROWSER_CONFIG_TAG = "browserConfig";

            public const string CONFIG_HEADERS_TAG = "headers";
            public const string CONFIG_HEADER_TAG = "header";

            public const string CONFIG_NAME_TAG = "name";
            public const string CONFIG_ENCODING_TAG = "encoding";

            public Uri AuthenticationUri { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public Encoding Encoding { get; set; }
            public readonly WebHeaderCollection Headers = new WebHeaderCollection();
        }

        public static XNamespace Namespace = "http://elberix.se/connector/websubmit/1.0";


        /// <summary>
        /// Starts as an empty configuration so that members work before Initialize; Initialize
        /// replaces the object instead of changing it, so tasks parsed earlier keep the old
        /// instance.
        /// </summary>
        internal GlobalConfiguration GlobalConfig = new GlobalConfiguration();

        public void Initialize(IReadOnlyDictionary<string, string> configuration,
            IFlowConnectorPrivateStorage storage,
            string connectorInstanceName, Guid? connectorId)
        {
            GlobalConfig = ReadGlobalConfiguration(configuration);
            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;
        public string InstanceName { get; private set; }
        public Guid? ConnectorId { get; private set; }

        /// <summary>
        /// True only when an authentication URI is set (non-blank) and no user name was configured,
        /// i.e. credentials must come from elsewhere; with a user name configured, or no URI, it is
        /// false.
        /// </summary>
        public bool RequiresAuthentication =>
            !(GlobalConfig.AuthenticationUri == null ||
              string.IsNullOrWhiteSpace(GlobalConfig.AuthenticationUri.OriginalString))
            && string.IsNullOrEmpty(GlobalConfig.UserName);

        /// <summary>
        /// Test the credentials provided against the authentication page
        /// </summary>
        public bool TestCredentials(string user, string password)
        {
            // Runs the async authentication on the thread pool and blocks until it finishes, so
            // this synchronous method can return a plain bool.
            var statusrecord = Task.Run(() =>
                WebSubmitHelper.Authenticate(GlobalConfig.AuthenticationUri, user, password,
                    GlobalConfig.Headers)).GetAwaiter().GetResult();
            // Success means the status record's StatusCode renders as "OK"; any other code gives
            // false.
            return statusrecord["StatusCode"].ToString().Equals("OK");
        }

        public IFlowConnectorTask ParseTask(XElement element)
        {
            // The task receives the shared configuration object itself, not a copy.
            return new WebSubmitConnectorTask(element, Namespace, GlobalConfig);
        }

        /// <summary>
        /// Returns the configuration keys the connector supports 
        /// </summary>
        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                yield return new ConnectorConfigurationKey("url", "Authentication URL", true);

                yield return new ConnectorConfigurationKey("userName", "User name", true);

                yield return
                    new ConnectorConfigurationKey("password", "Password", ConnectorConfigurationKey.DataType.Password,
                        true);

                yield return new ConnectorConfigurationKey("headers", "HTTP Headers",
                    ConnectorConfigurationKey.DataType.TextArea,
                    true);

                // The encoding key offers a choice list keyed by encoding name, with the display
                // name as the label.
                var ecodings = Encoding.GetEncodings();
                
                var L = new List<EncodingInfo>(ecodings);
                // ToDictionary below throws on a repeated key, so the encodings are first reduced
                // by Name.
                var L2 = L.Distinct(x => x.Name);



                yield return new ConnectorConfigurationKey("encoding", "Encoding",
                                        L2.ToDictionary(x => x.Name, x => x.DisplayName),
                    true);
            }
        }

        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Removes the password from the caller's dictionary itself and returns that same
            // instance.
            configuration.Remove("password");
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Also edits the passed dictionary in place; a missing key leaves it unchanged.
            if (configuration.ContainsKey("client_secret"))
                configuration.Remove("client_secret");
            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }


        /// <summary>
        /// Only the five known keys are read; other keys are ignored, and a repeated key simply
        /// overwrites the earlier value.
        /// </summary>
        private static GlobalConfiguration ReadGlobalConfiguration(
            IReadOnlyDictionary<string, string> configuration)
        {
            var url = string.Empty;
            var user = string.Empty;
            var password = string.Empty;
            var headers = string.Empty;
            var encoding = string.Empty;

            foreach (var key in configuration.Keys)
            {
                var valueString = configuration[key];
                switch (key)
                {
                    case GlobalConfiguration.CONFIG_AUTHENTICATION_URL_TAG:
                        url = valueString;
                        break;
                    case GlobalConfiguration.CONFIG_USERNAME_TAG:
                        user = valueString;
                        break;
                    case GlobalConfiguration.CONFIG_PASSWORD_TAG:
                        password = valueString;
                        break;
                    case GlobalConfiguration.CONFIG_HEADERS_TAG:
                        headers = valueString;
                        break;
                    case GlobalConfiguration.CONFIG_ENCODING_TAG:
                        encoding = valueString;
                        break;
                }
            }

            var globalConfig = new GlobalConfiguration();

            // User name and password are kept only with a valid URL: a blank URL skips them, and
            // if new Uri throws, the exception is swallowed before either credential is set, so
            // all three stay null.
            if (!string.IsNullOrWhiteSpace(url))
            {
                try
                {
                    globalConfig.AuthenticationUri = new Uri(url);
                    globalConfig.UserName = user;
                    globalConfig.Password = password;
                    
                }
                catch
                {
                    //eat
                }
            }

            if (!string.IsNullOrWhiteSpace(encoding))
            {
                // This call is not wrapped, so an unknown encoding name throws out of
                // ReadGlobalConfiguration and therefore out of Initialize.
                globalConfig.Encoding = Encoding.GetEncoding(encoding);
            }

            if (!string.IsNullOrWhiteSpace(headers))
            {
                // If parsing or adding the headers throws, only a trace line is written and
                // configuration continues without those headers.
                try
                {
                    globalConfig.Headers.Add(WebSubmitHelper.ParseHeaders(headers));
                }
                catch
                {
                    // eat
                    Trace.WriteLine("Failed to parse headers");
                }
            }

            return globalConfig;
        }
    }
}

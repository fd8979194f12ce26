using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// A fresh copy of the server's deployment (ElbeRix.Flow.Server's bin with Connectors.xml; Web.config, with the
    /// given appSettings replaced, as the configuration) and an application domain on it, in which connectors are
    /// created from the registered species as the server's ConnectorTaskService creates them. Nothing is loaded from
    /// the test's output.
    /// </summary>
    public sealed class ServerDeployment : IDisposable
    {
        private readonly string root;
        private readonly AppDomain domain;

        public ServerDeployment() : this(new (string, string)[0])
        {
        }

        /// <param name="appSettings">Settings that replace (or add to) those of Web.config.</param>
        internal ServerDeployment(params (string Key, string Value)[] appSettings)
        {
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "ElbeRix.sln")))
            {
                repo = Path.GetDirectoryName(repo) ?? throw new InvalidOperationException("ElbeRix.sln not found above the test output.");
            }

            var web = Path.Combine(repo, "ElbeRix.Flow.Server");
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "flow-deployment-" + Guid.NewGuid().ToString("N"))).FullName;
            Bin = Path.Combine(root, "bin");
            foreach (var file in Directory.GetFiles(Path.Combine(web, "bin"), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(Bin, file.Substring(Path.Combine(web, "bin").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElbeRix.Tests.dll"), Path.Combine(Bin, "ElbeRix.Tests.dll"));

            var config = XDocument.Load(Path.Combine(web, "Web.config"));
            foreach (var (key, value) in appSettings)
            {
                config.Root.Element("appSettings").Elements("add").Where(e => (string)e.Attribute("key") == key).Remove();
                config.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", key), new XAttribute("value", value)));
            }
            ConfigurationFile = Path.Combine(Bin, "Web.config");
            config.Save(ConfigurationFile);

            domain = AppDomain.CreateDomain("deployment", null, new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = ConfigurationFile });
            Steps = (DeployedSteps)domain.CreateInstanceAndUnwrap(typeof(DeployedSteps).Assembly.FullName, typeof(DeployedSteps).FullName);
        }

        /// <summary>The deployment's bin folder (Connectors.xml, CustomConnectors/CustomConnectors.xml, the assemblies).</summary>
        public string Bin { get; }

        /// <summary>Web.config of the deployment, with the replaced settings.</summary>
        public string ConfigurationFile { get; }

        public DeployedSteps Steps { get; }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
                // A file still held open; the temp folder is cleaned later.
            }
        }
    }

    /// <summary>Runs steps in the domain of a deployment (whose base folder is the deployment's bin).</summary>
    public class DeployedSteps : MarshalByRefObject
    {
        /// <summary>The server's connector documents, read from the bin folder as ServerDocumentProvider reads them from ~/bin.</summary>
        private sealed class Documents : IConnectorDocumentProvider
        {
            public XDocument GetConnectorsDocument()
            {
                return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Connectors.xml"));
            }

            public XDocument GetCustomConnectorsDocument()
            {
                return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomConnectors", "CustomConnectors.xml"));
            }
        }

        /// <summary>Creates a connector of the species as ConnectorTaskService does (after its licence check).</summary>
        private static ApiConnectorBase Create(string species, Dictionary<string, string> configuration)
        {
            var service = new ConnectorTaskService(null, new XmlConnectorInfoProvider(new Documents()), null, null, null, null, null, null);
            return (ApiConnectorBase)service.CreateConnector(new ServerConnector { Name = species, Species = species, Configuration = configuration });
        }

        /// <summary>
        /// Runs the method of the class picked from the connector's metadata tree with the inputs (name, value, name, value...) as
        /// constants; the result as text: a file's bytes as UTF-8, a record as name=value pairs joined by ';', a table one record a line.
        /// </summary>
        public string Run(string species, Dictionary<string, string> configuration, string type, string method, params string[] inputs)
        {
            var pairs = Enumerable.Range(0, inputs.Length / 2).Select(i => (inputs[2 * i], (object)inputs[2 * i + 1])).ToArray();
            return Describe(ApiStep.Run(Create(species, configuration), type, method, pairs).GetAwaiter().GetResult());
        }

        /// <summary>The type of the connector created for the species (with no settings).</summary>
        public string TypeOf(string species)
        {
            return Create(species, new Dictionary<string, string>()).GetType().FullName;
        }

        private static string Describe(Trinket trinket)
        {
            switch (trinket)
            {
                case BinaryStreamTrinket binary:
                    return Encoding.UTF8.GetString(binary.ToByteArray().GetAwaiter().GetResult());
                case TableTrinket table:
                    return string.Join("\n", table.ToRecords().AsTask().GetAwaiter().GetResult().Select(Describe));
                case RecordTrinket record:
                    return string.Join(";", record.Select(f => f.Key + "=" + Describe(f.Value)));
                default:
                    return trinket?.ToString();
            }
        }
    }
}

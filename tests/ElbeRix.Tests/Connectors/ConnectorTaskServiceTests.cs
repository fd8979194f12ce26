/*
 * Runs one XML-file step through ConnectorTaskService with a licence built from an empty temporary
 * folder, and checks that the step fails before writing its output. Two nested classes supply the
 * connector species document and a single named connector instance. The service resolves the
 * step's connector name "xml" to the species "xmlfile" and is refused because that species has no
 * licence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Connector.XmlFileConnector;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using Elberix.FlowHome.Flow.Contract.License;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>A connector step run as the server runs it: species from the connectors document, licence checked by the real ServerLicense.</summary>
    public class ConnectorTaskServiceTests
    {
        /// <summary>
        /// Lists one species, xmlfile, mapped to the XmlFileConnector assembly and type; there is
        /// no custom connectors document.
        /// </summary>
        private sealed class Documents : IConnectorDocumentProvider
        {
            public XDocument GetConnectorsDocument() => XDocument.Parse("<connectors><connector species=\"xmlfile\" displayName=\"XML file\" assembly=\"ElbeRix.Flow.Connector.XmlFileConnector\" type=\"ElbeRix.Flow.Connector.XmlFileConnector.XmlFileConnector\"/></connectors>");
            public XDocument GetCustomConnectorsDocument() => null;
        }

        /// <summary>The server's store of connector instances: only the lookup is used.</summary>
        private sealed class Connectors : IConnectorSource
        {
            /// <summary>
            /// Only the name "xml" resolves, to an xmlfile instance with an empty configuration,
            /// and any other name gives null. Every other member throws, so an unexpected call
            /// fails the test.
            /// </summary>
            public ServerConnector GetConnectorOrNull(string name, Guid? id = null) => name == "xml" ? new ServerConnector { Name = "xml", Species = "xmlfile", Configuration = new Dictionary<string, string>() } : null;
            public List<ServerConnector> GetConnectors() => throw new NotSupportedException();
            public void StoreOrUpdateConnector(ServerConnector connector) => throw new NotSupportedException();
            public void DeleteConnector(string name, Guid? id = null) => throw new NotSupportedException();
            public List<SharedConnectorConfiguration> GetConnectorConfigurations() => throw new NotSupportedException();
            public void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration) => throw new NotSupportedException();
            public List<ServerConnectorService> GetConnectorServices() => throw new NotSupportedException();
            public List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus() => throw new NotSupportedException();
            public void StoreOrUpdateConnectorService(ServerConnectorService connectorService) => throw new NotSupportedException();
            public ServerConnectorService GetConnectorServiceOrNull(Guid id) => throw new NotSupportedException();
            public void DeleteConnectorService(Guid id) => throw new NotSupportedException();
            public List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid connectorService) => throw new NotSupportedException();
            public void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys) => throw new NotSupportedException();
            public void DeleteConfigurationKeys(Guid connectorService) => throw new NotSupportedException();
            public void UpdateConnectorService(ServerConnectorService connectorService) => throw new NotSupportedException();
        }

        [Fact]
        public async Task WithoutALicenceTheXmlFileStepIsRefusedAndWritesNothing()
        {
            // A new folder named with a GUID keeps each run apart. It serves as both licence paths
            // and holds the target file.
            var storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "flow-storage-" + Guid.NewGuid().ToString("N"))).FullName;
            var file = Path.Combine(storage, "out.xml");
            // Both path arguments point at the same empty folder, so ServerLicense finds no
            // licence file in it.
            var licence = new ServerLicense(storage, storage, new LicenseFileMigration(NullLogger.Instance), new ElbeRix.Framework.DotNet.Storage.FileManager(), new LicenseCertificateFileReader(NullLogger.Instance), new LicenseUsageValidator());
            // Only the connector source, the info provider and the licence service are given; the
            // other five arguments are null.
            var service = new ConnectorTaskService(new Connectors(), new XmlConnectorInfoProvider(new Documents()), new ServerLicenseService(null, licence), null, null, null, null, null);
            XNamespace ns = XmlFileConnector.Namespace;
            // The command would create out.xml in the storage folder with the root element
            // "order", and the step names connector "xml".
            var task = new ConnectorTask("step1", new XElement("command", new XElement(ns + "createXMLFile", new XElement(ns + "fileNameTemplate", file), new XElement(ns + "rootName", "order"))), "xml", "result");

            // No licence file in the storage folder: the server grants no usage rights, so the species is refused before the connector loads.
            var refused = await Assert.ThrowsAsync<NotSupportedException>(() => service.ExecuteAsync(null, Guid.NewGuid(), Guid.NewGuid(), task, "Write order", new Dictionary<string, Trinket>(), null, null, null, null, CancellationToken.None));
            // The exact message is asserted, and the missing file shows that nothing was written
            // before the refusal.
            Assert.Equal("Custom connector is unlicensed.", refused.Message);
            Assert.False(File.Exists(file));
            Directory.Delete(storage, true);
        }
    }
}

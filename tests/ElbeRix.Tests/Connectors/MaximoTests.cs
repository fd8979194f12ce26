/*
 * Tests the Maximo connector and the generic Maximo connector against an in-memory Maximo SOAP
 * service started on a free local port for each test. Command loads the asset service's WSDL from
 * that service, builds a MaximoCommand and sets its parameter values; Run executes a command
 * through ConnectorRun with a site value and a login. Further tests check the order clause sent
 * for a descending query, how compound and null inputs are saved and written, and that a client
 * whose code compiles with a warning is still built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Maximo;
using ElbeRix.Flow.Connector.Maximo.Maximo;
using ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper;
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework.Diagnostic;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class MaximoTests
    {
        /// <summary>
        /// Every parameter name given must exist on the operation, or Single throws.
        /// </summary>
        private static MaximoCommand Command(string server, string operation, params (string Name, string Value)[] values)
        {
            var wsdlAddress = server + "/meaweb/wsdl/MXASSET.wsdl";
            var command = new MaximoCommand(new MaximoServiceWrapper(XDocument.Load(wsdlAddress), MaximoServiceWrapper.ServiceType.ObjectService, wsdlAddress), operation);
            foreach (var value in values)
            {
                command.Parameters.Single(p => p.Name == value.Name).Value = value.Value;
            }
            return command;
        }

        /// <summary>
        /// The "site" flow value lets a parameter written as "{site}" resolve to BEDFORD; only the
        /// password varies between calls.
        /// </summary>
        private static Task<Trinket> Run(MaximoCommand command, string password = "secret") =>
            ConnectorRun.Run(new MaximoConnector(), command.ToXElement(), new Dictionary<string, Trinket> { { "site", StringTrinket.Create("BEDFORD") } }, null, "maxadmin", password);

        [Fact]
        public async Task AddsAnAssetAndQueriesItThroughBothConnectors()
        {
            var server = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            // Disposing the started service at the end of the block shuts it down, also when an
            // assertion fails.
            using (MaximoSoapService.MaximoSoapService.Start(server, "maxadmin", "secret"))
            {
                // The first asset takes its site from "{site}", so the query below can check that
                // the placeholder was resolved.
                Assert.Equal("OK", (await Run(Command(server, "Create", ("ASSETNUM", "PUMP-7"), ("SITEID", "{site}"), ("DESCRIPTION", "Feed pump")))).ToString());
                Assert.Equal("OK", (await Run(Command(server, "Create", ("ASSETNUM", "FAN-2"), ("SITEID", "{site}"), ("DESCRIPTION", "Fan")))).ToString());

                // Only PUMP-7 comes back for this ASSETNUM value, so FAN-2 must not match it.
                var table = (TableTrinket)await Run(Command(server, "Query", ("ASSETNUM", "SW:PUMP")));
                var record = Assert.Single(await table.ToRecords());
                Assert.Equal("Feed pump", record["DESCRIPTION"].ToString());
                Assert.Equal("BEDFORD", record["SITEID"].ToString());

                // Creating PUMP-7 a second time fails with the service's own message.
                var duplicate = await Assert.ThrowsAsync<MaximoSOAPException>(() => Run(Command(server, "Create", ("ASSETNUM", "PUMP-7"), ("SITEID", "BEDFORD"))));
                Assert.Contains("already exists", duplicate.Message);
                // A wrong password fails the request with a message asking to log in.
                Assert.Contains("log in", (await Assert.ThrowsAsync<MaximoSOAPException>(() => Run(Command(server, "Query"), "wrong"))).Message);

                // The generic connector lists the services from the registry and calls the query method of a compiled client.
                var configuration = new Dictionary<string, string> { { "serverName", server.Substring("http://".Length) }, { "user", "maxadmin" }, { "password", "secret" } };
                var connector = new MaximoGenericConnector();
                connector.Initialize(configuration, null, "test", null);
                var wrapper = new MaximoGenericWrapper(connector.ConnectorConfig);
                // AllServices is read only after ReLoad has run.
                wrapper.ReLoad(new TimeMeasurement("test"));
                Assert.Contains("MXASSET", wrapper.AllServices);

                var method = wrapper.GetWsWrapper("MXASSET").GetWsMethods().Single(m => m.Name == "QueryMXASSET");
                // The method's input has a single field whose class holds the query; the ASSET
                // class within it carries ASSETNUM.
                var query = ((ElbeRix.Flow.WsRuntime.WsElements.WsFieldClass)method.Input.WsFields.Single()).WsClass;
                var asset = ((ElbeRix.Flow.WsRuntime.WsElements.WsFieldClass)query.WsFields.Single(f => f.Name == "ASSET")).WsClass;
                // The value is the placeholder "{number}", filled from the flow value passed to
                // the run below.
                asset.WsFields.Single(f => f.Name == "ASSETNUM").Value.Set("{number}", true);
                var task = new MaximoGenericTaskConfig { ServiceName = "MXASSET", ServiceMethod = method }.WriteXElement();
                // Of the two assets only FAN-2, described as "Fan", has that number.
                var result = (TableTrinket)await ConnectorRun.Run(connector, task, new Dictionary<string, Trinket> { { "number", StringTrinket.Create("FAN-2") } }, configuration);
                Assert.Equal("Fan", Assert.Single(await result.ToRecords())["DESCRIPTION"].ToString());
            }
        }

        [Fact]
        public async Task SendsTheDescendingOrderOfAStoredQuery()
        {
            var server = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            // A second free port for the listener, kept apart from the service that only serves
            // the WSDL here.
            var soapAddress = $"http://127.0.0.1:{ConnectorRun.FreePort()}/services/";
            using (MaximoSoapService.MaximoSoapService.Start(server, "maxadmin", "secret"))
            using (var listener = new HttpListener { Prefixes = { soapAddress } })
            {
                // The query goes to a listener that keeps the request and answers with an empty result set.
                var wsdlAddress = server + "/meaweb/wsdl/MXASSET.wsdl";
                var wsdl = XDocument.Load(wsdlAddress);
                // Every address element gets the listener's location, so the query's SOAP call
                // goes to the listener instead of the service.
                foreach (var address in wsdl.Descendants().Where(e => e.Name.LocalName == "address"))
                {
                    address.SetAttributeValue("location", soapAddress);
                }
                var command = new MaximoCommand(new MaximoServiceWrapper(wsdl, MaximoServiceWrapper.ServiceType.ObjectService, wsdlAddress), "Query") { OrderByColumn = "ASSETNUM", OrderIsAscending = false };
                // The listener must be started before the query is sent, or the call would find
                // nothing listening.
                listener.Start();
                // Serves exactly one request and returns its body, so the assertion below can read
                // what the connector sent.
                var request = Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var reply = System.Text.Encoding.UTF8.GetBytes("<Envelope><Body><QueryMXASSETResponse><MXASSETSet /></QueryMXASSETResponse></Body></Envelope>");
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                    return body;
                });
                Assert.Empty(await ((TableTrinket)await Run(command)).ToRecords());
                // Awaiting the task also waits for the listener to have answered before the block
                // disposes it.
                Assert.Contains("orderby=\"ASSETNUM desc\"", await request);
            }
        }

        [Fact]
        public void SavesACompoundInputAsOneElementHoldingAllItsSubInputs()
        {
            var server = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (MaximoSoapService.MaximoSoapService.Start(server, "maxadmin", "secret"))
            {
                // The asset of the query gets a meter, a compound of two fields.
                XNamespace xsd = "http://www.w3.org/2001/XMLSchema";
                var wsdlAddress = server + "/meaweb/wsdl/MXASSET.wsdl";
                var wsdl = XDocument.Load(wsdlAddress);
                // The meter is added to the first sequence inside the ASSET element, so the Query
                // operation sees it as one of the asset's fields.
                wsdl.Descendants(xsd + "element").First(e => (string)e.Attribute("name") == "ASSET").Descendants(xsd + "sequence").First().Add(
                    new XElement(xsd + "element", new XAttribute("name", "ASSETMETER"), new XElement(xsd + "complexType", new XElement(xsd + "sequence",
                        new XElement(xsd + "element", new XAttribute("name", "METERNAME"), new XAttribute("type", "xsd:string")),
                        new XElement(xsd + "element", new XAttribute("name", "READING"), new XAttribute("type", "xsd:string"))))));
                var operation = MaximoObjectService.FromXml(wsdl, wsdlAddress, false).GetOperation("Query");
                // A field with a complex type of its own comes back as a MaximoCompoundParameter.
                var meter = (MaximoCompoundParameter)operation.GetParameter("ASSETMETER");
                meter.AddInput("METERNAME", "RUNHOURS");
                meter.AddInput("READING", "120");
                operation.AddInput(meter);
                // Both sub-inputs must be saved under one compoundParameter element, not as two
                // separate ones.
                var compound = Assert.Single(operation.SaveInput().Root.Element("parameterCollection").Elements("compoundParameter"));
                // Sub-parameters keep the order in which they were added.
                Assert.Equal(new[] { "METERNAME", "READING" }, compound.Element("subParameterCollection").Elements("parameter").Select(p => (string)p.Attribute("name")));
            }
        }

        [Fact]
        public void WritesAnInputWhoseValueIsNullAsAnEmptyElement()
        {
            var server = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (MaximoSoapService.MaximoSoapService.Start(server, "maxadmin", "secret"))
            {
                var wsdlAddress = server + "/meaweb/wsdl/MXASSET.wsdl";
                var operation = MaximoObjectService.FromXml(XDocument.Load(wsdlAddress), wsdlAddress, false).GetOperation("Query");
                // A null value must still be saved and sent, as an empty element.
                operation.AddInput("DESCRIPTION", null);
                // The saved input holds the single DESCRIPTION parameter with empty text.
                Assert.Equal("", Assert.Single(operation.SaveInput().Root.Element("parameterCollection").Elements("parameter")).Value);
                // The SOAP envelope carries DESCRIPTION as an element with empty content.
                Assert.Equal("", operation.CreateSOAPEnvelope().Descendants().Single(e => e.Name.LocalName == "DESCRIPTION").Value);
            }
        }

        /// <summary>A service client that compiles with a warning only (its operation Discover hides the base client's) is built.</summary>
        [Fact]
        public void AServiceWhoseClientCompilesWithAWarningIsBuilt()
        {
            // A GUID name in the temp folder keeps parallel runs from sharing the WSDL file.
            var wsdl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wsdl");
            File.WriteAllText(wsdl, @"<wsdl:definitions xmlns:wsdl=""http://schemas.xmlsoap.org/wsdl/"" xmlns:soap=""http://schemas.xmlsoap.org/wsdl/soap/"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:tns=""urn:assets"" targetNamespace=""urn:assets"">
  <wsdl:types><xs:schema elementFormDefault=""qualified"" targetNamespace=""urn:assets"">
    <xs:element name=""Discover""><xs:complexType><xs:sequence /></xs:complexType></xs:element>
    <xs:element name=""DiscoverResponse""><xs:complexType><xs:sequence /></xs:complexType></xs:element>
  </xs:schema></wsdl:types>
  <wsdl:message name=""DiscoverIn""><wsdl:part name=""parameters"" element=""tns:Discover"" /></wsdl:message>
  <wsdl:message name=""DiscoverOut""><wsdl:part name=""parameters"" element=""tns:DiscoverResponse"" /></wsdl:message>
  <wsdl:portType name=""AssetsPortType""><wsdl:operation name=""Discover""><wsdl:input message=""tns:DiscoverIn"" /><wsdl:output message=""tns:DiscoverOut"" /></wsdl:operation></wsdl:portType>
  <wsdl:binding name=""AssetsBinding"" type=""tns:AssetsPortType""><soap:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""Discover""><soap:operation soapAction=""urn:assets/Discover"" style=""document"" /><wsdl:input><soap:body use=""literal"" /></wsdl:input><wsdl:output><soap:body use=""literal"" /></wsdl:output></wsdl:operation>
  </wsdl:binding>
  <wsdl:service name=""Assets""><wsdl:port name=""AssetsPort"" binding=""tns:AssetsBinding""><soap:address location=""http://localhost/assets"" /></wsdl:port></wsdl:service>
</wsdl:definitions>");
            try
            {
                // The WSDL is read from a file URI; building the wrapper generates and compiles
                // the client.
                var wrapper = new WsWrapper(new WsDefinition { Wsdl = new Uri(wsdl).AbsoluteUri, ServerName = "127.0.0.1", SoapVersion = ElbeRix.Flow.WsRuntime.DataObjects.SoapVersion.Soap });
                // The single operation Discover must be listed, which shows that the compile
                // warning did not stop the build.
                Assert.Equal("Discover", Assert.Single(wrapper.GetWsMethods()).Name);
            }
            finally
            {
                // The file is deleted whether or not the wrapper was built.
                File.Delete(wsdl);
            }
        }
    }
}

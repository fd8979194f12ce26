/*
 * Checks the NiceLabelConnector print step in two ways. In the first test a TcpListener accepts
 * one connection and parses what arrives as XML while the connector runs a print task whose
 * attributes and variable hold {name} placeholders; the test then asserts the substituted label
 * path, printer, quantity and variable in the received document. The second test expects parsing a
 * task without a qty attribute to throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.NiceLabel;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class NiceLabelTests
    {
        /// <summary>
        /// Builds a print element in the connector's namespace with the given attributes and one
        /// variable, Article, bound to {article}.
        /// </summary>
        private static XElement Task(params XAttribute[] attributes)
        {
            XNamespace ns = NiceLabelConnector.Namespace;
            return new XElement(ns + "print", attributes,
                new XElement(ns + "variables", new XElement(ns + "variable", new XAttribute("name", "Article"), "{article}")));
        }

        [Fact]
        public async Task SendsThePrintCommandsToTheAutomationService()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Accepting starts before the step runs so the connector's connection is picked up;
            // the task completes with the document once it has been read.
            var received = System.Threading.Tasks.Task.Run(async () =>
            {
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    return XDocument.Load(client.GetStream());
                }
            });
            var config = new Dictionary<string, string> { { "host", "127.0.0.1" }, { "port", ((IPEndPoint)listener.LocalEndpoint).Port.ToString() } };

            // The placeholders are filled from the variables: article A-17 gives
            // C:\labels\A-17.nlbl, and qty gives 3.
            var result = await ConnectorRun.Run(new NiceLabelConnector(), Task(new XAttribute("printer", "Zebra"), new XAttribute("label", "C:\\labels\\{article}.nlbl"), new XAttribute("qty", "{qty}")),
                new Dictionary<string, Trinket> { { "article", StringTrinket.Create("A-17") }, { "qty", NumericTrinket.Create(3) } }, config);

            // Expected shape: the root holds a label element whose name is the label path, with a
            // print_job child carrying printer, quantity and variable elements.
            var job = (await received).Root.Element("label").Element("print_job");
            listener.Stop();
            Assert.Equal("OK", result.ToString());
            Assert.Equal("C:\\labels\\A-17.nlbl", (string)job.Parent.Attribute("name"));
            Assert.Equal(new[] { "Zebra", "3" }, new[] { (string)job.Attribute("printer"), (string)job.Attribute("quantity") });
            Assert.Equal("A-17", job.Elements("variable").Single(v => (string)v.Attribute("name") == "Article").Value);
        }

        [Fact]
        public void TaskWithoutQuantityIsRejected()
        {
            var connector = new NiceLabelConnector();
            connector.Initialize(new Dictionary<string, string>(), null, "test", null);
            // Parsing alone must fail, so no connection is made; Initialize with empty settings
            // suffices for ParseTask.
            Assert.Throws<InvalidOperationException>(() => connector.ParseTask(Task(new XAttribute("printer", "Zebra"), new XAttribute("label", "x.nlbl"))));
        }
    }
}

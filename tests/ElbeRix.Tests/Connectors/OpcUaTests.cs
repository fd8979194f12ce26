/*
 * Runs the OPC UA connector's browse, read, write and method-call steps against an in-memory
 * server on localhost. The steps run inside Steps, created in a separate application domain that
 * the test unloads afterwards, and return their results as strings for the test to check. Children
 * and Run are the helpers those steps share: one asks the metadata service for a node's children,
 * the other binds constant inputs and runs an operation as a MethodCallTask through ConnectorRun.
 * A second test checks by reflection the .NET type given for OPC UA audio data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.OPCUA;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.Engine.Runtime.Data;
using Opc.Ua.Server;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>OPC UA steps against the in-memory server stand-in on localhost.</summary>
    public class OpcUaTests
    {
        /// <summary>
        /// A new metadata service per call; the configuration carries the server URL.
        /// </summary>
        private static IList<ApiTreeNode> Children(Dictionary<string, string> configuration, ApiTreeNode node) =>
            new OPCUAMetadataService().GetChildNodes(new GetChildNodesRequest { ApiTreeNode = node, Configuration = configuration }).ApiTreeNodes;

        /// <summary>
        /// Binds the given inputs onto the operation object itself, so a later call with the same
        /// operation still sees earlier values unless they are rebound.
        /// </summary>
        private static Task<Trinket> Run(Dictionary<string, string> configuration, OperationDescription operation, params (string Name, object Value)[] inputs)
        {
            foreach (var (name, value) in inputs)
            {
                operation.Inputs.Single(i => i.Identifier == name).RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, value);
            }
            return ConnectorRun.Run(new OPCUAConnector(), new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>(), configuration);
        }

        /// <summary>
        /// The steps, in a fresh application domain on the test config (its SharedSecret): once a test has used
        /// System.Web's HttpUtility, Mono's web configuration answers appSettings in the test domain.
        /// </summary>
        public sealed class Steps : MarshalByRefObject
        {
            /// <summary>
            /// Returns three strings: the read after the write, the sum from the method call, and
            /// the failure report once the server has stopped.
            /// </summary>
            public string[] Run()
            {
                var url = $"opc.tcp://localhost:{ConnectorRun.FreePort()}";
                var values = new List<string>();
                // Disposing the server at the end of the block stops it, which the request after
                // the block depends on.
                using (InMemoryServer.StartDemo(url))
                {
                    var configuration = new OPCUAConnectorConfiguration { ServerUrl = url }.ToDictionary();
                    var metadata = new OPCUAMetadataService();
                    var server = metadata.GetRootNodes(new GetRootNodesRequest { Configuration = configuration }).ApiTreeNodes.Single(n => n.Identifier == "dynamicRoot");
                    // The Demo node's children are asked for separately, since the root's child
                    // nodes are not loaded that deep.
                    var demo = Children(configuration, server.ChildNodes.Single(n => n.DisplayName == "Demo"));
                    // The operations for Message hang on its first child node.
                    var message = demo.Single(n => n.DisplayName == "Message").ChildNodes[0].Operations;

                    OpcUaTests.Run(configuration, message.Single(o => o.DisplayName == "Write detailed"), ("input", "Hi from Flow")).GetAwaiter().GetResult();
                    var read = (RecordTrinket)OpcUaTests.Run(configuration, message.Single(o => o.DisplayName == "Read detailed")).GetAwaiter().GetResult();
                    values.Add(read["Successful"] + " " + read["Result"]);

                    // Pump's operations come from GetOperations, and Add's parameters must be
                    // fetched and set before inputs can be bound.
                    var add = metadata.GetOperations(new GetOperationsRequest { ApiTreeNode = demo.Single(n => n.DisplayName == "Pump"), Configuration = configuration })
                        .Operations.Single(o => o.DisplayName == "Add");
                    var parameters = metadata.GetParameters(new GetParametersRequest { Operation = add, Configuration = configuration }).Parameters;
                    add.Inputs = parameters.OfType<InputParameterDescription>().ToList();
                    add.Outputs = parameters.OfType<OutputParamterDescription>().ToList();
                    // a = 2 and b = 40 must give the output sum 42.
                    values.Add(((RecordTrinket)OpcUaTests.Run(configuration, add, ("a", 2), ("b", 40)).GetAwaiter().GetResult())["sum"].ToString());
                }

                // The URL now points to a stopped server, so the request must report a failure
                // instead of throwing.
                var failed = new OPCUAMetadataService().GetRootNodes(new GetRootNodesRequest { Configuration = new OPCUAConnectorConfiguration { ServerUrl = url }.ToDictionary() });
                // The failure's description sits on the single child of the last root node.
                values.Add(failed.AnyFailures + " " + failed.ApiTreeNodes.Last().ChildNodes.Single().Description);
                return values.ToArray();
            }
        }

        [Fact]
        public void BrowsesWritesReadsAndCallsAMethod()
        {
            // The new domain reuses the current setup information, so it reads the same
            // configuration file.
            var domain = AppDomain.CreateDomain("opcua", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Steps derives from MarshalByRefObject, so the returned object is a proxy and Run
                // executes in the new domain; only its string array comes back.
                var values = ((Steps)domain.CreateInstanceAndUnwrap(typeof(Steps).Assembly.FullName, typeof(Steps).FullName)).Run();
                Assert.Equal("True Hi from Flow", values[0]);
                Assert.Equal("42", values[1]);
                Assert.StartsWith("True ", values[2]);
                Assert.Contains("no OPC UA server", values[2]);
            }
            finally
            {
                // Unloading in finally drops the domain and what it loaded, also when an assertion
                // fails.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void AudioNodesHoldTheirBytes()
        {
            // The converter is not reachable from the test's code, so the static GetOPCType method
            // is fetched by full name and invoked by reflection.
            var getType = typeof(OPCUAConnector).Assembly.GetType("ElbeRix.Flow.Connector.OPCUA.TypeConvert").GetMethod("GetOPCType");
            Assert.Equal(typeof(byte[]), getType.Invoke(null, new object[] { Opc.Ua.DataTypes.AudioDataType }));
        }
    }
}

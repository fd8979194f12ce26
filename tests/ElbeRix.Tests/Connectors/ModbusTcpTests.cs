/*
 * Writes one holding register and reads it back through connector steps against a Modbus slave
 * listening on a loopback port chosen by the system, then expects a read that runs past the last
 * register address to fail. Run builds each step from the connector's MetadataService, requested
 * without configuration: it picks the root node by display name and the operation whose identifier
 * contains the method name, gives every input a constant value, and executes it through
 * ConnectorRun with the port in the connector configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.ModbusTCP;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using Modbus.Device;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>Modbus TCP steps against the device stand-in on 127.0.0.1.</summary>
    public class ModbusTcpTests
    {
        private static Task<Trinket> Run(int port, string group, string method, params (string Name, object Value)[] inputs)
        {
            var metadata = new MetadataService();
            var root = metadata.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.Single(n => n.DisplayName == group);
            var operation = root.Operations.Single(o => o.Identifier.Contains(method));
            foreach (var input in operation.Inputs)
            {
                // Each input takes the value whose name its identifier ends with; Single throws on
                // no match or several, so each input of the operation must be matched by exactly
                // one given name.
                var value = inputs.Single(i => input.Identifier.EndsWith(i.Name)).Value;
                input.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = value };
            }
            var configuration = new ModbusTCPConnectorConfiguration { Address = "127.0.0.1", Port = port };
            return ConnectorRun.Run(new ModbusTCPConnector(), new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>(), configuration.ToDictionary());
        }

        [Fact]
        public async Task WrittenRegistersReadBackAndABadAddressIsRefused()
        {
            // Port 0 lets the system choose; the actual port is read from the listener's endpoint
            // once the slave is listening.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            using (var device = ModbusTcpSlave.CreateTcp(1, listener))
            {
                device.Listen();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;

                await Run(port, "Write Operations", "WriteSingleRegister", ("startingAddress", "10"), ("quantity", "42"), ("slave", "1"));
                var read = (TableTrinket)await Run(port, "Read Operations", "ReadHoldingRegister", ("startingAddress", "10"), ("quantity", "1"), ("slave", "1"));

                Assert.Equal("42", (await read.ToRecords()).Single()["Value"].ToString());
                // Registers 65534 to 65538 run past the last address 65535, and Modbus answers
                // with exception code 2, illegal data address; ToString is checked because it also
                // carries the text of inner exceptions.
                var error = await Assert.ThrowsAnyAsync<Exception>(() => Run(port, "Read Operations", "ReadHoldingRegister", ("startingAddress", "65534"), ("quantity", "5"), ("slave", "1")));
                Assert.Contains("Exception Code: 2", error.ToString());
            }
        }
    }
}

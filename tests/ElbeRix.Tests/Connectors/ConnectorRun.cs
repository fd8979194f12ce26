/*
 * Helpers for connector tests. One drives a connector through a whole step, and the other hands
 * out a loopback port that was free a moment before. Run holds no state, and each call initializes
 * the connector again before the task is parsed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>Runs a step as the server's ConnectorTaskService does: Initialize, ParseTask, Execute.</summary>
    internal static class ConnectorRun
    {
        public static Task<Trinket> Run(IFlowConnector connector, XElement task, IDictionary<string, Trinket> input,
                                        Dictionary<string, string> configuration = null, string user = "", string password = "")
        {
            // A null configuration becomes an empty dictionary, so callers may omit it. Initialize
            // runs before ParseTask, matching the order given above.
            connector.Initialize(configuration ?? new Dictionary<string, string>(), null, "test", null);
            // The input is copied into a new dictionary, so the step gets its own map rather than
            // the caller's. The step runs with no authorizations, an in-memory treasurer and
            // in-memory tables.
            return connector.ParseTask(task).Execute(new Dictionary<string, Trinket>(input), user, password, Enumerable.Empty<ITaskAuthorization>(),
                new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        public static int FreePort()
        {
            // Port 0 makes the operating system choose a free port. The listener is stopped at
            // once, so the port is only likely, not certain, to be free when the caller binds it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

// Stand-in host of the print scheduler service: http://127.0.0.1:<port>/PrintScheduler/<instance>,
// the address the print scheduler client (Seagull.Services.PrintScheduler) builds from its defaults (port 5150,
// instance "Service"). The real service speaks net.tcp; Mono 6.8's net.tcp listener intermittently loses accepted
// connections, so the stand-in and the client use basic HTTP.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Seagull.Services.PrintScheduler.Contracts;

namespace PrintSchedulerService
{
    public static class PrintSchedulerHost
    {
        /// <summary>
        /// Opens the service at 127.0.0.1; requests addressed to localhost are served too (the
        /// listener matches any host name). Close the host to stop it.
        /// </summary>
        public static ServiceHost Open(int port = 5150, string instanceName = "Service", params string[] printers)
        {
            var host = new ServiceHost(new PrintSchedulerStandIn(printers));
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var path = string.IsNullOrWhiteSpace(instanceName) ? string.Empty : "/" + instanceName;
            host.AddServiceEndpoint(typeof(IPrintSchedulerService), binding, $"http://127.0.0.1:{port}/PrintScheduler{path}");
            host.Open();
            return host;
        }
    }

    internal static class Program
    {
        /// <summary>
        /// PrintSchedulerService.exe [--port 5150] [--instance Service] [--printer NAME]...
        /// runs until Ctrl+C or until the process is killed.
        /// </summary>
        private static void Main(string[] args)
        {
            var port = 5150;
            var instance = "Service";
            var printers = new List<string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--instance": instance = args[i + 1]; break;
                    case "--printer": printers.Add(args[i + 1]); break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }

            using (var stop = new ManualResetEvent(false))
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                var host = PrintSchedulerHost.Open(port, instance, printers.ToArray());
                Console.WriteLine($"Print scheduler stand-in listening on {host.Description.Endpoints[0].Address}");
                stop.WaitOne();
                host.Close();
            }
        }
    }
}

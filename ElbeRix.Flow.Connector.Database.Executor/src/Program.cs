/*
 * Runs the database executor as a separate process started with four positional arguments. It
 * installs an assembly resolver, hosts DbExecutor on a local named-pipe endpoint keyed by the
 * instance ID, and then makes a single data-less connection to the launcher's pipe once the host
 * is open. After that the main thread blocks. A ten-second timer ends the process once no call has
 * touched LastUse for more than five minutes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using ElbeRix.Flow.Connector.ExecutorContracts;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Database.Executor
{
    /// <summary>
    /// Programm start für den DB Executor
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Der ServiceHost-Instanz.
        /// </summary>
        private static ServiceHost _serviceHost;

        /// <summary>
        /// Event, auf das der Hauptthread wartet.
        /// </summary>
        private static readonly ManualResetEvent mre = new ManualResetEvent(false);

        /// <summary>
        /// Written by DbExecutor on service threads and read by the timer callback.
        /// </summary>
        internal static DateTime LastUse;

        private static void Main(string[] args)
        {
            // Fewer than four arguments make this indexing throw before anything is hosted.
            var instanceID = args[0];

            var basePath = args[1];

            // assembly file names and paths
            var assemblyPaths = args[2];

            // executor pipe name
            var mainPipeName = args[3];

            Dictionary<string, string> assemblyPathDict;
            using (var ms = new MemoryStream(Convert.FromBase64String(assemblyPaths)))
            {
                var serializer = new NetDataContractSerializer();
                // The decoded bytes must hold a serialized map from simple assembly name to file
                // path. Any other type yields null through "as".
                assemblyPathDict = serializer.Deserialize(ms) as Dictionary<string, string>;
            }

            if (assemblyPathDict == null)
			{
                throw new Exception("Error while resolving dll paths");
            }

            AppDomain.CurrentDomain.AssemblyResolve += (sender, resolveArgs) =>
            {
                if (assemblyPathDict.ContainsKey(resolveArgs.Name.Split(',')[0]))
                {
                    return Assembly.LoadFile(assemblyPathDict[resolveArgs.Name.Split(',')[0]]);
                }

                var dllFilename = resolveArgs.Name.Split(',')[0] + ".dll";
                if (!File.Exists(Path.Combine(basePath, dllFilename)))
                {
                    // Returning null lets the runtime report the load failure as usual.
                    return null;
                }

                var dllPath = Path.Combine(basePath, dllFilename);

                return Assembly.LoadFile(dllPath);
            };

            _serviceHost = new ServiceHost(typeof(DbExecutor), new Uri("net.pipe://localhost/" + instanceID)); /* <-- Type of service class we want to host. */

            _serviceHost.AddServiceEndpoint(typeof(IAdHocQueryExecutor), new NetNamedPipeBinding(),
                                               "dbExecutor");

            _serviceHost.Open();

            Console.WriteLine("Service started.");

            try
            {
                // The connection is made with a 2000 ms timeout and disposed at once without
                // writing anything. A timeout or any other error is swallowed, so the service
                // keeps running either way.
                using (var namedPipeClient = new NamedPipeClientStream(".", mainPipeName, PipeDirection.InOut))
                {
                    //Connect to the named pipe.
                    namedPipeClient.Connect(2000);
                }
            }
            catch
            {
            }

            // The idle countdown starts here rather than at process start.
            LastUse = DateTime.Now;
            var timer = new System.Timers.Timer
            {
                Interval = 1000*10,
                Enabled = true
            };
            timer.Elapsed += TimerOnElapsed;
            // The main thread waits here while the host serves calls. In this file, the process
            // ends through the timer's Kill.
            mre.WaitOne();
        }


        /// <summary>
        /// Aktion, die bei jedem angeforderten Timer-Event ausgeführt wird.
        /// </summary>
        /// <param name="sender">Die Ereignisquelle.</param>
        /// <param name="e">Die Ereignisdaten.</param>
        private static void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // With a 10-second tick, shutdown comes more than five minutes after the last call but
            // within about ten seconds of that point. For example, a last use at 10:00:00 is first
            // caught by a tick at about 10:05:10.
            if ((DateTime.Now - LastUse).TotalMinutes > 5)
            {
                try
                {
                    // Errors from Close are ignored so that Kill always runs.
                    _serviceHost.Close();
                }
                catch
                {
                }

                Process.GetCurrentProcess().Kill();
            }
        }
    }
}

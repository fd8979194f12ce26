/*
 * Opens sessions to an M3 server through the MvxSock library, runs transactions on them and logs
 * each step. Connect builds the session and wraps it in an instance. SetRecordLimit and Query then
 * act on the same SERVER_ID held in that instance. The limit stored by SetRecordLimit is handed to
 * each reader that Query returns. In Query, input fields are set on the session first, then Access
 * runs the transaction. The static counters, the debug log file and the log lock are shared by
 * every connection in the process, and Dispose closes the session.
 */
using Infor.M3.MvxSock;
using ElbeRix.Flow.Connector.ConfigurationSubSection;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ElbeRix.Flow.Connector.M3.Interface
{
    public class M3Connection : IDisposable
    {
        SERVER_ID sid;

        /// <summary>
        /// idCounter numbers connect attempts for the log only, while identityCounter numbers
        /// successful connections and becomes Identity.
        /// </summary>
        private static volatile uint idCounter;
        private static ulong identityCounter = 0;
        private static volatile uint connectionCount = 0;

        private static object padlock = new object();

        private static FileInfo debugFile;

        private readonly M3AdvancedConfiguration extendedConfiguration;
        private readonly string program;

        public static M3Connection Connect(string host, int port, string user, string password, string program, M3AdvancedConfiguration extendedConfiguration)
        {
            uint id = idCounter++;
            WriteToLog(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] [id {1}] Connecting to M3 server: host {2}, port {3}, user {4}, program {5}", DateTime.Now, id, host, port, user, program), extendedConfiguration);

            SERVER_ID sid = new SERVER_ID();

            M3Exception exception = null;
            // A nonzero return code means the connect failed; the error text is read from the same
            // session before anything else touches it.
            uint code = MvxSock.Connect(ref sid, host, port, user, password, program);
            if (code != 0)
                exception = new M3Exception((int)code, MvxSock.GetLastErrorW(ref sid));

            connectionCount++;
            WriteToLog(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] [id {1}] Connected. Current connection count: {2}", DateTime.Now, id, connectionCount), extendedConfiguration);

            // The exception is held back until after the count and log lines, so a failed attempt
            // is still logged and still raises connectionCount.
            if (exception != null)
                throw exception;

            return new M3Connection(sid, program, identityCounter++, extendedConfiguration);
        }

        internal M3Connection(SERVER_ID sid, string program, ulong identity, M3AdvancedConfiguration extendedConfiguration)
        {
            this.sid = sid;
            this.program = program;
            this.Identity = identity;
            this.extendedConfiguration = extendedConfiguration;
        }

        public ulong Identity { get; private set; }

        public bool CallSetLstMaxRec => extendedConfiguration.LimitNoOfResponses;

        public int ResponseLimit => extendedConfiguration.ResponseLimit;

        /// <summary>
        /// Stays zero until SetRecordLimit succeeds, and its value is passed to every reader
        /// created by Query.
        /// </summary>
        private int recordLimit;

        public void SetRecordLimit(int recordLimit)
        {
            // A negative limit sends no call and leaves the stored limit as it was.
            if (recordLimit < 0)
                return;

            try
            {
                // Call SetLstMaxRec to limit the number of records
                using (Query("SetLstMaxRec", new M3Field[] { M3FieldUtil.InputFields.MRCD(recordLimit.ToString() ?? "") }, Enumerable.Empty<M3Field>(), false)) { }

                // At this point, the call succeeded, so we can safely set the record limit
                this.recordLimit = recordLimit;
            }
            catch
            {
                // If calling SetLstMaxRec failed, we need to reset the record limit
                this.recordLimit = 0;
            }
        }

        /// <summary>
        /// Sets each input field on the session, runs the transaction and returns a reader over the
        /// response. When throwOnEmptyResult is false, return code 8 gives a reader flagged as
        /// empty instead of an exception; any other nonzero code throws M3Exception with the
        /// cleaned error text.
        /// </summary>
        public ITableTrinketReader Query(string transactionName, IEnumerable<M3Field> input, IEnumerable<M3Field> outputFields, bool throwOnEmptyResult)
        {
            StringBuilder inputString = new StringBuilder();
            inputString.Append($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] [id {Identity}] CALL {program} {transactionName} ");

            // Setup input fields
            foreach (M3Field field in input)
            {
                inputString.Append($"{field.Name} = '{field.Value}' ");

                // UseWide picks the wide-character calls here and for the error text below, and
                // the reader is given the same choice.
                if (extendedConfiguration.UseWide)
                    MvxSock.SetFieldW(ref sid, field.Name, field.Value);
                else
                    MvxSock.SetField(ref sid, field.Name, field.Value);
            }

            WriteToLog(inputString.ToString(), extendedConfiguration);

            // Execute query
            uint code = MvxSock.Access(ref sid, transactionName);

            // Fetch full error messages
            string error = string.Empty;
            M3Exception exception = null;
            if (code != 0)
            {
                error = extendedConfiguration.UseWide ? MvxSock.GetLastErrorW(ref sid) : MvxSock.GetLastError(ref sid);

                // Strips the status prefix, so an error of "NOK  Record missing" becomes "Record
                // missing".
                if (error.StartsWith("NOK "))
                    error = error.Substring(4).Trim();

                if (code != 8 /* and no records in result */ || throwOnEmptyResult)
                    exception = new M3Exception((int)code, error);
            }

            // The response is logged before any throw, so failures appear in the log with their
            // code.
            WriteToLog($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] [id {Identity}] RESP {program} {transactionName} {code} {error}", extendedConfiguration);

            if (exception != null)
                throw exception;

            // recordLimit is the value last stored by SetRecordLimit on this connection, not one
            // given per call.
            return new M3Reader(sid, outputFields, code == 8 /* because of no records in result */, error, extendedConfiguration.UseWide, recordLimit);
        }

        /// <summary>
        /// Appends a line to up to two logs under one process-wide lock, so lines from different
        /// connections are not interleaved.
        /// </summary>
        private static void WriteToLog(string message, M3AdvancedConfiguration extendedConfiguration)
        {
            lock (padlock)
            {
                // The debug log path is fixed once per process: a .log file named after this
                // assembly, in a logs folder under the application base directory.
                if (debugFile == null)
                    debugFile = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location) + ".log"));

                debugFile.Refresh();

                // This file is never created here; it is written only when it already exists.
                if (debugFile.Exists)
                {
                    using StreamWriter file = debugFile.AppendText();
                    file.WriteLine(message);
                }

                // The configured server log file and its folder are created when missing, and any
                // failure there is swallowed so logging never stops a call.
                if (extendedConfiguration.EnableLogging && !string.IsNullOrWhiteSpace(extendedConfiguration.ServerLogFilePath))
                {
                    try
                    {
                        FileInfo serverLogFile = new FileInfo(extendedConfiguration.ServerLogFilePath);
                        serverLogFile.Refresh();

                        StreamWriter stream;
                        if (!serverLogFile.Exists)
                        {
                            if (serverLogFile.Directory != null && !serverLogFile.Directory.Exists)
                                serverLogFile.Directory.Create();

                            stream = serverLogFile.CreateText();
                        }
                        else
                            stream = serverLogFile.AppendText();

                        stream.WriteLine(message);
                        stream.Flush();
                        stream.Dispose();
                    }
                    catch
                    {
                        // Do nothing, logging to network drive is optional...
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With disposing false nothing happens, so the session is closed only through Dispose().
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                MvxSock.Close(ref sid);
                // The guard keeps the unsigned count from wrapping below zero.
                if (connectionCount > 0)
                    connectionCount--;

                WriteToLog(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] [id {1}] Closed connection. Current connection count: {2}", DateTime.Now, Identity, connectionCount), extendedConfiguration);
            }
        }
    }
}

/*
 * Exposes a SIOX bus driver as API methods, grouped into three nested classes that derive from the
 * outer class and share its configuration, locks and helpers. Most public API methods go through
 * ExecuteSioxOperation, which holds one static lock while it opens a fresh bus handle from the
 * configuration (network or serial), runs a single SXWIN32 call with it and closes it again, so no
 * handle outlives a call. Native outputs come back through captured locals, buffers or arrays and
 * are repacked into small result structs, usually with integer flags turned into booleans.
 * Progress and errors go to an optional log file through WriteToLog, which filters by level and
 * deletes the file once it grows past a size limit.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Siox
{
    /// <summary>
    /// Base for the three nested API groups. The connection values are copied from the
    /// configuration on every operation, so a change to the configuration object takes effect on
    /// the next call.
    /// </summary>
    [DisplayName("Siox Operations")]
    public class SioxOperations
    {
        /// <summary>
        /// Read again by ApplyConfiguration and WriteToLog on every call rather than cached, so it
        /// must not be null.
        /// </summary>
        private readonly SioxConnectorConfiguration configuration;

        /// <summary>
        /// Filled by ApplyConfiguration. Only the pair for the active mode is refreshed; the other
        /// pair keeps whatever it held before, which is null or 0 on a new instance.
        /// </summary>
        private string IPAddress { get; set; }

        private int Port { get; set; }

        private string ComPort { get; set; }

        private int BaudRate { get; set; }

        /// <summary>
        /// Always taken from the network section's ConnectionTimeout, even in serial mode, and
        /// passed only to InitSioxNet.
        /// </summary>
        private int Timeout { get; set; }

        /// <summary>
        /// Static, so it serializes bus access across every instance of the outer and nested
        /// classes. ExecuteSioxOperation and InitSioxBusErrorMsg hold it from opening the bus until
        /// it is closed.
        /// </summary>
        private static object SioxLock = new object();
        /// <summary>
        /// Guards only the log file, so concurrent log writes from any instance do not collide on
        /// the file.
        /// </summary>
        private static readonly object Padlock = new object();

        public SioxOperations(SioxConnectorConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Copies the settings for the configured mode into the properties. It runs at each bus
        /// opening so the handle matches the current configuration.
        /// </summary>
        private void ApplyConfiguration()
        {
            if (configuration.NetworkConnection.NetworkConnection)
            {
                IPAddress = configuration.NetworkConnection.Address;
                Port = configuration.NetworkConnection.Port;
            }
            else
            {
                ComPort = configuration.ComPort;
                BaudRate = configuration.BaudRate;
            }

            Timeout = configuration.NetworkConnection.ConnectionTimeout;
        }

        /// <summary>
        /// Void form: wraps the action in a function that returns a dummy 0, so both forms share
        /// the same open, run, close and error path.
        /// </summary>
        private void ExecuteSioxOperation(Action<int> operation, [CallerMemberName] string operationErrText = "")
        {
            ExecuteSioxOperation(busH =>
            {
                operation(busH);
                return 0;
            }, operationErrText);
        }

        /// <summary>
        /// Opens a bus handle, runs operation with it and closes it, all under SioxLock, so only
        /// one bus exchange runs at a time. A handle of zero or below counts as failure: the
        /// exception thrown for it is caught by the same catch, logged and rethrown, and the
        /// finally skips ExitSioxBus. operationErrText only labels the log lines.
        /// </summary>
        private T ExecuteSioxOperation<T>(Func<int, T> operation, [CallerMemberName] string operationErrText = "")
        {
            lock (SioxLock)
            {
                // Starts at -1 so the catch and finally can tell that no handle was opened when
                // initialization itself throws.
                var busH = -1;
                try
                {
                    // Done inside the lock so the properties are not overwritten by another call
                    // on this instance between copying them and opening the bus.
                    ApplyConfiguration();
                    WriteToLog("Start opertation, " + operationErrText, SourceLevels.Information);

                    // Network mode passes the serial values too. In serial mode the current busH
                    // (-1) is passed as the third argument.
                    if (configuration.NetworkConnection.NetworkConnection)
                        busH = SioxInitialize.InitSioxNet(IPAddress, Port, Timeout, ComPort, BaudRate);
                    else
                        busH = SioxInitialize.InitSioxBus(ComPort, BaudRate, busH);

                    WriteToLog(string.Format("Bus init, {0}", busH), SourceLevels.Information);

                    if (busH <= 0)
                        throw new Exception(string.Format("Couldn't open the Siox bus, {0}", busH));

                    // The result is returned from inside the try, so the finally still closes the
                    // handle after the operation has run.
                    return operation(busH);
                }
                catch (Exception ex)
                {
                    WriteToLog(string.Format("Couldn't execute the opertation ({0}): {1} BusH: {2}", operationErrText, ex.Message, busH), SourceLevels.Error);
                    // Callers receive a plain Exception that carries only the original message;
                    // the original type and stack trace are not passed on.
                    throw new Exception(ex.Message);
                }
                finally
                {
                    WriteToLog(string.Format("Close Bus, {0}", busH), SourceLevels.Information);
                    // Only a positive handle was actually opened, so only that one is released.
                    if (busH > 0)
                        SioxInitialize.ExitSioxBus(busH);
                }
            }
        }

        /// <summary>
        /// Appends one timestamped line to the configured log file when the level passes the filter
        /// and logging is enabled. Every I/O failure is swallowed, so logging cannot make a bus
        /// operation fail.
        /// </summary>
        private void WriteToLog(string message, SourceLevels level = SourceLevels.Verbose)
        {
            // Compares the underlying SourceLevels values, which grow with verbosity. With
            // LogLevel Warning (7), an Error (3) line passes and an Information (15) line is
            // dropped.
            if (configuration.Logging.LogLevel < level)
                return;

            // Uses the round-trip ("o") format of local time and is built before waiting on the
            // lock.
            var writeMessage = $"[{DateTime.Now.ToString("o")}] [{level.ToString()}]: {message}";

            lock (Padlock)
            {
                //write to the a text file default
                if (!configuration.Logging.EnableLog || string.IsNullOrWhiteSpace(configuration.Logging.LoggingPath))
                    return;

                try
                {
                    var fi = new FileInfo(configuration.Logging.LoggingPath);

                    // The limit is in kilobytes, using integer division. With MaxLogfileSize 100,
                    // a file of 102,400 bytes (100) is kept and one of 103,424 bytes (101) is
                    // deleted, so this line starts a new file. A limit of 0 or less disables the
                    // check.
                    if (configuration.Logging.MaxLogfileSize > 0 && fi.Exists && (fi.Length / 1024) > configuration.Logging.MaxLogfileSize)
                    {
                        fi.Delete();
                    }

                    // Re-reads the file state so Exists reflects a deletion made just above rather
                    // than an earlier cached state.
                    fi.Refresh();

                    StreamWriter sw;

                    if (!fi.Exists)
                    {
                        // Creates a missing parent folder, so a path in a new directory works on
                        // the first write.
                        if (fi.Directory != null && fi.Directory.Exists == false)
                        {
                            fi.Directory.Create();
                        }

                        sw = fi.CreateText();
                    }
                    else
                    {
                        sw = fi.AppendText();
                    }

                    // The file is opened and closed for each line, so it is not held open between
                    // messages.
                    sw.WriteLine(writeMessage);
                    sw.Flush();
                    sw.Dispose();
                    return;
                }
                catch
                {
                    // Any I/O error, such as a locked or read-only file, drops the message without
                    // reporting it.
                    return;
                }
            }
        }

        /// <summary>
        /// Clamps a requested length into the range 0 to the buffer's Capacity, so the length
        /// handed to a native call does not exceed what was allocated. For example, 500 against a
        /// 256-capacity buffer gives 256, and -3 gives 0.
        /// </summary>
        private static int LimitToCapacity(int requested, StringBuilder buffer)
        {
            return Math.Max(0, Math.Min(requested, buffer.Capacity));
        }

        /// <summary>
        /// Gives a native multi-read an array with room for count values, and at least one slot
        /// even when count is 0. A null array becomes a new zeroed array. A shorter array is grown
        /// with its values kept. An equal or longer array is returned as the same instance. For
        /// example, count 5 with a 3-element array gives 5 elements, the last two 0.
        /// </summary>
        private static int[] EnsureParameterArray(int[] values, int count)
        {
            // Runs before any bus is opened, so a negative count fails without touching the bus.
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count));

            var size = Math.Max(count, 1);
            if (values == null || values.Length < size)
                Array.Resize(ref values, size);

            return values;
        }


        /// <summary>
        /// Bus-level maintenance calls that do not go through ExecuteSioxOperation.
        /// </summary>
        [DisplayName("System Operations")]
        public class SystemOperations : SioxOperations
        {
            public SystemOperations(SioxConnectorConfiguration configuration) : base(configuration)
            {
            }

            /// <summary>
            /// Opens the bus the same way ExecuteSioxOperation does, but does not treat a
            /// non-positive handle as an error. The handle, failed or not, can therefore be passed
            /// to the native error-message call, which writes its text into the 256-char buffer.
            /// Nothing is logged, and exceptions from the native calls are not wrapped.
            /// </summary>
            [ApiMethod]
            [DisplayName("InitSioxBusErrorMsg - Get error message on open error")]
            public string InitSioxBusErrorMsg() {
                StringBuilder Buffer1 = new StringBuilder(256);
                lock (SioxLock)
                {
                    ApplyConfiguration();
                    // The serial form passes -1 as the third argument, matching
                    // ExecuteSioxOperation.
                    var BusH = configuration.NetworkConnection.NetworkConnection
                        ? SioxInitialize.InitSioxNet(IPAddress, Port, Timeout, ComPort, BaudRate)
                        : SioxInitialize.InitSioxBus(ComPort, BaudRate, -1);
                    try
                    {
                        SXWIN32.InitSioxBusErrorMsg(BusH, Buffer1);
                    }
                    finally
                    {
                        // A failed open leaves nothing to release, so only positive handles are
                        // closed.
                        if (BusH > 0)
                            SioxInitialize.ExitSioxBus(BusH);
                    }
                }

                // Read after the lock is released; the buffer is local to this call.
                return Buffer1.ToString();
            }

            /// <summary>
            /// Calls ExitSioxBus for each handle number from start up to but not including end.
            /// Start 1 and end 4 release 1, 2 and 3; end at or below start does nothing. It runs
            /// without SioxLock or logging, and native failures propagate unwrapped.
            /// </summary>
            [ApiMethod]
            [DisplayName("ExitSioxBusRange - Release siox bus communication")]
            public void ResetBusOperation(int start, int end)
            {
                for (int bus = start; bus < end; bus++)
                {
                    SXWIN32.ExitSioxBus(bus);
                }
            }
        }

        /// <summary>
        /// Query methods. Each opens its own bus handle for a single native call and, where a
        /// silent flag is returned, converts it to bool (nonzero is true).
        /// </summary>
        [DisplayName("Read,Check and Get Operations")]
        public class ReadOperations : SioxOperations
        {
            public ReadOperations(SioxConnectorConfiguration configuration) : base(configuration)
            {
            }

            /// <summary>
            /// Reports whether a bus handle can be opened. The lambda's test is always true once
            /// reached, because ExecuteSioxOperation throws for handles of zero or below, and any
            /// exception, including that one, becomes false.
            /// </summary>
            [ApiMethod]
            [DisplayName("Check if BusH is valid ")]
            public bool Valid() {
                try
                {
                    return ExecuteSioxOperation((BusH) => BusH > 0, "Valid");
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Reads the timeout of the handle opened for this call; in network mode that handle
            /// was opened with the configured ConnectionTimeout.
            /// </summary>
            [ApiMethod]
            [DisplayName("Get Siox Timeout")]
            public int GetSioxTimeout()
            {
                return ExecuteSioxOperation(BusH => SXWIN32.GetSioxTimeout(BusH), "GetSioxTimeout");
            }

            /// <summary>
            /// The native call writes its outputs into locals captured by the lambda, which are
            /// read after ExecuteSioxOperation returns. If that call throws, this method throws too
            /// and no result is built.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamRead - Read SIOX RAM parameter")]
            public SioxRamReadResult SioxRamRead(
               [ParameterDisplayName("Station address")]
               int StationAddress,

               [ParameterDisplayName("Parameter number in the RAM")]
               int ParameterNr)
            {
                var Parameter = 0;
                // Overwritten from iSilent after the call, so the initial true is never returned.
                var Silent = true;
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamRead(BusH, StationAddress, ParameterNr, out Parameter, out iSilent);
                }, "SioxRamRead");

                Silent = iSilent != 0;
                return new SioxRamReadResult { Silent = Silent, Parameter = Parameter };
            }

            /// <summary>
            /// Same pattern as SioxRamRead, with a group address passed before the station address.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamReadEx - Read SIOX RAM parameter (with group)")]
            public SioxRamReadEXResult SioxRamReadEx(
               [ParameterDisplayName("Group address")]
               int GroupAddress,

               [ParameterDisplayName("Station address")]
               int StationAddress,

               [ParameterDisplayName("Parameter number in the RAM")]
               int ParameterNr)
            {
                var Parameter = 0;
                var Silent = true;
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamReadEx(BusH, GroupAddress, StationAddress, ParameterNr, out Parameter, out iSilent);
                }, "SioxRamReadEx");

                Silent = iSilent != 0;
                return new SioxRamReadEXResult { Silent = Silent, Parameter = Parameter };
            }

            /// <summary>
            /// Same pattern as SioxRamReadEx, but calls the EEPROM read; Parameter holds the value
            /// the native call wrote.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxEepromReadEx - Read SIOX EEPROM parameter")]
            public SioxEepromReadResult SioxEepromReadEx(
               [ParameterDisplayName("Group address")]
               int GroupAddress,

               [ParameterDisplayName("Station address")]
               int StationAddress,

               [ParameterDisplayName("Parameter number in the RAM")]
               int ParameterNr)
            {
                var Parameter = 0;
                var Silent = true;
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxEepromReadEx(BusH, GroupAddress, StationAddress, ParameterNr, out Parameter, out iSilent);
                }, "SioxEepromReadEx");

                Silent = iSilent != 0;
                return new SioxEepromReadResult { Silent = Silent, Parameter = Parameter };
            }

            /// <summary>
            /// Fills two 256-character buffers from the native call; they become Inp1 and Inp2 in
            /// that order.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxMemTextEx - Read SIOX module parameter help texts")]
            public SioxMemTextResult SioxMemTextEx(
               [ParameterDisplayName("Group address")]
               int GroupAddress,

               [ParameterDisplayName("Station address")]
               int StationAddress,

               [ParameterDisplayName("RAM positions")]
               int ParameterNr)
            {
                var Inp1 = "";
                var Inp2 = "";
                var Silent = true;
                int iSilent = 0;

                // No length is passed with these buffers, so their allocated capacity is the only
                // room the native call gets.
                StringBuilder Buffer1 = new StringBuilder(256);
                StringBuilder Buffer2 = new StringBuilder(256);
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxMemTextEx(BusH, GroupAddress, StationAddress, ParameterNr, Buffer1, Buffer2, out iSilent);
                }, "SioxMemTextEx");

                Inp1 = Buffer1.ToString();
                Inp2 = Buffer2.ToString();
                Silent = iSilent != 0;
                return new SioxMemTextResult { Silent = Silent, Inp1 = Inp1, Inp2 = Inp2 };
            }

            /// <summary>
            /// Fills one 256-character buffer with the module's information text, which becomes
            /// Enquiry.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxEnquiryEx - Read SIOX module information text")]
            public SioxEnquiryResult SioxEnquiryEx(
               [ParameterDisplayName("Group address")]
               int GroupAddress,

               [ParameterDisplayName("Station address")]
               int StationAddress)
            {
                var Enquiry = "";
                var Silent = true;
                int iSilent = 0;
                StringBuilder Buffer1 = new StringBuilder(256);
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxEnquiryEx(BusH, GroupAddress, StationAddress, Buffer1, out iSilent);
                }, "SioxEnquiryEx");

                Enquiry = Buffer1.ToString();

                Silent = iSilent != 0;
                return new SioxEnquiryResult { Silent = Silent, Enquiry = Enquiry };
            }

            /// <summary>
            /// Passes ParameterCount and the ensured array to the native multi-read, which fills
            /// the array; the same array object is returned as Parameter. A caller-supplied array
            /// that was already large enough is filled in place.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamReadMultEx - Read multiple RAM parameters")]
            public SioxRamReadMultResult SioxRamReadMultEx(
               [ParameterDisplayName("Group address")]
               int GroupAddress,

               [ParameterDisplayName("Station address")]
               int StationAddress,

               [ParameterDisplayName("Parameter Nnumber")]
               int ParameterNr,

               [ParameterDisplayName("Parameter Count")]
               int ParameterCount,
               [ParameterDisplayName("Parameter")]
               [Optional] int[] parameter)
            {
                var Silent = true;
                int iSilent = 0;
                // Sized before the bus opens. Count 0 still passes a one-element array, and
                // ParameterCount itself is passed unchanged.
                parameter = EnsureParameterArray(parameter, ParameterCount);
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamReadMultEx(BusH, GroupAddress, StationAddress, ParameterNr, ParameterCount, parameter, out iSilent);
                }, "SioxRamReadMultEx");

                Silent = iSilent != 0;
                return new SioxRamReadMultResult { Silent = Silent, Parameter = parameter };
            }

            /// <summary>
            /// EEPROM counterpart of SioxRamReadMultEx, with the same array sizing and in-place
            /// fill.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxEepromReadMultEx - Read multiple EEPROM parameters")]
            public SioxEepromMultResult SioxEepromReadMultEx(
               [ParameterDisplayName("Group Address")]
               int GroupAddress,

               [ParameterDisplayName("Station Address")]
               int StationAddress,

               [ParameterDisplayName("RAM parameter number")]
               int ParameterNr,

               [ParameterDisplayName("Parameter Count")]
               int ParameterCount,

               [ParameterDisplayName("Parameter")]
               [Optional] int[] parameter)
            {
                var Silent = true;
                int iSilent = 0;
                parameter = EnsureParameterArray(parameter, ParameterCount);
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxEepromReadMultEx(BusH, GroupAddress, StationAddress, ParameterNr, ParameterCount, parameter, out iSilent);
                }, "SioxEepromReadMultEx");

                Silent = iSilent != 0;
                return new SioxEepromMultResult { Silent = Silent, Parameter = parameter };
            }


            /// <summary>
            /// The native call takes no handle, yet a bus is still opened and must succeed, so this
            /// throws whenever the bus cannot be opened.
            /// </summary>
            [ApiMethod]
            [DisplayName("GetSioxVersion - Read SIOX driver version")]
            public int GetSioxVersion()
            {
                return ExecuteSioxOperation((BusH) => SXWIN32.GetSioxVersion(), "GetSioxVersion");
            }

            /// <summary>
            /// Any nonzero native result means data is waiting.
            /// </summary>
            [ApiMethod]
            [DisplayName("CharReceived - Check for data on the serial line")]
            public bool CharReceived()
            {
                var result= ExecuteSioxOperation((BusH) => SXWIN32.CharReceived(BusH),"CharReceived");

                return result != 0;
            }

            [ApiMethod]
            [DisplayName("GetChar - Get data from the serial line")]
            public SioxGetChar GetChar()
            {
                var data = 0;
                // The native out parameter always replaces this starting value before it is read.
                var error = 1;
                data = ExecuteSioxOperation((BusH) => SXWIN32.GetChar(BusH, out error), "GetChar");
                return new SioxGetChar { Result = data, ErrorCode = error };
            }

            /// <summary>
            /// The Timeout parameter hides the Timeout property, so the lambda passes the caller's
            /// milliseconds, not the configured connection timeout. Max is clamped to the 256-char
            /// buffer: Max 1000 passes 256. Result is the native return value.
            /// </summary>
            [ApiMethod]
            [DisplayName("GetString - Get data from the serial line through text")]
            public SioxGetString GetString(
               [ParameterDisplayName("Max")]
               int Max,

               [ParameterDisplayName("Timeout(ms)")]
               long Timeout)
            {
                var data = 0;
                var result = "";

                StringBuilder Buffer1 = new StringBuilder(256);
                var maxLength = LimitToCapacity(Max, Buffer1);
                data = ExecuteSioxOperation((BusH) => SXWIN32.GetString(BusH, Buffer1, maxLength, Timeout), "GetString");

                result = Buffer1.ToString();

                return new SioxGetString { Result = data, Data = result };
            }


            /// <summary>
            /// Like GetSioxVersion, the native call ignores the handle but still needs a bus to
            /// open.
            /// </summary>
            [ApiMethod]
            [DisplayName("GetSioxUserCount - Get # of active SIOX lines")]
            public int GetSioxUserCount()
            {
                return ExecuteSioxOperation((BusH) => SXWIN32.GetSioxUserCount(), "GetSioxUserCount");
            }

            /// <summary>
            /// Looks up a line by Index without using the handle. The two max values are clamped to
            /// the 256-char buffers, and the local Port hides the Port property.
            /// </summary>
            [ApiMethod]
            [DisplayName("GetSioxUser - Get info about a SIOX line")]
            public SioxGetUser GetSioxUser(
               [ParameterDisplayName("Index")]
               int Index,

               [ParameterDisplayName("Name Max")]
               int NameMax,

               [ParameterDisplayName("Port Max")]
               int PortMax)
            {
                var Name = "";
                var Port = "";
                var Baudrate = 0;

                StringBuilder Buffer1 = new StringBuilder(256);
                StringBuilder Buffer2 = new StringBuilder(256);
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.GetSioxUser(Index, Buffer1, LimitToCapacity(NameMax, Buffer1), Buffer2, LimitToCapacity(PortMax, Buffer2), out Baudrate);
                }, "GetSioxUser");

                Name = Buffer1.ToString();
                Port = Buffer2.ToString();

                return new SioxGetUser { Name = Name, Port = Port, Baudrate = Baudrate };
            }

            /// <summary>
            /// Casts the raw int to ResultCode. A value with no named member passes through as that
            /// number, because enum casts do not check.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxResult - Read the SIOX communication result code")]
            public ResultCode SioxResult()
            {
                return (ResultCode)ExecuteSioxOperation((BusH) => SXWIN32.SioxResult(BusH), "SioxResult");
            }

            /// <summary>
            /// Returns the native call's integer result unchanged.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxSelect - Select a SIOX module type* Firmware 1.16 or above")]
            public int SioxSelect(
               [ParameterDisplayName("Mode Type")]
               string ModType)
            {
                return ExecuteSioxOperation((BusH) => SXWIN32.SioxSelect(BusH, ModType), "SioxSelect");
            }

            /// <summary>
            /// Result shapes returned to API callers; Silent is the module's silent flag converted
            /// to bool.
            /// </summary>
            public struct SioxRamReadResult
            {
                public bool Silent { get; set; }
                public int Parameter { get; set; }
            }

            public struct SioxRamReadEXResult
            {
                public bool Silent { get; set; }
                public int Parameter { get; set; }
            }

            public struct SioxEepromReadResult
            {
                public bool Silent { get; set; }
                public int Parameter { get; set; }
            }

            public struct SioxMemTextResult
            {
                public bool Silent { get; set; }
                public string Inp1 { get; set; }
                public string Inp2 { get; set; }
            }

            public struct SioxEnquiryResult
            {
                public bool Silent { get; set; }
                public string Enquiry { get; set; }
            }

            public struct SioxRamReadMultResult
            {
                public bool Silent { get; set; }
                public int[] Parameter { get; set; }
            }

            public struct SioxEepromMultResult
            {
                public bool Silent { get; set; }
                public int[] Parameter { get; set; }
            }

            /// <summary>
            /// Result is the value returned by the native GetChar, and ErrorCode is its out error
            /// value.
            /// </summary>
            public struct SioxGetChar
            {
                public int Result { get; set; }
                public int ErrorCode { get; set; }
            }
            /// <summary>
            /// Result is the native return value, and Data is the text read into the buffer.
            /// </summary>
            public struct SioxGetString
            {
                public int Result { get; set; }
                public string Data { get; set; }
            }
            /// <summary>
            /// Name and Port come from the two buffers; Baudrate comes from the native out value.
            /// </summary>
            public struct SioxGetUser
            {
                public int Baudrate { get; set; }
                public string Name { get; set; }
                public string Port { get; set; }
            }
        }

        /// <summary>
        /// Methods that change module or line state. Each runs its native call on a handle opened
        /// only for that call, so settings such as timeout, repeats or serial format are applied to
        /// a handle that is closed right after.
        /// </summary>
        [DisplayName("Set,Write and Communication Operations")]
        public class AllOperations : SioxOperations
        {
            public AllOperations(SioxConnectorConfiguration configuration) : base(configuration)
            {
            }

            /// <summary>
            /// Sets the timeout on this call's handle only; the configured ConnectionTimeout used
            /// to open later handles is not changed.
            /// </summary>
            [ApiMethod]
            [DisplayName("Set SIOX timeout")]
            public void SetSioxTimeoutt(
               [ParameterDisplayName("Timeout")]
                int timeout)
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SetSioxTimeout(BusH, timeout);
                }, "SetSioxTimeoutt");
            }

            /// <summary>
            /// Inp receives the native input value, and the silent flag becomes Silent.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxData - Data mode communication (avoid using this function)")]
            public SioxDataResult SioxData(
               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("Outp")]
               int outp,

               [ParameterDisplayName("DataCount")]
               int dataCount)
            {
                var Inp = 0;
                var Silent = true;
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxData(BusH, address, outp, dataCount, out Inp, out iSilent);
                }, "SioxData");

                Silent = iSilent != 0;
                return new SioxDataResult { Silent = Silent, Inp = Inp };
            }

            /// <summary>
            /// Converts numbered to 1 or 0 and runs WriteTextEx inside the bus operation. The reply
            /// text, its count and the silent and busy flags come back through captured locals.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxTextEx - Text mode communication(With Group)")]
            public SioxTextEXResult SioxTextEx(
               [ParameterDisplayName("Group Address")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("Outp")]
               string outp,

               [ParameterDisplayName("OutpCount")]
               int outpCount,

               [ParameterDisplayName("Numbered")]
               bool numbered)
            {
                var Inp = "";
                var InpCount = 0;
                var Silent = true;
                var Busy = false;
                int iSilent = 0;
                int iBusy = 0;
                int iNumbered = 0;

                if (numbered) iNumbered = 1;

                ExecuteSioxOperation((BusH) =>
                {
                    WriteTextEx(BusH, groupAddress, address, outp, iNumbered, out iSilent, out iBusy, out InpCount, out Inp);
                }, "SioxTextEx");

                Silent = iSilent != 0;
                Busy = iBusy != 0;
                return new SioxTextEXResult { Silent = Silent, Busy = Busy, Inp = Inp, InpCount = InpCount };
            }

            /// <summary>
            /// Pins a 256-char managed array so the native call can write its reply there, then
            /// reads the reply back as a zero-terminated ANSI string. The array is 512 bytes
            /// because a char is two bytes, while PtrToStringAnsi reads single bytes up to the
            /// first zero byte. outp.Length is passed as the output count, so a null outp throws
            /// before the native call.
            /// </summary>
            public void WriteTextEx
            (
               int BusH,
               int groupAddress,
               int address,
               string outp,
               int nummer,

               out int silent,
               out int busy,
               out int inCount,
               out string outPar
            )
            {
                unsafe
                {
                    var pin = new char[256];
                    // Pinning stops the array from moving while native code holds the pointer; the
                    // pointer is valid only inside this block, so the string is read before
                    // leaving it.
                    fixed (char* ptrIn = pin)
                    {
                        SXWIN32.SioxTextEx(BusH, groupAddress, address, outp, outp.Length, ptrIn, out inCount, nummer, out silent, out busy);
                        outPar = Marshal.PtrToStringAnsi((System.IntPtr)ptrIn);
                    }
                }
            }

            /// <summary>
            /// The returned bool is the module's silent flag (nonzero is true).
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamWrite - Write SIOX RAM parameter")]
            public bool SioxRamWrite(
               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr")]
               int parameterNr,

               [ParameterDisplayName("Parameter")]
               int parameter)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamWrite(BusH, address, parameterNr, parameter, out iSilent);
                }, "SioxRamWrite");

                return iSilent != 0;
            }

            /// <summary>
            /// Group form of SioxRamWrite; it also returns the silent flag.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamWriteEx - Write SIOX RAM parameter")]
            public bool SioxRamWriteEx(
               [ParameterDisplayName("GroupAddress")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr")]
               int parameterNr,

               [ParameterDisplayName("Parameter")]
               int parameter)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamWriteEx(BusH, groupAddress, address, parameterNr, parameter, out iSilent);
                }, "SioxRamWriteEx");

                return iSilent != 0;
            }

            /// <summary>
            /// Writes through the native RAM+EEPROM call; it returns the silent flag.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxMemoryWriteEx - Write SIOX RAM+EEPROM parameter")]
            public bool SioxMemoryWriteEx(
               [ParameterDisplayName("GroupAddress")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr")]
               int parameterNr,

               [ParameterDisplayName("Parameter")]
               int parameter)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxMemoryWriteEx(BusH, groupAddress, address, parameterNr, parameter, out iSilent);
                }, "SioxMemoryWriteEx");

                return iSilent != 0;
            }

            /// <summary>
            /// Applies the repeat count to this call's handle only.
            /// </summary>
            [ApiMethod]
            [DisplayName("SetNrOfRepeats - Set the # of SIOX communication repeats on error")]
            public void SetNrOfRepeats(
               [ParameterDisplayName("NrOfRepeats")]
               int nrOfRepeats)
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SetNrOfRepeats(BusH, nrOfRepeats);
                }, "SetNrOfRepeats");
            }

            /// <summary>
            /// Passes the five serial settings unchanged to this call's handle; the configured
            /// BaudRate used to open later handles is not touched.
            /// </summary>
            [ApiMethod]
            [DisplayName("CommFormat - Set the serial format")]
            public void CommFormat(
               [ParameterDisplayName("Baudrate")]
               int baudrate,

               [ParameterDisplayName("Bits")]
               int bits,

               [ParameterDisplayName("Parity")]
               int parity,

               [ParameterDisplayName("Stop bits")]
               int stopbits,

               [ParameterDisplayName("XonXoff")]
               int xonxoff)
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.CommFormat(BusH, baudrate, bits, parity, stopbits, xonxoff);
                }, "CommFormat");
            }

            /// <summary>
            /// Applies the driver's standard SIOX serial format to this call's handle; it takes no
            /// settings.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxCommFormat - Set standard SIOX serial format")]
            public void SioxCommFormat()
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxCommFormat(BusH);
                }, "SioxCommFormat");
            }

            /// <summary>
            /// Sends one value through the native SendChar on this call's handle.
            /// </summary>
            [ApiMethod]
            [DisplayName("SendChar - Send data on the serial line")]
            public void SendChar(
               [ParameterDisplayName("Data")]
               int data)
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SendChar(BusH, data);
                }, "SendChar");
            }

            /// <summary>
            /// count is passed as given and is not checked against the length of data.
            /// </summary>
            [ApiMethod]
            [DisplayName("SendString - Send data on the serial line")]
            public void SendString(
                [ParameterDisplayName("Data")]
               string data,

               [ParameterDisplayName("Count")]
               int count)
            {
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SendString(BusH, data, count);
                }, "SendString");
            }

            /// <summary>
            /// Returns the native call's integer result unchanged.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxSelectGroup - Select a group* Firmware 1.16 or above")]
            public int SioxSelectGroup(
               [ParameterDisplayName("Group")]
               int group,

               [ParameterDisplayName("All")]
               int all,

               [ParameterDisplayName("BusH")]
               [Optional] int bush)
            {
                return ExecuteSioxOperation((BusH) => SXWIN32.SioxSelectGroup(BusH, group, all), "SioxSelectGroup");
            }

            /// <summary>
            /// Returns the native call's integer result for the group unchanged.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxExists - Check for SIOX modules* Firmware 1.16 or above")]
            public int SioxExists(
            [ParameterDisplayName("GroupAddress")]
            int groupAddress)
            {
                return ExecuteSioxOperation((BusH) => SXWIN32.SioxExists(BusH, groupAddress), "SioxExists");
            }

            /// <summary>
            /// Passes bitNr and state for the parameter to the native RAM bit call and returns the
            /// silent flag.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxRamBitEx - Set a bit in a RAM parameter* Firmware 1.16 or above")]
            public bool SioxRamBitEx(
               [ParameterDisplayName("GroupAddress")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr")]
               int parameterNr,

               [ParameterDisplayName("BitNr")]
               int bitNr,

               [ParameterDisplayName("State")]
               int state)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamBitEx(BusH, groupAddress, address, parameterNr, bitNr, state, out iSilent);
                }, "SioxRamBitEx");

                return iSilent != 0;
            }

            /// <summary>
            /// RAM+EEPROM counterpart of SioxRamBitEx, again returning the silent flag.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxMemoryBitEx - Set a bit in a RAM+EEPROM parameter* Firmware 1.16 or above")]
            public bool SioxMemoryBitEx(
               [ParameterDisplayName("GroupAddress")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr")]
               int parameterNr,

               [ParameterDisplayName("BitNr")]
               int bitNr,

               [ParameterDisplayName("State")]
               int state)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxMemoryBitEx(BusH, groupAddress, address, parameterNr, bitNr, state, out iSilent);
                }, "SioxMemoryBitEx");

                return iSilent != 0;
            }

            /// <summary>
            /// Writes the pulse count with the plain RAM write, so it makes the same native call as
            /// SioxRamWrite with tapp as the value.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxTapping - Set a pulse on a tapp")]
            public bool SioxTapp(
               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("ParameterNr(Ram pos)")]
               int parameterNr,

               [ParameterDisplayName("Pulses")]
               int tapp)
            {
                int iSilent = 0;
                ExecuteSioxOperation((BusH) =>
                {
                    SXWIN32.SioxRamWrite(BusH, address, parameterNr, tapp, out iSilent);
                }, "SioxTapp");

                return iSilent != 0;
            }

            /// <summary>
            /// Returns the native call's integer result unchanged.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxAddressCommand - Sequential addressing")]
            public int SioxAddressCommand(
               [ParameterDisplayName("Group Address")]
               int groupAddress,

               [ParameterDisplayName("Address")]
               int address)
            {
                return ExecuteSioxOperation((busH) => SXWIN32.SioxAddressCommand(busH, groupAddress, address),"SioxAddressCommand");
            }

            /// <summary>
            /// Treats outp as a hexadecimal code point, turns it into a string and sends it in text
            /// mode through SendCC. "1B" gives 27 and a single char with that code; "1F600" gives a
            /// two-char surrogate pair. Parsing happens before the bus is opened, so a null or
            /// non-hex outp throws without a log line.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxControlCommand - SIOX text mode communication")]
            public void SioxControlCommands(
               [ParameterDisplayName("Address")]
               int address,
               [ParameterDisplayName("Outp")]
               [Optional] string outp,
               [ParameterDisplayName("Numbered")]
               [Optional] bool number)
            {
                int nummer = number ? 1 : 0;
                // ConvertFromUtf32 on the next line throws ArgumentOutOfRangeException for values
                // above 0x10FFFF and for the surrogate range D800 to DFFF.
                int err =int.Parse(outp, System.Globalization.NumberStyles.HexNumber);
                string inp = char.ConvertFromUtf32(err);
                // The lambda body is a void call, so the Action overload is chosen.
                ExecuteSioxOperation((busH) => SendCC(busH, address, inp, nummer),"SioxControlCommands");
            }

            /// <summary>
            /// Sends the text through SioxText with a scratch 256-char reply buffer; the reply, its
            /// count and the silent and busy flags are all discarded.
            /// </summary>
            public void SendCC
            (
               int BusH,
               int stationAddress,
               string unicodeString,
               int nummer
            )
            { 
                
                int sl;
                int b;
                int insb;
                unsafe
                {
                    var pin = new char[256];
                    fixed (char* ptrIn = pin)
                        SXWIN32.SioxText(BusH, stationAddress, unicodeString, unicodeString.Length, ptrIn, out sl, nummer, out b, out insb);
                }
            }

            /// <summary>
            /// Reads a reply without sending anything. Silent and Busy become true only when the
            /// native value is exactly 1, unlike the nonzero test used elsewhere.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxReadText - SIOX Read from device")]
            public SioxRTResult SioxReadText(
               [ParameterDisplayName("Address")]
               int address)
            {
                int silent = 0;
                int busy = 0;
                int inCount = 0;
                var outPut = "";
                ExecuteSioxOperation((busH) => ReadDevice(busH, address, out outPut, out silent, out busy, out inCount),"SioxReadText"); 
                return new SioxRTResult
                {
                    Silent = silent == 1,
                    INP = outPut,
                    INC = inCount,
                    Busy = busy == 1
                };
            }

            /// <summary>
            /// Calls SioxText with an empty output string, count 0 and numbering off, then reads
            /// the reply buffer back as ANSI text, as WriteTextEx does.
            /// </summary>
            public void ReadDevice
            (
               int BusH,
               int address,
               out string outPut, 
               out int silent, 
               out int busy,
               out int inCount
            )
            {
                unsafe
                {
                    var pin = new char[256];
                    fixed (char* ptrIn = pin)
                    {
                        SXWIN32.SioxText(BusH, address, "", 0, ptrIn, out inCount, 0, out silent, out busy);
                        outPut = Marshal.PtrToStringAnsi((System.IntPtr)ptrIn);
                    }
                }
            }

            /// <summary>
            /// Sends outp in text mode through WriteText and returns the native silent and busy
            /// values as raw ints rather than booleans.
            /// </summary>
            [ApiMethod]
            [DisplayName("SioxText - SIOX text mode communication")]
            public unsafe SioxTextResult SioxText(
               [ParameterDisplayName("Address")]
               int address,

               [ParameterDisplayName("Out Parameter")]
               string outp,

               [ParameterDisplayName("Number")]
               bool number)
            {
                var Silent = 0;
                var Busy = 0;
                var InCount = 0;
                var OutPar = "";
                int nummer = number ? 1 : 0;
                var pin = new char[256];
                fixed (char* ptrIn = pin)
                ExecuteSioxOperation((BusH) => WriteText(BusH, address, outp, nummer, out Silent, out Busy, out InCount, out OutPar), "SioxText");
                
                return new SioxTextResult
                {
                    Silent = Silent,
                    INP = OutPar,
                    INC = InCount,
                    Busy = Busy
                };
            }

            /// <summary>
            /// Form of WriteTextEx without a group address. It uses the same pinned 256-char reply
            /// buffer and ANSI read-back, and a null outp fails on outp.Length.
            /// </summary>
            public void WriteText
            (
               int BusH,
               int address,
               string outp,
               int nummer,

               out int silent,
               out int busy,
               out int inCount,
               out string outPar
            )
            {
                unsafe
                {
                    var pin = new char[256];
                    fixed (char* ptrIn = pin)
                    {
                        SXWIN32.SioxText(BusH, address, outp, outp.Length, ptrIn, out inCount, nummer, out silent, out busy);
                        outPar = Marshal.PtrToStringAnsi((System.IntPtr)ptrIn);
                    }
                }
            }

            /// <summary>
            /// Silent is the converted flag, and Inp is the native input value from SioxData.
            /// </summary>
            public struct SioxDataResult
            {
                public bool Silent { get; set; }
                public int Inp { get; set; }
            }

            /// <summary>
            /// Inp and InpCount are the reply text and the count reported by the native call;
            /// Silent and Busy are converted with a nonzero test.
            /// </summary>
            public struct SioxTextEXResult
            {
                public bool Silent { get; set; }
                public bool Busy { get; set; }
                public string Inp { get; set; }
                public int InpCount { get; set; }
            }

            /// <summary>
            /// INP is the reply text and INC the reply count; the two flags are true only for a
            /// native 1.
            /// </summary>
            public struct SioxRTResult
            {
                public bool Silent { get; set; }
                public string INP { get; set; }
                public int INC { get; set; }
                public bool Busy { get; set; }
            }

            /// <summary>
            /// Same fields as SioxRTResult, but Silent and Busy keep the native int values.
            /// </summary>
            public struct SioxTextResult
            {
                public int Silent { get; set; }
                public string INP { get; set; }
                public int INC { get; set; }
                public int Busy { get; set; }
            }
        }
    }
}

/*
 * Exposes Modbus read and write requests as connector API methods through two nested classes that
 * share this base and its configuration. Every request goes through ExecuteOperation. It opens a
 * fresh serial RTU or TCP connection, chosen by serialPortSettings.Enable, builds a ModbusMaster
 * over it, runs the caller's delegate and closes the connection in finally. Nothing but the
 * configuration carries over between requests. Write methods reject addresses or lengths above
 * 65535 before connecting. Failures are logged through WriteToLog, which filters by the configured
 * level and appends to a size-capped file under a lock shared by all instances, and are then
 * rethrown wrapped.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Modbus.Device;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class ModbusTCPOperations
{
    [DisplayName("Read Operations")]
    public class ReadOperations : ModbusTCPOperations
    {
        public ReadOperations(ModbusTCPConnectorConfiguration configuration)
            : base(configuration)
        {
        }

        [ApiMethod]
        [DisplayName("Read Coils Inputs")]
        [HelpLink("readcoils")]
        public bool[] ReadCoilsInputs([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Number of addresses to be read")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            return ExecuteOperation(delegate(ModbusMaster master)
            {
                return master.ReadCoils(slave, (ushort)startingAddress, (ushort)quantity);
            }, "ReadCoilsInputs");
        }

        [ApiMethod]
        [DisplayName("Read Digital Inputs")]
        [HelpLink("readdigital")]
        public bool[] ReadDiscreteInputs([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Number of addresses to be read")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            return ExecuteOperation(delegate(ModbusMaster master)
            {
                return master.ReadInputs(slave, (ushort)startingAddress, (ushort)quantity);
            }, "ReadDiscreteInputs");
        }

        [ApiMethod]
        [DisplayName("Read Holding Register")]
        [HelpLink("readholding")]
        public int[] ReadHoldingRegister([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Number of addresses to be read")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            return ExecuteOperation(delegate(ModbusMaster master)
            {
                ushort[] array = master.ReadHoldingRegisters(slave, (ushort)startingAddress, (ushort)quantity);
                // Widening each ushort to int keeps the value unsigned: a register holding 65535
                // comes back as 65535, not -1 as a cast to short would give.
                return Array.ConvertAll(array, (Converter<ushort, int>)((ushort s) => s));
            }, "ReadHoldingRegister");
        }

        [ApiMethod]
        [DisplayName("Read Input Register")]
        [HelpLink("readinputs")]
        public int[] ReadInputRegister([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Number of addresses to be read")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            return ExecuteOperation(delegate(ModbusMaster master)
            {
                ushort[] array = master.ReadInputRegisters(slave, (ushort)startingAddress, (ushort)quantity);
                // Same unsigned widening as the holding-register read.
                return Array.ConvertAll(array, (Converter<ushort, int>)((ushort s) => s));
            }, "ReadInputRegister");
        }
    }

    [DisplayName("Write Operations")]
    public class WriteOperations : ModbusTCPOperations
    {
        public WriteOperations(ModbusTCPConnectorConfiguration configuration)
            : base(configuration)
        {
        }

        [ApiMethod]
        [DisplayName("Write Single Coil")]
        [HelpLink("writecoil")]
        public void WriteSingleCoil([ParameterDisplayName("First address to be written")] int startingAddress, [ParameterDisplayName("Value to be set")] bool coil, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            // The check runs outside ExecuteOperation, so bad input throws before any connection
            // is opened and is neither logged nor wrapped.
            if (startingAddress > ushort.MaxValue)
            {
                throw new Exception("One or more inputs can not be greater than 65535");
            }
            ExecuteOperation(delegate(ModbusMaster master)
            {
                master.WriteSingleCoil(slave, (ushort)startingAddress, coil);
            }, "WriteSingleCoil");
        }

        [ApiMethod]
        [DisplayName("Write Multiple Coils")]
        [HelpLink("writemulticoils")]
        public void WriteMultipleCoils([ParameterDisplayName("First address to be written")] int startingAddress, [ParameterDisplayName("Values to be set")] bool[] quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            // Because of ?., a null array makes the length comparison false, so null passes this
            // check.
            if (startingAddress > ushort.MaxValue || quantity?.Length > ushort.MaxValue)
            {
                throw new Exception("One or more inputs can not be greater than 65535");
            }
            ExecuteOperation(delegate(ModbusMaster master)
            {
                master.WriteMultipleCoils(slave, (ushort)startingAddress, quantity);
            }, "WriteMultipleCoils");
        }

        [ApiMethod]
        [DisplayName("Write Single Holding Register")]
        [HelpLink("writeholding")]
        public void WriteSingleRegister([ParameterDisplayName("First address to be written")] int startingAddress, [ParameterDisplayName("Holding register input to be written")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            // Here quantity is the register value itself: 65535 is accepted, 70000 is rejected
            // before connecting.
            if (startingAddress > ushort.MaxValue || quantity > ushort.MaxValue)
            {
                throw new Exception("One or more inputs can not be greater than 65535");
            }
            ExecuteOperation(delegate(ModbusMaster master)
            {
                master.WriteSingleRegister(slave, (ushort)startingAddress, (ushort)quantity);
            }, "WriteSingleRegister");
        }

        [ApiMethod]
        [DisplayName("Write Multiple Holding Register")]
        [HelpLink("writemultiholding")]
        public void WriteMultipleRegister([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Holding register inputs to be written")] ushort[] quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave)
        {
            if (startingAddress > ushort.MaxValue || quantity?.Length > ushort.MaxValue)
            {
                throw new Exception("One or more inputs can not be greater than 65535");
            }
            ExecuteOperation(delegate(ModbusMaster master)
            {
                master.WriteMultipleRegisters(slave, (ushort)startingAddress, quantity);
            }, "WriteMultipleRegister");
        }

        [ApiMethod]
        [DisplayName("Read Write Multiple Holding Register")]
        [HelpLink("readwriteholding")]
        public int[] ReadWriteMultipleRegisters([ParameterDisplayName("First address to be read")] int startingAddress, [ParameterDisplayName("Number of addresses to be read")] int quantity, [ParameterDisplayName("Slave Address / Unit identifier")] byte slave, [ParameterDisplayName("First address to be written")] int startingWAddress, [ParameterDisplayName("Holding register inputs to be written")] int[] quantityW)
        {
            if (startingAddress > ushort.MaxValue || quantity > ushort.MaxValue || startingWAddress > ushort.MaxValue || quantityW?.Length > ushort.MaxValue)
            {
                throw new Exception("One or more inputs can not be greater than 65535");
            }
            // The values are converted before any connection is opened, and each int is cast to
            // ushort.
            ushort[] uShortsW = (from i in quantityW
                select (ushort)i).ToArray();
            return ExecuteOperation(delegate(ModbusMaster master)
            {
                // A single request writes uShortsW at startingWAddress and reads quantity
                // registers from startingAddress; the read values are widened to int as in the
                // read methods.
                ushort[] array = master.ReadWriteMultipleRegisters(slave, (ushort)startingAddress, (ushort)quantity, (ushort)startingWAddress, uShortsW);
                return Array.ConvertAll(array, (Converter<ushort, int>)((ushort s) => s));
            }, "ReadWriteMultipleRegisters");
        }
    }

    /// <summary>
    /// This is the only state that carries over from one request to the next.
    /// </summary>
    private readonly ModbusTCPConnectorConfiguration configuration;

    /// <summary>
    /// This field and portConnection hold one reference each, which every ExecuteOperation call
    /// replaces; only the one matching serialPortSettings.Enable is used in a given call.
    /// </summary>
    private TcpClient tcpConnection;

    private SerialPort portConnection;

    /// <summary>
    /// The lock is static, so every instance serializes its log file access and lines from parallel
    /// requests cannot interleave.
    /// </summary>
    private static readonly object Padlock = new object();

    public ModbusTCPOperations(ModbusTCPConnectorConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Must run after the SerialPort is created and before Open, so the port opens with the
    /// configured baud rate, stop bits and parity.
    /// </summary>
    private void ApplyConfiguration()
    {
        portConnection.BaudRate = configuration.serialPortSettings.Baudrate;
        portConnection.StopBits = configuration.serialPortSettings.Stop;
        portConnection.Parity = configuration.serialPortSettings.Par;
    }

    /// <summary>
    /// Wraps the action in a function that returns a dummy 0, so void requests share the generic
    /// method's connect, log and close path.
    /// </summary>
    private void ExecuteOperation(Action<ModbusMaster> operation, [CallerMemberName] string operationErrText = "")
    {
        ExecuteOperation<int>(delegate(ModbusMaster master)
        {
            operation(master);
            return 0;
        }, operationErrText);
    }

    private T ExecuteOperation<T>(Func<ModbusMaster, T> operation, [CallerMemberName] string operationErrText = "")
    {
        try
        {
            ModbusMaster modbusMaster = null;
            // The transport is chosen on every call, so a configuration change applies to the next
            // request.
            if (configuration.serialPortSettings.Enable)
            {
                portConnection = new SerialPort(configuration.serialPortSettings.SerialPort);
                ApplyConfiguration();
                portConnection.Open();
                modbusMaster = ModbusSerialMaster.CreateRtu(portConnection);
            }
            else
            {
                // The TcpClient(host, port) constructor connects at once, so an unreachable device
                // fails here and lands in the catch below.
                tcpConnection = new TcpClient(configuration.Address, configuration.Port);
                modbusMaster = ModbusIpMaster.CreateIp(tcpConnection);
            }
            return operation(modbusMaster);
        }
        catch (Exception ex)
        {
            // Logged at Verbose, so the message reaches the file only when the configured LogLevel
            // is Verbose; the thrown exception keeps the original as its inner exception.
            WriteToLog("Couldn't execute the operation! " + ex.Message, SourceLevels.Verbose);
            throw new Exception("Couldn't execute the operation! " + ex.Message, ex);
        }
        finally
        {
            // Close failures are logged and swallowed, so they don't replace the returned value or
            // the exception already in flight.
            try
            {
                // Enable is read again at close time to pick which connection field to close.
                if (configuration.serialPortSettings.Enable)
                {
                    portConnection.Close();
                }
                else
                {
                    tcpConnection.Close();
                }
            }
            catch (Exception ex2)
            {
                WriteToLog("Couldn't close properly! " + ex2.Message, SourceLevels.Verbose);
            }
        }
    }

    private void WriteToLog(string message, SourceLevels level = SourceLevels.Verbose)
    {
        // SourceLevels values nest: Error is 3 and Verbose is 31. With LogLevel Error, 3 < 31, so
        // a Verbose message is dropped; only a Verbose setting lets it through.
        if (configuration.loggingsSetting.LogLevel < level)
        {
            return;
        }
        // The line is formatted before taking the lock, with an ISO 8601 round-trip timestamp, to
        // keep the locked section short.
        string text = "[" + DateTime.Now.ToString("o") + "] [" + level.ToString() + "]: " + message;
        lock (Padlock)
        {
            if (!configuration.loggingsSetting.EnableLog || string.IsNullOrWhiteSpace(configuration.loggingsSetting.LoggingPath))
            {
                return;
            }
            // Any failure in this block is ignored, so logging can never make a Modbus request
            // fail.
            try
            {
                FileInfo fileInfo = new FileInfo(configuration.loggingsSetting.LoggingPath);
                // Size is counted in whole kB by integer division. With a cap of 100, a file of
                // 103,423 bytes gives 100 and is kept, while 103,424 bytes gives 101 and is
                // deleted. A cap of 0 or less turns deletion off.
                if (configuration.loggingsSetting.MaxLogfileSize > 0 && fileInfo.Exists && fileInfo.Length / 1024 > configuration.loggingsSetting.MaxLogfileSize)
                {
                    fileInfo.Delete();
                }
                // FileInfo caches its state, so without Refresh Exists would still report the file
                // that was just deleted.
                fileInfo.Refresh();
                StreamWriter streamWriter;
                if (!fileInfo.Exists)
                {
                    // A missing parent directory is created so CreateText can succeed on the first
                    // write.
                    if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
                    {
                        fileInfo.Directory.Create();
                    }
                    streamWriter = fileInfo.CreateText();
                }
                else
                {
                    streamWriter = fileInfo.AppendText();
                }
                streamWriter.WriteLine(text);
                streamWriter.Flush();
                // Disposing releases the file handle, so the next call can reopen or delete the
                // file.
                streamWriter.Dispose();
            }
            catch
            {
            }
        }
    }
}

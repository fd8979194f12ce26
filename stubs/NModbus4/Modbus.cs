// Stand-in for NModbus4 (Modbus.Device masters, Modbus.Data store, Modbus.SlaveException): real Modbus TCP framing
// (MBAP header) and RTU framing (CRC-16) for function codes 1, 2, 3, 4, 5, 6, 15, 16 and 23, and a Modbus TCP
// slave whose coils and registers live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Modbus.Data;

namespace Modbus
{
    /// <summary>An exception response from the slave (function code with the high bit set).</summary>
    public class SlaveException : Exception
    {
        public SlaveException(byte functionCode, byte slaveExceptionCode)
            : base($"Exception of type 'Modbus.SlaveException' was thrown.{Environment.NewLine}Function Code: {functionCode}{Environment.NewLine}Exception Code: {slaveExceptionCode} - {Describe(slaveExceptionCode)}")
        {
            FunctionCode = functionCode;
            SlaveExceptionCode = slaveExceptionCode;
        }

        public byte FunctionCode { get; }

        public byte SlaveExceptionCode { get; }

        /// <summary>
        /// Only exception codes 1, 2 and 3 get their own text. Every other code, including 5
        /// (acknowledge) and 6 (slave device busy), reads as the code-4 text, whereas NModbus4
        /// describes those codes separately.
        /// </summary>
        private static string Describe(byte code) => code switch
        {
            1 => "The function code received in the query is not an allowable action for the server (or slave).",
            2 => "The data address received in the query is not an allowable address for the server (or slave).",
            3 => "A value contained in the query data field is not an allowable value for server (or slave).",
            _ => "An unrecoverable error occurred while the server (or slave) was attempting to perform the requested action."
        };
    }

    internal static class Pdu
    {
        public static byte[] Read(byte function, ushort start, ushort count) => new[] { function, Hi(start), Lo(start), Hi(count), Lo(count) };

        public static byte[] Registers(ushort[] values) => values.SelectMany(v => new[] { Hi(v), Lo(v) }).ToArray();

        public static byte[] Bits(bool[] values)
        {
            var bytes = new byte[(values.Length + 7) / 8];
            for (var i = 0; i < values.Length; i++)
            {
                if (values[i])
                {
                    bytes[i / 8] |= (byte)(1 << (i % 8));
                }
            }
            return bytes;
        }

        public static bool[] ToBits(byte[] data, int offset, int count) => Enumerable.Range(0, count).Select(i => (data[offset + i / 8] & (1 << (i % 8))) != 0).ToArray();

        public static ushort[] ToRegisters(byte[] data, int offset, int count) => Enumerable.Range(0, count).Select(i => (ushort)((data[offset + 2 * i] << 8) | data[offset + 2 * i + 1])).ToArray();

        public static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);

        public static byte Hi(ushort v) => (byte)(v >> 8);

        public static byte Lo(ushort v) => (byte)v;

        public static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        public static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                var read = stream.Read(buffer, offset, count);
                if (read <= 0)
                {
                    throw new IOException("Read resulted in 0 bytes returned.");
                }
                offset += read;
                count -= read;
            }
        }

        /// <summary>Modbus CRC-16 (polynomial 0xA001), low byte first on the wire.</summary>
        public static ushort Crc(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (var i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (var b = 0; b < 8; b++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}

namespace Modbus.Device
{
    /// <summary>Modbus master: builds the request PDUs; the transport frames them.</summary>
    public abstract class ModbusMaster : IDisposable
    {
        /// <summary>
        /// numberOfPoints is never checked, so zero or an oversized count goes out in the request
        /// as is. NModbus4 throws ArgumentException for reads outside 1 to 2000 points (1 to 125
        /// for register reads).
        /// </summary>
        public bool[] ReadCoils(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadBits(1, slaveAddress, startAddress, numberOfPoints);

        public bool[] ReadInputs(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadBits(2, slaveAddress, startAddress, numberOfPoints);

        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadWords(3, slaveAddress, startAddress, numberOfPoints);

        public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadWords(4, slaveAddress, startAddress, numberOfPoints);

        public void WriteSingleCoil(byte slaveAddress, ushort coilAddress, bool value)
        {
            Transact(slaveAddress, new byte[] { 5, Pdu.Hi(coilAddress), Pdu.Lo(coilAddress), value ? (byte)0xFF : (byte)0, 0 });
        }

        public void WriteSingleRegister(byte slaveAddress, ushort registerAddress, ushort value)
        {
            Transact(slaveAddress, new byte[] { 6, Pdu.Hi(registerAddress), Pdu.Lo(registerAddress), Pdu.Hi(value), Pdu.Lo(value) });
        }

        public void WriteMultipleCoils(byte slaveAddress, ushort startAddress, bool[] data)
        {
            // Only null or empty data is rejected, and null gives ArgumentException. NModbus4
            // throws ArgumentNullException for null and also rejects more than 1968 coils, which
            // this method sends anyway.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("The length of argument data must be between 1 and 1968 inclusive.", nameof(data));
            }
            var bits = Pdu.Bits(data);
            Transact(slaveAddress, Pdu.Concat(Pdu.Read(15, startAddress, (ushort)data.Length), new[] { (byte)bits.Length }, bits));
        }

        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            // Null also gives ArgumentException here, and more than 123 registers are not
            // rejected. NModbus4 throws ArgumentNullException for null and ArgumentException above
            // 123.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("The length of argument data must be between 1 and 123 inclusive.", nameof(data));
            }
            Transact(slaveAddress, Pdu.Concat(Pdu.Read(16, startAddress, (ushort)data.Length), new[] { (byte)(data.Length * 2) }, Pdu.Registers(data)));
        }

        public ushort[] ReadWriteMultipleRegisters(byte slaveAddress, ushort startReadAddress, ushort numberOfPointsToRead, ushort startWriteAddress, ushort[] writeData)
        {
            // Only writeData is checked, and only for null or empty. Neither the 121 limit nor
            // numberOfPointsToRead is validated, unlike NModbus4, which checks both and throws
            // ArgumentNullException for null data.
            if (writeData == null || writeData.Length == 0)
            {
                throw new ArgumentException("The length of argument writeData must be between 1 and 121 inclusive.", nameof(writeData));
            }
            var request = Pdu.Concat(Pdu.Read(23, startReadAddress, numberOfPointsToRead), new[] { Pdu.Hi(startWriteAddress), Pdu.Lo(startWriteAddress), Pdu.Hi((ushort)writeData.Length), Pdu.Lo((ushort)writeData.Length), (byte)(writeData.Length * 2) }, Pdu.Registers(writeData));
            return Pdu.ToRegisters(Transact(slaveAddress, request), 2, numberOfPointsToRead);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        private bool[] ReadBits(byte function, byte slave, ushort start, ushort count) => Pdu.ToBits(Transact(slave, Pdu.Read(function, start, count)), 2, count);

        private ushort[] ReadWords(byte function, byte slave, ushort start, ushort count) => Pdu.ToRegisters(Transact(slave, Pdu.Read(function, start, count)), 2, count);

        /// <summary>Sends one request PDU and returns the response PDU (function code first).</summary>
        private byte[] Transact(byte slave, byte[] request)
        {
            // Each request is tried once, so an IOException, a timeout or a slave exception
            // reaches the caller at once. NModbus4's transport retries failed requests (three
            // times by default) before giving up.
            var response = SendReceive(slave, request);
            if (response[0] == (request[0] | 0x80))
            {
                throw new SlaveException(request[0], response[1]);
            }
            if (response[0] != request[0])
            {
                throw new IOException($"Received response with unexpected Function Code. Expected {request[0]}, received {response[0]}.");
            }
            return response;
        }

        internal abstract byte[] SendReceive(byte slave, byte[] request);
    }

    /// <summary>Modbus TCP master over a connected TcpClient: MBAP header (transaction, protocol 0, length, unit).</summary>
    public class ModbusIpMaster : ModbusMaster
    {
        private readonly TcpClient _client;
        private ushort _transactionId;

        private ModbusIpMaster(TcpClient client)
        {
            _client = client;
        }

        public static ModbusIpMaster CreateIp(TcpClient tcpClient)
        {
            if (tcpClient == null)
            {
                throw new ArgumentNullException(nameof(tcpClient));
            }
            return new ModbusIpMaster(tcpClient);
        }

        internal override byte[] SendReceive(byte slave, byte[] request)
        {
            var stream = _client.GetStream();
            var id = ++_transactionId;
            var length = (ushort)(request.Length + 1);
            var frame = Pdu.Concat(new[] { Pdu.Hi(id), Pdu.Lo(id), (byte)0, (byte)0, Pdu.Hi(length), Pdu.Lo(length), slave }, request);
            stream.Write(frame, 0, frame.Length);
            var header = new byte[7];
            Pdu.ReadExactly(stream, header, 0, 7);
            if (Pdu.Word(header, 0) != id)
            {
                throw new IOException($"Response was not of expected transaction ID. Expected {id}, received {Pdu.Word(header, 0)}.");
            }
            var response = new byte[Pdu.Word(header, 4) - 1];
            Pdu.ReadExactly(stream, response, 0, response.Length);
            return response;
        }

        protected override void Dispose(bool disposing)
        {
            _client.Close();
        }
    }

    /// <summary>Modbus RTU master over an open SerialPort: slave address, PDU, CRC-16.</summary>
    public class ModbusSerialMaster : ModbusMaster
    {
        private readonly SerialPort _port;

        private ModbusSerialMaster(SerialPort port)
        {
            _port = port;
        }

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            if (serialPort == null)
            {
                throw new ArgumentNullException(nameof(serialPort));
            }
            return new ModbusSerialMaster(serialPort);
        }

        /// <summary>
        /// The first byte of the response is dropped after the CRC check without comparing it to
        /// the slave address. NModbus4 throws an IOException when the response comes from a
        /// different slave.
        /// </summary>
        internal override byte[] SendReceive(byte slave, byte[] request)
        {
            var frame = Pdu.Concat(new[] { slave }, request, new byte[2]);
            var crc = Pdu.Crc(frame, frame.Length - 2);
            frame[frame.Length - 2] = Pdu.Lo(crc);
            frame[frame.Length - 1] = Pdu.Hi(crc);
            _port.Write(frame, 0, frame.Length);
            var stream = _port.BaseStream;
            var head = new byte[3];
            Pdu.ReadExactly(stream, head, 0, 3);
            // Length of the rest: exception = code + CRC; reads = byte count + CRC; writes = 4 bytes + CRC.
            var rest = (head[1] & 0x80) != 0 ? 2 : head[1] <= 4 || head[1] == 23 ? head[2] + 2 : 5;
            var whole = new byte[3 + rest];
            Array.Copy(head, whole, 3);
            Pdu.ReadExactly(stream, whole, 3, rest);
            if (Pdu.Crc(whole, whole.Length - 2) != (ushort)(whole[whole.Length - 2] | (whole[whole.Length - 1] << 8)))
            {
                throw new IOException("Checksums failed to match.");
            }
            return whole.Skip(1).Take(whole.Length - 3).ToArray();
        }
    }

    /// <summary>
    /// Modbus TCP slave (device) with its coils and registers in memory: accepts connections on the listener
    /// and answers function codes 1, 2, 3, 4, 5, 6, 15, 16 and 23 for its unit id.
    /// Addresses outside the data store give exception 2, other function codes exception 1.
    /// </summary>
    public class ModbusTcpSlave : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        private ModbusTcpSlave(byte unitId, TcpListener listener)
        {
            UnitId = unitId;
            _listener = listener;
        }

        public byte UnitId { get; }

        public DataStore DataStore { get; set; } = DataStoreFactory.CreateDefaultDataStore();

        public static ModbusTcpSlave CreateTcp(byte unitId, TcpListener tcpListener) => new ModbusTcpSlave(unitId, tcpListener);

        /// <summary>Starts the listener and serves each connection on a background thread.</summary>
        public void Listen()
        {
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = _listener.AcceptTcpClient();
                        lock (_clients)
                        {
                            _clients.Add(client);
                        }
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var header = new byte[7];
                    while (true)
                    {
                        Pdu.ReadExactly(stream, header, 0, 7);
                        var request = new byte[Pdu.Word(header, 4) - 1];
                        Pdu.ReadExactly(stream, request, 0, request.Length);
                        if (header[6] != UnitId && header[6] != 0)
                        {
                            continue;
                        }
                        byte[] response;
                        lock (DataStore)
                        {
                            response = Answer(request);
                        }
                        var length = (ushort)(response.Length + 1);
                        var frame = Pdu.Concat(new[] { header[0], header[1], (byte)0, (byte)0, Pdu.Hi(length), Pdu.Lo(length), header[6] }, response);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private byte[] Answer(byte[] q)
        {
            var function = q[0];
            var start = Pdu.Word(q, 1);
            var count = Pdu.Word(q, 3);
            switch (function)
            {
                case 1:
                case 2:
                    var bitsSource = function == 1 ? DataStore.CoilDiscretes : DataStore.InputDiscretes;
                    if (!InRange(bitsSource.Count, start, count))
                    {
                        return Error(function, 2);
                    }
                    var bits = Pdu.Bits(Enumerable.Range(start, count).Select(a => bitsSource[a + 1]).ToArray());
                    return Pdu.Concat(new[] { function, (byte)bits.Length }, bits);
                case 3:
                case 4:
                    var wordsSource = function == 3 ? DataStore.HoldingRegisters : DataStore.InputRegisters;
                    return InRange(wordsSource.Count, start, count) ? ReadWords(function, wordsSource, start, count) : Error(function, 2);
                case 5:
                    if (!InRange(DataStore.CoilDiscretes.Count, start, 1))
                    {
                        return Error(function, 2);
                    }
                    DataStore.CoilDiscretes[start + 1] = q[3] == 0xFF;
                    return q.Take(5).ToArray();
                case 6:
                    if (!InRange(DataStore.HoldingRegisters.Count, start, 1))
                    {
                        return Error(function, 2);
                    }
                    DataStore.HoldingRegisters[start + 1] = count;
                    return q.Take(5).ToArray();
                case 15:
                    if (!InRange(DataStore.CoilDiscretes.Count, start, count))
                    {
                        return Error(function, 2);
                    }
                    var values = Pdu.ToBits(q, 6, count);
                    for (var i = 0; i < count; i++)
                    {
                        DataStore.CoilDiscretes[start + i + 1] = values[i];
                    }
                    return q.Take(5).ToArray();
                case 16:
                    return WriteWords(q, 1) ?? q.Take(5).ToArray();
                case 23:
                    if (!InRange(DataStore.HoldingRegisters.Count, start, count))
                    {
                        return Error(function, 2);
                    }
                    return WriteWords(q, 5) ?? ReadWords(function, DataStore.HoldingRegisters, start, count);
                default:
                    return Error(function, 1);
            }
        }

        /// <summary>Writes the holding registers of a 16/23 request (address at offset); null when done, else the error PDU.</summary>
        private byte[] WriteWords(byte[] q, int offset)
        {
            var start = Pdu.Word(q, offset);
            var count = Pdu.Word(q, offset + 2);
            if (!InRange(DataStore.HoldingRegisters.Count, start, count))
            {
                return Error(q[0], 2);
            }
            var values = Pdu.ToRegisters(q, offset + 5, count);
            for (var i = 0; i < count; i++)
            {
                DataStore.HoldingRegisters[start + i + 1] = values[i];
            }
            return null;
        }

        private static byte[] ReadWords(byte function, ModbusDataCollection<ushort> source, ushort start, ushort count)
        {
            var data = Pdu.Registers(Enumerable.Range(start, count).Select(a => source[a + 1]).ToArray());
            return Pdu.Concat(new[] { function, (byte)data.Length }, data);
        }

        // Collections are 1-based (index 0 is a placeholder), so address a sits at index a + 1.
        private static bool InRange(int collectionCount, int start, int count) => count > 0 && start + count <= collectionCount - 1;

        private static byte[] Error(byte function, byte code) => new[] { (byte)(function | 0x80), code };
    }
}

namespace Modbus.Data
{
    /// <summary>One data table of the slave; 1-based like the library's (index 0 is a placeholder).</summary>
    public class ModbusDataCollection<T> : System.Collections.ObjectModel.Collection<T>
    {
        public ModbusDataCollection(params T[] data)
            : base(new List<T>(new[] { default(T) }.Concat(data)))
        {
        }
    }

    /// <summary>
    /// Unlike NModbus4's DataStore, this one raises no DataStoreReadFrom or DataStoreWrittenTo
    /// events and has no SyncRoot. ModbusTcpSlave locks on the DataStore object itself while it
    /// answers a request.
    /// </summary>
    public class DataStore
    {
        public ModbusDataCollection<bool> CoilDiscretes { get; } = new ModbusDataCollection<bool>(new bool[ushort.MaxValue]);

        public ModbusDataCollection<bool> InputDiscretes { get; } = new ModbusDataCollection<bool>(new bool[ushort.MaxValue]);

        public ModbusDataCollection<ushort> HoldingRegisters { get; } = new ModbusDataCollection<ushort>(new ushort[ushort.MaxValue]);

        public ModbusDataCollection<ushort> InputRegisters { get; } = new ModbusDataCollection<ushort>(new ushort[ushort.MaxValue]);
    }

    public static class DataStoreFactory
    {
        /// <summary>A data store with 65535 zeroed points in each table.</summary>
        public static DataStore CreateDefaultDataStore() => new DataStore();
    }
}

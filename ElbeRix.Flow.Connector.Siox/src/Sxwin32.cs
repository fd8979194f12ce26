/*
 * Declares P/Invoke entry points into the native sxwin32.dll Siox driver; each method is a static
 * extern with ANSI string marshalling. Most calls take an int BusH handle as their first argument,
 * and ExitSioxBus takes the handle to close. Station access comes in two forms: plain calls take a
 * single Address, while Ex variants take a GroupAddress and StationAddress pair. Results come back
 * through out parameters, caller-sized StringBuilder buffers, raw char pointers or int arrays, and
 * many calls also report a Silent value.
 */
using System.Runtime.InteropServices;
using System;
using System.Text;

namespace ElbeRix.Flow.Connector.Siox
{
    public class SXWIN32
    {
        /// <summary>
        /// Ansi marshalling converts PortId to a null-terminated single-byte string.
        /// SioxInitialize.InitSioxBus passes the int result straight back to its caller.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int InitSioxBus(string PortId, int BaudRate);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int InitSioxNet(string aIP, int aPort, int aNetTimeout, string aComPort, int aBaudrate);

        /// <summary>
        /// SioxInitialize calls this with a positive handle before opening a new bus, and also
        /// calls it directly to close a bus.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void ExitSioxBus(int BusH);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SetSioxTimeout(int BusH, int Timeout);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetSioxTimeout(int BusH);

        /// <summary>
        /// Outp is passed in by value. The driver writes Inp and Silent through out parameters, so
        /// their values before the call are not read.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxData(int BusH, int Address, int Outp, int DataCount, out int Inp, out int Silent);

        /// <summary>
        /// Inp is an unmanaged pointer that is passed through unchanged, so callers need an unsafe
        /// context and must keep the buffer allocated and fixed for the whole call. InpCount,
        /// Silent and Busy are outputs.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern unsafe void SioxText(int BusH, int Address, string Outp, int OutpCount, char* Inp, out int InpCount, int Numbered, out int Silent, out int Busy);

        /// <summary>
        /// Uses the same marshalling as SioxText, with the single Address replaced by a
        /// GroupAddress and StationAddress pair.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern unsafe void SioxTextEx(int BusH, int GroupAddress, int StationAddress, string Outp, int OutpCount, char* Inp, out int InpCount, int Numbered, out int Silent, out int Busy);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamRead(int BusH, int Address, int ParameterNr, out int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamReadEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, out int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxEepromRead(int BusH, int Address, int ParameterNr, out int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxEepromReadEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, out int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamWrite(int BusH, int Address, int ParameterNr, int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamWriteEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxMemoryWrite(int BusH, int Address, int ParameterNr, int Parameter, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxMemoryWriteEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int Parameter, out int Silent);

        /// <summary>
        /// Each StringBuilder is passed as a writable ANSI buffer. Set its capacity before the call
        /// so it is large enough for what the driver writes.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxMemText(int BusH, int Address, int ParameterNr, StringBuilder Inp1, StringBuilder Inp2, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxMemTextEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, StringBuilder Inp1, StringBuilder Inp2, out int Silent);

        /// <summary>
        /// Unlike SioxEnquiryEx, the text comes back as an out string. The marshaller builds the
        /// managed string from a native pointer rather than filling a caller buffer.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxEnquiry(int BusH, int Address, out string Enquiry, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxEnquiryEx(int BusH, int GroupAddress, int StationAddress, StringBuilder Enquiry, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetSioxVersion();

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void InitSioxBusErrorMsg(int BusH, StringBuilder pMsg);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SetNrOfRepeats(int BusH, int NrOfRepeats);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void CommFormat(int BusH, int Baudrate, int Bits, int Parity, int Stopbits, int XonXoff);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxCommFormat(int BusH);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SendChar(int BusH, int Data);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SendString(int BusH, string Data, int Count);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int CharReceived(int BusH);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetChar(int BusH, out int Error);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetString(int BusH, StringBuilder Data, int Max, long Timeout);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetSioxUserCount();

        /// <summary>
        /// Name and Port are StringBuilder buffers paired with NameMax and PortMax. Give each
        /// builder a capacity of at least the value passed with it.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void GetSioxUser(int Index, StringBuilder Name, int NameMax, StringBuilder Port, int PortMax, out int Baudrate);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int SioxResult(int BusH);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int SioxSelect(int BusH, string ModType);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int SioxSelectGroup(int BusH, int Group, int All);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int SioxExists(int BusH, int GroupAddress);

        /// <summary>
        /// State is an int, like every flag-like argument in this class, not a bool, so no boolean
        /// marshalling conversion is applied.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamBitEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int BitNr, int State, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxMemoryBitEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int BitNr, int State, out int Silent);

        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern int SioxAddressCommand(int BusH, int GroupAddress, int StationAddress);

        /// <summary>
        /// Parameter is filled by the driver with ParameterCount values, so it must hold at least
        /// that many.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxRamReadMultEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int ParameterCount, [Out] int[] Parameter, out int Silent);

        /// <summary>
        /// Follows the same contract as SioxRamReadMultEx: Parameter must hold at least
        /// ParameterCount ints, and the values the driver writes appear in the array after the
        /// call.
        /// </summary>
        [DllImport("sxwin32.dll", CharSet = CharSet.Ansi)]
        public static extern void SioxEepromReadMultEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int ParameterCount, [Out] int[] Parameter, out int Silent);
    }
}

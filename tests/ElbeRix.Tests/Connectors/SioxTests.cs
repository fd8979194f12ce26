/*
 * Drives the SIOX connector through ApiStep on a configured serial port. The first test writes a
 * RAM parameter and reads it back, then reads a station that was never written. The second test
 * names an empty port, so the read fails, and then checks that the system operation reports the
 * open error.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Siox;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>SIOX steps on the native bus driver stand-in (libsxwin32.so).</summary>
    public class SioxTests
    {
        [Fact]
        public async Task AWrittenRamParameterReadsBackAndAnEmptyAddressIsSilent()
        {
            var siox = ApiStep.Connector<SioxConnector>(new SioxConnectorConfiguration { ComPort = "/dev/ttyS0", BaudRate = 4800 });

            // Writes 42 to parameter 10 of station 3 in group 0, and the read below asks for the
            // same three coordinates. A matching Parameter therefore shows that the value went
            // through the bus and came back.
            await ApiStep.Run(siox, "AllOperations", "SioxRamWriteEx", ("groupAddress", 0), ("address", 3), ("parameterNr", 10), ("parameter", 42));
            var read = (RecordTrinket)await ApiStep.Run(siox, "ReadOperations", "SioxRamReadEx", ("GroupAddress", 0), ("StationAddress", 3), ("ParameterNr", 10));
            Assert.Equal("False", read["Silent"].ToString());
            Assert.Equal("42", read["Parameter"].ToString());

            // Station 99 was never written. The read still returns a record instead of throwing,
            // and that record flags the empty address through Silent being True.
            var silent = (RecordTrinket)await ApiStep.Run(siox, "ReadOperations", "SioxRamReadEx", ("GroupAddress", 0), ("StationAddress", 99), ("ParameterNr", 10));
            Assert.Equal("True", silent["Silent"].ToString());
        }

        [Fact]
        public async Task ABusThatDoesNotOpenFailsTheReadAndItsErrorMessageIsGiven()
        {
            // An empty ComPort keeps the bus from opening, and the first read below surfaces this
            // as an exception.
            var siox = ApiStep.Connector<SioxConnector>(new SioxConnectorConfiguration { ComPort = "", BaudRate = 4800 });

            await Assert.ThrowsAnyAsync<Exception>(() => ApiStep.Run(siox, "ReadOperations", "SioxRamReadEx", ("GroupAddress", 0), ("StationAddress", 3), ("ParameterNr", 10)));
            // The error message is asked for only after the failed read, so it carries the text of
            // that open failure.
            var message = await ApiStep.Run(siox, "SystemOperations", "InitSioxBusErrorMsg");
            Assert.Contains("Cannot open port", message.ToString());
        }
    }
}

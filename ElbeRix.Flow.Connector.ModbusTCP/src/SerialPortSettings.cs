/*
 * Serial port settings; when Enable is true, ExecuteOperation opens the named SerialPort with
 * Baudrate, Stop and Par instead of a TCP connection.
 */
using System.ComponentModel;
using System.IO.Ports;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class SerialPortSettings : ConnectorConfigurationSubSection
{
    [DisplayName("Enable Serial Port")]
    public bool Enable { get; set; }

    [DisplayName("Serial Port")]
    public string SerialPort { get; set; }

    [DisplayName("Baudrate")]
    public int Baudrate { get; set; }

    [DisplayName("StopBits")]
    public StopBits Stop { get; set; }

    [DisplayName("Parity")]
    public Parity Par { get; set; }
}

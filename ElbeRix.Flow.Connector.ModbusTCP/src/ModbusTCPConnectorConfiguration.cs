/*
 * Connection settings for the connector, which needs no authentication. Address and Port are used
 * for TCP when serial mode is off. Both sub-sections start as new instances, so code reading them
 * never meets null by default.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class ModbusTCPConnectorConfiguration : ConnectorConfiguration
{
    public override bool RequiresAuthentication => false;

    [UserConfigurable(null, 2, null, true)]
    public string Address { get; set; }

    [UserConfigurable(null, 3, null, true)]
    public int Port { get; set; }

    [UserConfigurable(typeof(SerialPortSettings), 10, "SerialPort Setting", false)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
    public SerialPortSettings serialPortSettings { get; set; } = new SerialPortSettings();

    [UserConfigurable(typeof(OtherConfiguration), 99, "Logging Setting", false)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
    public OtherConfiguration loggingsSetting { get; set; } = new OtherConfiguration();
}

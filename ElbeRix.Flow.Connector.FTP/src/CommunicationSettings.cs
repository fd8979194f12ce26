/*
 * Groups the transport settings of a connection as a configuration subsection. Out of the box it
 * uses binary transfer, passive mode and a one-minute connection timeout.
 */
using ElbeRix.Flow.ApiConnector;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.FTP
{
    public class CommunicationSettings : ConnectorConfigurationSubSection
    {
        [DisplayName("Concurrent connections")]
        public int ConcurrentConnections { get; set; } = 0;

        [DisplayName("Transfer type")]
        public TransferType TransferType { get; set; } = TransferType.Binary;

        /// <summary>
        /// 60000 ms is 60 seconds. There is no lower bound, so zero is stored as given.
        /// </summary>
        [DisplayName("Connection timeout (ms)")]
        public int ConnectionTimeout { get; set; } = 60000;

        [DisplayName("Passive mode")]
        public bool PassiveMode { get; set; } = true;
    }
}

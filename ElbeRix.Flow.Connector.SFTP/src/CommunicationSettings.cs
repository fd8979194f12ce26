/*
 * Groups the connector's transfer tuning options into one configuration subsection, each shown
 * under its display name.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Configuration settings for communication behavior including transfer modes,
/// block sizes, compression, speed limits, and SFTP protocol version selection.
/// </summary>
public class CommunicationSettings : ConnectorConfigurationSubSection
{
	[DisplayName("Download block size")]
	public int DownloadBlockSize { get; set; }

	[DisplayName("Upload block size")]
	public int UploadBlockSize { get; set; }

	[DisplayName("Request compression")]
	public bool ForceCompression { get; set; }

	[DisplayName("Adjust file times")]
	public bool AdjustFileTimes { get; set; }

	/// <summary>
	/// Per the display name, 0 means no limit, and an unset int is 0, so both limits start
	/// unlimited.
	/// </summary>
	[DisplayName("Incoming traffic limit (0 = no limit)")]
	public int IncomingSpeedLimit { get; set; }

	[DisplayName("Outgoing traffic limit (0 = no limit)")]
	public int OutgoingSpeedLimit { get; set; }

	/// <summary>
	/// Defaults to SFTP version 3 and is edited through SFTPVersionEditor under the key "Version".
	/// </summary>
	[DisplayName("SFTP Version")]
	[CustomEditor(typeof(SFTPVersionEditor), Key = "Version")]
	public SFTPVersion SFTPVersion { get; set; } = SFTPVersion.Version3;

	/// <summary>
	/// On by default, while both block sizes start at 0.
	/// </summary>
	[DisplayName("Auto adjust transfer settings")]
	public bool AutoAdjustTransferBlock { get; set; } = true;

	/// <summary>
	/// Defaults to 10.
	/// </summary>
	[DisplayName("Pipeline length")]
	public int PipelineLength { get; set; } = 10;

	/// <summary>
	/// Defaults to binary transfer.
	/// </summary>
	[DisplayName("Transfer type")]
	public TransferType TransferType { get; set; } = TransferType.Binary;
}

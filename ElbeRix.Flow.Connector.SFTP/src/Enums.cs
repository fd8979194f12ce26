using System;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>What an upload or download does when the target file exists.</summary>
public enum FileTransferMode
{
	Overwrite,
	Skip,
	AppendToEnd,
	Resume,
	OverwriteIfDifferentSize,
}

/// <summary>Whether downloaded files stay on the server.</summary>
public enum FileCopyMode
{
	Copy,
	CopyAndDeleteImmediate,
	CopyAndDeleteOnCompletion,
}

public enum TransferType
{
	ASCII,
	Binary,
}

/// <summary>The SFTP protocol versions allowed (the bits the SFTP client takes).</summary>
[Flags]
public enum SFTPVersion : short
{
	Version0 = 1,
	Version1 = 2,
	Version2 = 4,
	Version3 = 8,
	Version4 = 16,
	Version5 = 32,
	Version6 = 64,
}

/// <summary>How the server's host key is checked: not at all, or against the configured public key.</summary>
public enum ServerValidation
{
	None,
	PublicKey,
}

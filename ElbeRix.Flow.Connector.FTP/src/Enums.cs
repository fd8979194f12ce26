using System;

namespace ElbeRix.Flow.Connector.FTP
{
    /// <summary>What an upload or download does when the target file exists.</summary>
    public enum FileTransferMode
    {
        Overwrite,
        Skip,
        AppendToEnd,
        Resume,
        OverwriteIfDifferentSize
    }

    /// <summary>Whether downloaded files stay on the server.</summary>
    public enum FileCopyMode
    {
        Copy,
        CopyAndDeleteImmediate,
        CopyAndDeleteOnCompletion
    }

    /// <summary>How the FTPS connection is secured: from the start (implicit) or after AUTH (explicit).</summary>
    public enum SSLMode
    {
        Implicit,
        Explicit,
        ExplicitManual
    }

    /// <summary>The AUTH command of explicit FTPS.</summary>
    public enum AuthorizationCommand
    {
        Auto,
        TLS,
        SSL,
        TLSC,
        TLSP
    }

    public enum TransferType
    {
        ASCII,
        Binary
    }

    /// <summary>The SSL/TLS versions allowed (the bits the FTPS client takes).</summary>
    [Flags]
    public enum SecureVersion : short
    {
        SSLversion2 = 1,
        SSLversion3 = 2,
        TLSversion1 = 4,
        TLSversion11 = 8,
        TLSversion12 = 16,
        TLSversion13 = 32
    }
}

/*
 * Converts the connector's transfer-mode and copy-mode enumerations into the matching
 * SecureBlackbox enumeration types.
 */
namespace ElbeRix.Flow.Connector.SFTP;

using SBTypes = Eldos.SBSFTPCommon.Types;

/// <summary>
/// Provides extension methods for converting SFTP connector enumerations to SecureBlackbox types.
/// These extensions are designed to be used with the Eldos SecureBlackbox library.
/// </summary>
internal static class Extensions
{
    public static SBTypes.TSBFileTransferMode ToEldos(this FileTransferMode mode)
    {
        // Any value outside the five named cases, such as an integer cast to the enum, maps to
        // fmOverwrite instead of throwing.
        return mode switch
        {
            FileTransferMode.Overwrite => SBTypes.TSBFileTransferMode.fmOverwrite,
            FileTransferMode.Skip => SBTypes.TSBFileTransferMode.fmSkip,
            FileTransferMode.AppendToEnd => SBTypes.TSBFileTransferMode.fmAppendToEnd,
            FileTransferMode.Resume => SBTypes.TSBFileTransferMode.fmResume,
            FileTransferMode.OverwriteIfDifferentSize => SBTypes.TSBFileTransferMode.fmOverwriteIfDifferentSize,
            _ => SBTypes.TSBFileTransferMode.fmOverwrite,
        };
    }

    public static SBTypes.TSBFileCopyMode ToEldos(this FileCopyMode mode)
    {
        // Values outside the three named cases fall back to cmCopy; the two delete variants map to
        // SecureBlackbox's move modes.
        return mode switch
        {
            FileCopyMode.Copy => SBTypes.TSBFileCopyMode.cmCopy,
            FileCopyMode.CopyAndDeleteImmediate => SBTypes.TSBFileCopyMode.cmCopyMoveImmediate,
            FileCopyMode.CopyAndDeleteOnCompletion => SBTypes.TSBFileCopyMode.cmCopyMoveOnProcessingCompleted,
            _ => SBTypes.TSBFileCopyMode.cmCopy,
        };
    }
}

/*
 * Translates the connector's own enums into the enum values and short codes that the SB library
 * types expect. The three mappings that return an enum fall back to a default for an undefined
 * value, such as an int cast to the enum: Overwrite, Copy and Implicit. The two that return short
 * throw ArgumentOutOfRangeException instead, so a bad value fails only there.
 */
using System;
using SBTypes;
using SBSSLCommon;

namespace ElbeRix.Flow.Connector.FTP
{
    internal static class Extensions
    {
        /// <summary>
        /// An undefined value, e.g. (FileTransferMode)99, reaches the default branch and becomes
        /// cfmOverwrite. Existing target files are then replaced rather than an error being raised.
        /// </summary>
        public static TSBFileTransferMode ToEldos(this FileTransferMode mode)
        {
            switch (mode)
            {
                case FileTransferMode.Overwrite:
                    return TSBFileTransferMode.cfmOverwrite;
                case FileTransferMode.Skip:
                    return TSBFileTransferMode.cfmSkip;
                case FileTransferMode.AppendToEnd:
                    return TSBFileTransferMode.cfmAppend;
                case FileTransferMode.Resume:
                    return TSBFileTransferMode.cfmResume;
                case FileTransferMode.OverwriteIfDifferentSize:
                    return TSBFileTransferMode.cfmOverWriteIfDifferentSize;
                default:
                    return TSBFileTransferMode.cfmOverwrite;
            }
        }

        /// <summary>
        /// Unknown values fall back to a plain copy, so no source file is deleted unless one of the
        /// delete modes is picked explicitly.
        /// </summary>
        public static TSBFileCopyMode ToEldos(this FileCopyMode mode)
        {
            switch (mode)
            {
                case FileCopyMode.Copy:
                    return TSBFileCopyMode.cmCopy;

                case FileCopyMode.CopyAndDeleteImmediate:
                    return TSBFileCopyMode.cmCopyAndDeleteImmediate;

                case FileCopyMode.CopyAndDeleteOnCompletion:
                    return TSBFileCopyMode.cmCopyAndDeleteOnCompletion;

                default:
                    return TSBFileCopyMode.cmCopy;
            }
        }

        /// <summary>
        /// An unrecognised mode falls back to implicit TLS rather than to an explicit upgrade of a
        /// plain connection.
        /// </summary>
        public static TSBSSLMode ToEldos(this SSLMode mode)
        {
            switch (mode)
            {
                case SSLMode.Implicit:
                    return TSBSSLMode.relmImplicit;
                case SSLMode.Explicit:
                    return TSBSSLMode.relmExplicit;
                case SSLMode.ExplicitManual:
                    return TSBSSLMode.relmExplicitManual;
                default:
                    return TSBSSLMode.relmImplicit;
            }
        }

        /// <summary>
        /// The codes do not follow declaration order: TLSP maps to 3 and TLSC to 4. Any value not
        /// listed throws, and so does not fall back to Auto.
        /// </summary>
        public static short ToEldos(this AuthorizationCommand command)
        {
            switch (command)
            {
                case AuthorizationCommand.Auto:
                    return 0;
                case AuthorizationCommand.TLS:
                    return 1;
                case AuthorizationCommand.SSL:
                    return 2;
                case AuthorizationCommand.TLSC:
                    return 4;
                case AuthorizationCommand.TLSP:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(command), command, null);
            }
        }

        /// <summary>
        /// ASCII gives 0 and Binary gives 1. The CommunicationSettings default of Binary therefore
        /// yields 1.
        /// </summary>
        public static short ToEldos(this TransferType transferType)
        {
            switch (transferType)
            {
                case TransferType.ASCII:
                    return 0;
                case TransferType.Binary:
                    return 1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(transferType), transferType, null);
            }
        }
    }
}

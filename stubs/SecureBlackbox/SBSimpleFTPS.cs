// Stand-in for the SecureBlackbox units SBSimpleFTPS, SBSSLCommon and SBSSLClient (the library is not
// served): an FTP/FTPS client over FluentFTP with the library's members, events and errors as the FTP
// connector calls them.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using FluentFTP;
using FluentFTP.Exceptions;
using SBSSLClient;
using SBSSLCommon;
using SBTypes;
using SBUtils;
using SBX509;

namespace SBSSLCommon
{
    /// <summary>How the FTPS connection is secured.</summary>
    public enum TSBSSLMode
    {
        relmImplicit,
        relmExplicit,
        relmExplicitManual
    }

    /// <summary>What an upload or download does when the target file exists.</summary>
    public enum TSBFileTransferMode
    {
        cfmOverwrite,
        cfmSkip,
        cfmAppend,
        cfmResume,
        cfmOverWriteIfDifferentSize
    }

    /// <summary>Whether downloaded files stay on the server.</summary>
    public enum TSBFileCopyMode
    {
        cmCopy,
        cmCopyAndDeleteImmediate,
        cmCopyAndDeleteOnCompletion
    }

    public delegate void TSBCertificateValidateEvent(object sender, TElX509Certificate x509Certificate, ref TSBCertificateValidity validity, ref int reason);

    public delegate void TSBSSLErrorEvent(object sender, int errorCode, bool fatal, bool remote);
}

namespace SBSSLClient
{
    public delegate void TSBCertificateNeededExEvent(object sender, ref TElX509Certificate certificate);
}

namespace SBSimpleFTPS
{
    public delegate void TSBFTPSInnerClientLoggedInEvent(object sender, TElSimpleFTPSClient client);

    /// <summary>An FTP error (ErrorCode is the server's reply code, or 0).</summary>
    public class EElFTPSError : ESecureBlackboxError
    {
        public EElFTPSError(string message, int errorCode = 0, Exception inner = null) : base(message, errorCode, inner)
        {
        }
    }

    /// <summary>An entry of a remote listing.</summary>
    public class TElFTPFileInfo
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public long Size { get; set; }

        public DateTime ModifiedDate { get; set; }

        public bool IsDirectory { get; set; }
    }

    /// <summary>
    /// A blocking FTP/FTPS client: set the properties, Open, Login, call the operations, Close.
    /// Failures of an operation are thrown as EElFTPSError.
    /// </summary>
    public class TElSimpleFTPSClient
    {
        private const int SslVersion2 = 1;
        private const int SslVersion3 = 2;
        private const int TlsVersion1 = 4;
        private const int TlsVersion11 = 8;
        private const int TlsVersion12 = 16;
        private const int TlsVersion13 = 32;

        private FtpClient client;

        public event TSBCertificateValidateEvent OnCertificateValidate;

        public event TSBCertificateNeededExEvent OnCertificateNeededEx;

        public event TSBSSLErrorEvent OnSSLError;

        public event TSBFTPSInnerClientLoggedInEvent OnInnerClientLoggedIn;

        public string Address { get; set; }

        /// <summary>0 takes the standard port (21, or 990 for implicit FTPS).</summary>
        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public int ListenTimeout { get; set; } = 60000;

        public int SocketTimeout { get; set; } = 60000;

        public int TransferTimeout { get; set; } = 60000;

        /// <summary>Connections used for a transfer (this client uses one).</summary>
        public int ConcurrentConnections { get; set; }

        public bool PassiveMode { get; set; } = true;

        /// <summary>0 ASCII, 1 binary.</summary>
        public short TransferType { get; set; } = 1;

        public bool UseSSL { get; set; }

        /// <summary>The AUTH command of explicit FTPS: 0 auto, 1 TLS, 2 SSL, 3 TLS-P, 4 TLS-C (FluentFTP sends AUTH TLS).</summary>
        public short AuthCmd { get; set; }

        public bool EncryptDataChannel { get; set; }

        public TSBSSLMode SSLMode { get; set; } = TSBSSLMode.relmExplicit;

        /// <summary>The allowed protocol versions, as bits: 1 SSL 2, 2 SSL 3, 4 TLS 1.0, 8 TLS 1.1, 16 TLS 1.2, 32 TLS 1.3.</summary>
        public short Versions { get; set; }

        public bool UseSSLSessionResumption { get; set; }

        public string RemoteHost => Address;

        public string RemoteIP => client?.SocketRemoteEndPoint?.Address.ToString() ?? string.Empty;

        public string LastReceivedReply { get; private set; } = string.Empty;

        /// <summary>Prepares the connection (FluentFTP connects and logs in together, in Login).</summary>
        public void Open()
        {
            client = new FtpClient(Address, Username ?? "anonymous", Password ?? string.Empty, Port);
            var config = client.Config;
            config.ConnectTimeout = ListenTimeout;
            config.ReadTimeout = SocketTimeout;
            config.DataConnectionConnectTimeout = ListenTimeout;
            config.DataConnectionReadTimeout = TransferTimeout;
            config.DataConnectionType = PassiveMode ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            config.UploadDataType = config.DownloadDataType = TransferType == 0 ? FtpDataType.ASCII : FtpDataType.Binary;
            // relmExplicitManual is mapped to FtpEncryptionMode.Explicit here, so FluentFTP sends
            // AUTH itself while connecting, whereas the library's manual explicit mode leaves
            // starting TLS to the caller.
            config.EncryptionMode = !UseSSL ? FtpEncryptionMode.None : (SSLMode == TSBSSLMode.relmImplicit ? FtpEncryptionMode.Implicit : FtpEncryptionMode.Explicit);
            config.DataConnectionEncryption = EncryptDataChannel;
            config.SslProtocols = Protocols();
            config.ValidateCertificateRevocation = false;
            client.ValidateCertificate += Client_ValidateCertificate;
        }

        public void Login()
        {
            if (UseSSL)
            {
                TElX509Certificate certificate = null;
                OnCertificateNeededEx?.Invoke(this, ref certificate);
                if (certificate?.Certificate != null)
                {
                    client.Config.ClientCertificates.Add(certificate.Certificate);
                }
            }

            try
            {
                client.Connect();
            }
            catch (AuthenticationException ex)
            {
                // The error code raised here is the .NET exception's HResult, not one of the
                // library's own SSL error codes, which the real OnSSLError passes.
                OnSSLError?.Invoke(this, ex.HResult, true, false);
                throw new EElFTPSError("The TLS handshake failed: " + ex.Message, 0, ex);
            }
            catch (FtpAuthenticationException ex)
            {
                throw Error(ex);
            }
            catch (FtpCommandException ex)
            {
                throw Error(ex);
            }

            LastReceivedReply = client.LastReply.Code + " " + client.LastReply.Message;
            OnInnerClientLoggedIn?.Invoke(this, this);
        }

        public void Close(bool silent)
        {
            client?.Disconnect();
        }

        public void Destroy()
        {
            client?.Dispose();
            client = null;
        }

        /// <summary>Sends a command; returns the reply code. With accept codes given, another code is an error.</summary>
        public int SendCmd(string command, short[] acceptCodes)
        {
            var reply = Run(() => client.Execute(command));
            LastReceivedReply = reply.Code + " " + reply.Message;
            var code = int.TryParse(reply.Code, out var parsed) ? parsed : 0;
            if (acceptCodes != null && acceptCodes.Length > 0 && !acceptCodes.Contains((short)code))
            {
                throw new EElFTPSError(LastReceivedReply, code);
            }

            return code;
        }

        /// <summary>Sends CCC: the command channel goes on unencrypted after it.</summary>
        public void ClearCommandChannel(bool gracefulSSLClosure)
        {
            Reply(Run(() => client.Execute("CCC")));
        }

        public string GetServerSystem()
        {
            return Reply(Run(() => client.Execute("SYST"))).Message;
        }

        public bool FileExists(string path)
        {
            return Run(() => client.FileExists(path));
        }

        public bool DirectoryExists(string path)
        {
            return Run(() => client.DirectoryExists(path));
        }

        public long GetFileSize(string path)
        {
            return Run(() => client.GetFileSize(path));
        }

        public DateTime GetFileTime(string path)
        {
            return Run(() => client.GetModifiedTime(path));
        }

        public void SetFileTime(string path, DateTime time)
        {
            Run(() => client.SetModifiedTime(path, time));
        }

        public void Rename(string path, string newPath)
        {
            Run(() => client.Rename(path, newPath));
        }

        public void RemoveFile(string path)
        {
            Run(() => client.DeleteFile(path));
        }

        /// <summary>Removes the matching files of a folder; recursive, also of its subfolders, which are removed when left empty.</summary>
        public void RemoveFiles(string path, string mask, bool caseSensitive, bool recursive)
        {
            Run(() => RemoveMatching(path, mask, caseSensitive, recursive));
        }

        public void MakeDir(string path)
        {
            Run(() => Reply(client.Execute("MKD " + path)));
        }

        /// <summary>Removes an empty folder.</summary>
        public void RemoveDir(string path)
        {
            Run(() => Reply(client.Execute("RMD " + path)));
        }

        /// <summary>Adds a TElFTPFileInfo for each entry of a folder to the list.</summary>
        public void GetFileList(string path, ArrayList list)
        {
            ListDirectory(path, list, null, false, true, true, false);
        }

        /// <summary>Adds a TElFTPFileInfo for each matching entry of a folder (recursive: and its subfolders) to the list.</summary>
        public void ListDirectory(string path, ArrayList list, string mask, bool caseSensitive, bool includeFiles, bool includeDirectories, bool recursive)
        {
            Run(() =>
            {
                foreach (var item in client.GetListing(path ?? string.Empty, recursive ? FtpListOption.Recursive : FtpListOption.Auto))
                {
                    var directory = item.Type == FtpObjectType.Directory;
                    if ((directory ? includeDirectories : includeFiles) && Mask.Matches(item.Name, mask, caseSensitive))
                    {
                        list.Add(new TElFTPFileInfo { Name = item.Name, Path = item.FullName, Size = item.Size, ModifiedDate = item.Modified, IsDirectory = directory });
                    }
                }
            });
        }

        public void UploadFile(string localFile, string remoteFile, TSBFileTransferMode mode, long restartFrom)
        {
            Run(() =>
            {
                using (var source = File.OpenRead(localFile))
                {
                    Upload(source, remoteFile, mode, restartFrom);
                }
            });
        }

        public void UploadStream(Stream stream, string remoteFile, TSBFileTransferMode mode, long restartFrom)
        {
            Run(() => Upload(stream, remoteFile, mode, restartFrom));
        }

        /// <summary>Uploads the matching files of a local folder (and, recursive, its subfolders) into a remote folder.</summary>
        public void UploadFiles(string localPath, string mask, string remotePath, TSBFileTransferMode mode, bool caseSensitive, TSBCaseConversion conversion, bool recursive)
        {
            Run(() =>
            {
                foreach (var relative in Mask.LocalFiles(localPath, mask, caseSensitive, recursive).ToList())
                {
                    using (var source = File.OpenRead(Path.Combine(localPath, relative)))
                    {
                        Upload(source, Mask.RemoteCombine(remotePath, Mask.Convert(relative, conversion)), mode, -1);
                    }
                }
            });
        }

        public void DownloadFile(string remoteFile, string localFile, TSBFileTransferMode mode, long restartFrom)
        {
            Run(() => Download(remoteFile, localFile, mode, restartFrom));
        }

        /// <summary>Writes a remote file (from restartFrom on) into a stream.</summary>
        public void DownloadStream(string remoteFile, Stream stream, TSBFileTransferMode mode, long restartFrom)
        {
            Run(() =>
            {
                if (!client.DownloadStream(stream, remoteFile, Math.Max(0, restartFrom)))
                {
                    throw new EElFTPSError("The download of " + remoteFile + " failed.");
                }
            });
        }

        /// <summary>Downloads the matching files of a remote folder; the copy mode removes them from the server after each or after all.</summary>
        public void DownloadFiles(string remotePath, string mask, string localPath, TSBFileTransferMode mode, TSBFileCopyMode copyMode, bool caseSensitive, TSBCaseConversion conversion, bool recursive)
        {
            Run(() =>
            {
                var root = client.GetListing(remotePath ?? string.Empty, recursive ? FtpListOption.Recursive : FtpListOption.Auto)
                                 .Where(i => i.Type == FtpObjectType.File && Mask.Matches(i.Name, mask, caseSensitive)).ToList();
                var prefix = (remotePath ?? string.Empty).TrimEnd('/') + "/";
                foreach (var item in root)
                {
                    var relative = item.FullName.StartsWith(prefix, StringComparison.Ordinal) ? item.FullName.Substring(prefix.Length) : item.Name;
                    var local = Path.Combine(localPath, Mask.Convert(relative, conversion).Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(local)));
                    Download(item.FullName, local, mode, -1);
                    if (copyMode == TSBFileCopyMode.cmCopyAndDeleteImmediate)
                    {
                        client.DeleteFile(item.FullName);
                    }
                }

                if (copyMode == TSBFileCopyMode.cmCopyAndDeleteOnCompletion)
                {
                    root.ForEach(i => client.DeleteFile(i.FullName));
                }
            });
        }

        private void Upload(Stream source, string remoteFile, TSBFileTransferMode mode, long restartFrom)
        {
            if (mode == TSBFileTransferMode.cfmOverWriteIfDifferentSize && source.CanSeek && client.FileExists(remoteFile)
                && client.GetFileSize(remoteFile) == source.Length - source.Position)
            {
                return;
            }

            if (restartFrom > 0)
            {
                source.Seek(restartFrom, SeekOrigin.Current);
            }

            var exists = mode == TSBFileTransferMode.cfmSkip ? FtpRemoteExists.Skip
                : mode == TSBFileTransferMode.cfmAppend || restartFrom > 0 ? FtpRemoteExists.AddToEnd
                : mode == TSBFileTransferMode.cfmResume ? FtpRemoteExists.Resume
                : FtpRemoteExists.Overwrite;
            if (client.UploadStream(source, remoteFile, exists, true) == FtpStatus.Failed)
            {
                throw new EElFTPSError("The upload of " + remoteFile + " failed.");
            }
        }

        private void Download(string remoteFile, string localFile, TSBFileTransferMode mode, long restartFrom)
        {
            if (File.Exists(localFile) && (mode == TSBFileTransferMode.cfmSkip
                                          || (mode == TSBFileTransferMode.cfmOverWriteIfDifferentSize && new FileInfo(localFile).Length == client.GetFileSize(remoteFile))))
            {
                return;
            }

            var offset = restartFrom >= 0 ? restartFrom : (mode == TSBFileTransferMode.cfmResume && File.Exists(localFile) ? new FileInfo(localFile).Length : 0);
            var append = mode == TSBFileTransferMode.cfmAppend && File.Exists(localFile);
            using (var target = new FileStream(localFile, append ? FileMode.Append : (offset > 0 ? FileMode.OpenOrCreate : FileMode.Create), FileAccess.Write))
            {
                if (offset > 0)
                {
                    target.SetLength(offset);
                    target.Seek(offset, SeekOrigin.Begin);
                }

                if (!client.DownloadStream(target, remoteFile, offset))
                {
                    throw new EElFTPSError("The download of " + remoteFile + " failed.");
                }
            }
        }

        private void RemoveMatching(string path, string mask, bool caseSensitive, bool recursive)
        {
            foreach (var item in client.GetListing(path ?? string.Empty))
            {
                if (item.Type == FtpObjectType.File && Mask.Matches(item.Name, mask, caseSensitive))
                {
                    client.DeleteFile(item.FullName);
                }
                else if (item.Type == FtpObjectType.Directory && recursive)
                {
                    RemoveMatching(item.FullName, mask, caseSensitive, true);
                    if (client.GetListing(item.FullName).Length == 0)
                    {
                        client.DeleteDirectory(item.FullName);
                    }
                }
            }
        }

        private SslProtocols Protocols()
        {
            // SSL 2 and 3 are not offered by the TLS stacks this runs on; no usable bit leaves the choice to the system.
            var protocols = SslProtocols.None;
            if ((Versions & TlsVersion1) != 0) protocols |= SslProtocols.Tls;
            if ((Versions & TlsVersion11) != 0) protocols |= SslProtocols.Tls11;
            if ((Versions & TlsVersion12) != 0) protocols |= SslProtocols.Tls12;
            if ((Versions & TlsVersion13) != 0) protocols |= (SslProtocols)12288;
            return protocols;
        }

        private void Client_ValidateCertificate(FluentFTP.Client.BaseClient.BaseFtpClient control, FtpSslValidationEventArgs e)
        {
            if (OnCertificateValidate == null)
            {
                e.Accept = e.PolicyErrors == System.Net.Security.SslPolicyErrors.None;
                return;
            }

            var certificates = e.Chain?.ChainElements.Cast<X509ChainElement>().Select(c => new TElX509Certificate(c.Certificate)).ToList()
                               ?? new System.Collections.Generic.List<TElX509Certificate>();
            var leaf = new TElX509Certificate(new X509Certificate2(e.Certificate));
            if (certificates.Count == 0 || certificates[0].Certificate.Thumbprint != leaf.Certificate.Thumbprint)
            {
                certificates.Insert(0, leaf);
            }
            else
            {
                certificates[0] = leaf;
            }

            leaf.Chain = new TElX509CertificateChain(certificates);
            var validity = TSBCertificateValidity.cvInvalid;
            var reason = 0;
            OnCertificateValidate(this, leaf, ref validity, ref reason);
            e.Accept = validity == TSBCertificateValidity.cvOk;
        }

        private static FtpReply Reply(FtpReply reply)
        {
            if (!reply.Success)
            {
                throw new EElFTPSError(reply.Code + " " + reply.Message, int.TryParse(reply.Code, out var code) ? code : 0);
            }

            return reply;
        }

        private static EElFTPSError Error(Exception ex)
        {
            var code = ex is FtpCommandException command && int.TryParse(command.CompletionCode, out var parsed) ? parsed : 0;
            return new EElFTPSError(ex.Message, code, ex);
        }

        private void Run(Action operation)
        {
            Run(() =>
            {
                operation();
                return 0;
            });
        }

        private T Run<T>(Func<T> operation)
        {
            if (client == null || !client.IsConnected)
            {
                throw new EElFTPSError("The client is not connected.");
            }

            try
            {
                var result = operation();
                LastReceivedReply = client.LastReply.Code + " " + client.LastReply.Message;
                return result;
            }
            catch (FtpCommandException ex)
            {
                LastReceivedReply = ex.CompletionCode + " " + ex.Message;
                throw Error(ex);
            }
            catch (FtpException ex)
            {
                throw Error(ex);
            }
        }
    }
}

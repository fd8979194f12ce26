/*
 * Exposes FTP and FTPS actions to the flow engine as methods on nested classes, and every method
 * runs its work through one shared helper that builds a fresh client for that single call.
 * ExecuteFtpOperation creates the client, copies the connector configuration onto it, attaches
 * event handlers, opens and logs in, runs the supplied delegate, and in all cases detaches the
 * handlers and closes and destroys the client. During the handshake, the certificate handler
 * either accepts the server outright or checks the leaf certificate against a trusted certificate
 * file and the configured validator options. Diagnostics go through WriteToLog, which filters by
 * level and appends to a size-capped file under one static lock.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Runtime.Data;
using SBCertValidator;
using SBCustomCertStorage;
using SBSimpleFTPS;
using SBSSLClient;
using SBSSLCommon;
using SBTypes;
using SBUtils;
using SBX509;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.FTP
{
    /// <summary>
    /// Base class holding the configuration and the per-call client; the nested operation classes
    /// derive from it, so each of their instances has its own client field and handlers.
    /// </summary>
    [DisplayName("FTP Operations")]
    public class FTPOperations
    {
        /// <summary>
        /// Read at each use by ApplyConfiguration, the certificate handler and WriteToLog rather
        /// than copied at construction.
        /// </summary>
        private readonly FTPConnectorConfiguration configuration;
        /// <summary>
        /// Used only by DownloadOperations.DownloadStream, to store the downloaded data as a
        /// Treasure.
        /// </summary>
        private readonly ITreasurer treasurer;
        /// <summary>
        /// Replaced at the start of every ExecuteFtpOperation call and read by the delegates and
        /// event handlers, so calls on one instance must not overlap or they would share and
        /// overwrite this client.
        /// </summary>
        private TElSimpleFTPSClient ftpsClient;

        public FTPOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer)
        {
            this.configuration = configuration;
            this.treasurer = treasurer;

            // Runs in every constructor, so the library key is registered before
            // ExecuteFtpOperation creates any client.
            Unit.SetLicenseKey("YOUR_SECUREBLACKBOX_LICENSE_KEY");
        }

        /// <summary>
        /// Called after ApplyConfiguration and before Open, because certificate validation and
        /// login events are raised during Open and Login and must already reach this instance.
        /// </summary>
        private void AssignEventHandlers()
        {
            ftpsClient.OnCertificateValidate += FtpsClient_OnCertificateValidate;
            ftpsClient.OnCertificateNeededEx += FtpsClient_OnCertificateNeededEx;
            ftpsClient.OnSSLError += FtpsClient_OnSSLError;
            ftpsClient.OnInnerClientLoggedIn += FtpsClient_OnInnerClientLoggedIn;
        }

        /// <summary>
        /// Must remove exactly the four handlers AssignEventHandlers added; it runs in the finally
        /// block before the client is closed.
        /// </summary>
        private void UnassignEventHandlers()
        {
            ftpsClient.OnCertificateValidate -= FtpsClient_OnCertificateValidate;
            ftpsClient.OnCertificateNeededEx -= FtpsClient_OnCertificateNeededEx;
            ftpsClient.OnSSLError -= FtpsClient_OnSSLError;
            ftpsClient.OnInnerClientLoggedIn -= FtpsClient_OnInnerClientLoggedIn;
        }

        private void FtpsClient_OnInnerClientLoggedIn(object sender, TElSimpleFTPSClient client)
        {
            // Logged at Information, so it is written only when the configured LogLevel is
            // Information or Verbose.
            WriteToLog(client.Username + " successfully logged in!", SourceLevels.Information);
        }

        /// <summary>
        /// The remote flag is not used; only fatal changes the level. Critical passes more filters
        /// than Error: with LogLevel set to Critical (1), an Error entry (3) is dropped but a fatal
        /// one is kept.
        /// </summary>
        private void FtpsClient_OnSSLError(object sender, int errorCode, bool fatal, bool remote)
        {
            var severity = SourceLevels.Error;

            if (fatal)
                severity = SourceLevels.Critical;

            WriteToLog("SSL Error Code: " + errorCode, severity);
        }

        /// <summary>
        /// The certificate argument is left unchanged, so no client certificate is supplied; the
        /// call only logs a warning.
        /// </summary>
        private void FtpsClient_OnCertificateNeededEx(object sender, ref TElX509Certificate certificate)
        {
            WriteToLog("Client Certification not implemented", SourceLevels.Warning);
        }

        /// <summary>
        /// Must run before Open, since it sets the address, credentials and TLS mode used to
        /// connect. One ConnectionTimeout value feeds the listen, socket and transfer timeouts,
        /// enums are converted through ToEldos, and FTPSVersion is cast to short.
        /// </summary>
        private void ApplyConfiguration()
        {
            ftpsClient.Address = configuration.Address;
            ftpsClient.Port = configuration.Port;
            ftpsClient.Username = configuration.Username;
            ftpsClient.Password = configuration.Password;
            ftpsClient.ListenTimeout = configuration.CommunicationSettings.ConnectionTimeout;
            ftpsClient.SocketTimeout = configuration.CommunicationSettings.ConnectionTimeout;
            ftpsClient.TransferTimeout = configuration.CommunicationSettings.ConnectionTimeout;
            ftpsClient.ConcurrentConnections = configuration.CommunicationSettings.ConcurrentConnections;
            ftpsClient.PassiveMode = configuration.CommunicationSettings.PassiveMode;
            ftpsClient.TransferType = configuration.CommunicationSettings.TransferType.ToEldos();
            ftpsClient.UseSSL = configuration.SSLTLS.UseSSLTSL;
            ftpsClient.AuthCmd = configuration.SSLTLS.AuthorizationCommand.ToEldos();
            ftpsClient.EncryptDataChannel = configuration.SSLTLS.EncryptDataChannel;
            ftpsClient.SSLMode = configuration.SSLTLS.SSLMode.ToEldos();
            ftpsClient.Versions = (short)configuration.SSLTLS.FTPSVersion;
            ftpsClient.UseSSLSessionResumption = configuration.SSLTLS.sslSessionResumption;
        }

        /// <summary>
        /// Sets validity for the certificate the server presents. With ValidateServer off every
        /// certificate is accepted; otherwise a validator is built from the configured options,
        /// given the certificate file as a trusted entry when it exists, and applied only to the
        /// leaf certificate.
        /// </summary>
        private void FtpsClient_OnCertificateValidate(object sender, TElX509Certificate x509Certificate, ref TSBCertificateValidity validity, ref int reason)
        {
            if (!configuration.SSLTLS.ValidateServer)
            {
                WriteToLog("No server validation.", SourceLevels.Warning);
                // Accepted as cvOk without any check; only the warning records it.
                validity = TSBCertificateValidity.cvOk;
                return;
            }

            // Declared outside the using block so both can be disposed after the validator is
            // gone.
            TElMemoryCertStorage memoryStorage = null;
            TElX509Certificate serverCertificate = null;

            using (var certificateValidator = new TElX509CertificateValidator())
            {
                SetupValidator(certificateValidator);

                // When the file is missing, only an error is logged and validation still runs,
                // relying on whatever trust sources SetupValidator enabled.
                if (File.Exists(configuration.SSLTLS.ServerCertificatePath))
                {
                    // Loaded with an empty password; if loading fails, GetCertificate logs the
                    // error but still returns the object, which is then added as trusted.
                    serverCertificate = GetCertificate(configuration.SSLTLS.ServerCertificatePath, "");

                    memoryStorage = new TElMemoryCertStorage();
                    memoryStorage.Add(serverCertificate, false);

                    certificateValidator.AddTrustedCertificates(memoryStorage);
                }
                else
                    WriteToLog("Could not find certificate at: " + configuration.SSLTLS.ServerCertificatePath, SourceLevels.Error);

                // Reset before the validator may write a rejection reason, so a stale value from
                // the caller is not left in place.
                reason = 0;
                // Full SSL validation runs when the certificate has no chain or is the first
                // certificate of its chain, checked against the remote host name and IP as a
                // server at the current UTC time; any later chain member takes the else branch.
                if (x509Certificate.Chain == null || x509Certificate.Chain.get_Certificates(0) == x509Certificate)
                    certificateValidator.ValidateForSSL(x509Certificate, ftpsClient.RemoteHost, ftpsClient.RemoteIP, TSBHostRole.hrServer, null, true, DateTime.UtcNow, ref validity, ref reason);
                else
                {
                    WriteToLog("Skipping any intermediate and root certificates.", SourceLevels.Warning);
                    // Those certificates are marked cvOk here without a check.
                    validity = TSBCertificateValidity.cvOk;
                }
            }

            // Runs after the validator is disposed; exceptions are swallowed so cleanup cannot
            // change the validity already set.
            try
            {
                serverCertificate?.Dispose();
                memoryStorage?.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies each validation option one to one from configuration onto the validator, and is
        /// called before any trusted certificate is added.
        /// </summary>
        private void SetupValidator(TElX509CertificateValidator validator)
        {
            validator.CheckCRL = configuration.SSLTLS.ValidationOptions.CheckCRL;
            validator.CheckOCSP = configuration.SSLTLS.ValidationOptions.CheckOCSP;
            validator.CheckValidityPeriodForTrusted = configuration.SSLTLS.ValidationOptions.CheckValidityPeriodForTrusted;
            validator.ForceCompleteChainValidationForTrusted = configuration.SSLTLS.ValidationOptions.ForceCompleteChainValidationForTrusted;
            validator.ForceRevocationCheckForRoot = configuration.SSLTLS.ValidationOptions.ForceRevocationCheckForRoot;
            validator.IgnoreBadOCSPChains = configuration.SSLTLS.ValidationOptions.IgnoreBadOCSPChains;
            validator.IgnoreCABasicConstraints = configuration.SSLTLS.ValidationOptions.IgnoreCABasicConstraints;
            validator.IgnoreCAKeyUsage = configuration.SSLTLS.ValidationOptions.IgnoreCAKeyUsage;
            validator.IgnoreCANameConstraints = configuration.SSLTLS.ValidationOptions.IgnoreCANameConstraints;
            validator.IgnoreRevocationKeyUsage = configuration.SSLTLS.ValidationOptions.IgnoreRevocationKeyUsage;
            validator.IgnoreSSLKeyUsage = configuration.SSLTLS.ValidationOptions.IgnoreSSLKeyUsage;
            validator.IgnoreSystemTrust = configuration.SSLTLS.ValidationOptions.IgnoreSystemTrust;
            validator.ImplicitlyTrustSelfSignedCertificates = configuration.SSLTLS.ValidationOptions.ImplicitlyTrustSelfSignedCertificates;
            validator.LookupCRLByNameIfDPNotPresent = configuration.SSLTLS.ValidationOptions.LookupCRLByNameIfDPNotPresent;
            validator.MandatoryCRLCheck = configuration.SSLTLS.ValidationOptions.MandatoryCRLCheck;
            validator.MandatoryOCSPCheck = configuration.SSLTLS.ValidationOptions.MandatoryOCSPCheck;
            validator.MandatoryRevocationCheck = configuration.SSLTLS.ValidationOptions.MandatoryRevocationCheck;
            validator.OfflineMode = configuration.SSLTLS.ValidationOptions.OfflineMode;
            validator.PromoteLongOCSPResponses = configuration.SSLTLS.ValidationOptions.PromoteLongOCSPResponses;
            validator.RevocationMomentGracePeriod = configuration.SSLTLS.ValidationOptions.RevocationMomentGracePeriod;
            validator.UseSystemStorages = configuration.SSLTLS.ValidationOptions.UseSystemStorages;
        }

        private TElX509Certificate GetCertificate(string path, string password)
        {
            var certificate = new TElX509Certificate();
            // LoadFromFileAuto returns 0 on success; any other value is only logged, and the
            // certificate object is returned either way.
            var result = certificate.LoadFromFileAuto(path, password);
            if (result != 0)
                WriteToLog("Failed to load certificate, error code: " + result, SourceLevels.Error);

            return certificate;
        }

        /// <summary>
        /// Wraps the action in a function returning 0, so void and value-returning operations share
        /// one connect, run and teardown path.
        /// </summary>
        private void ExecuteFtpOperation(Action operation, [CallerMemberName] string operationErrText = "")
        {
            ExecuteFtpOperation((() => { operation(); return 0; }), operationErrText);
        }

        /// <summary>
        /// Connects, logs in and runs the delegate on a brand-new client. Any exception is logged
        /// with the operation name and rethrown unchanged with throw, and the finally block always
        /// tears the client down, swallowing its own errors so they never replace the result or the
        /// original exception.
        /// </summary>
        private T ExecuteFtpOperation<T>(Func<T> operation, [CallerMemberName] string operationErrText = "")
        {
            try
            {
                // A new client for each call: no connection or login state is reused between
                // operations.
                ftpsClient = new TElSimpleFTPSClient();
                ApplyConfiguration();
                AssignEventHandlers();
                ftpsClient.Open();
                ftpsClient.Login();

                // The delegate runs only after a successful login, and its value, such as a reply
                // code or file size, is returned to the caller.
                return operation();
            }
            catch (EElFTPSError ftpErr)
            {
                WriteToLog("Error while executing operation + " + operationErrText + ". " + ftpErr.Message
                    + "\r\n. Error code: " + ftpErr.ErrorCode, SourceLevels.Error);
                throw;
            }
            catch (Exception e)
            {
                WriteToLog("Error while executing operation + " + operationErrText + ". " + e.Message, SourceLevels.Error);
                throw;
            }
            finally
            {
                try
                {
                    // Teardown order: handlers are removed first, then the connection is closed
                    // and the client destroyed.
                    UnassignEventHandlers();
                    ftpsClient.Close(true);
                    ftpsClient.Destroy();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// SourceLevels values shrink as severity rises (Critical 1, Error 3, Warning 7,
        /// Information 15, Verbose 31), and a message is dropped when LogLevel is below its level.
        /// With LogLevel Warning (7), an Information entry (15) is dropped and an Error entry (3)
        /// is written.
        /// </summary>
        private void WriteToLog(string message, SourceLevels level = SourceLevels.Verbose)
        {
            if (configuration.Logging.LogLevel < level)
                return;

            // Built before taking the lock: local time in the round-trip "o" format, then the
            // level name and the message.
            var messageInfo = "[" + DateTime.Now.ToString("o") + "] [" + level + "]" + ": " + message;
            // Padlock is static, so writes from all instances of every nested class in the process
            // are serialized on one file.
            lock (Padlock)
            {
                // Checked inside the lock; when logging is disabled or the path is blank, nothing
                // is written.
                if (!configuration.Logging.EnableLog || string.IsNullOrWhiteSpace(configuration.Logging.LoggingPath))
                    return;

                try
                {
                    var logging = new FileInfo(configuration.Logging.LoggingPath);
                    // MaxLogfileSize is in kilobytes by integer division, and a value of 0 or less
                    // turns the size limit off. With a limit of 1024, a 1,049,600-byte file gives
                    // 1025 > 1024, so it is deleted and a new file is started.
                    if (configuration.Logging.MaxLogfileSize > 0 && logging.Exists && logging.Length / 1024 > configuration.Logging.MaxLogfileSize)
                    {
                        logging.Delete();

                    }
                    // Re-reads the file state so Exists reflects the deletion just made instead of
                    // the state read earlier.
                    logging.Refresh();
                    StreamWriter fileWriter;
                    if (!logging.Exists)
                    {
                        // Creates a missing parent directory so CreateText can succeed on a first
                        // write.
                        if (logging.Directory != null && !logging.Directory.Exists)
                            logging.Directory.Create();
                        fileWriter = logging.CreateText();
                    }
                    else
                        fileWriter = logging.AppendText();

                    // The writer is flushed and disposed after each line, so the file is not held
                    // open between messages; any I/O exception is swallowed so logging never
                    // breaks an operation.
                    fileWriter.WriteLine(messageInfo);
                    fileWriter.Flush();
                    fileWriter.Dispose();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Shared by every instance and nested class, which is why file writes cannot interleave.
        /// </summary>
        private static readonly object Padlock = new object();

        [DisplayName("Server operations")]
        [HelpLink("serveroperations")]
        public class ServerOperations : FTPOperations
        {
            public ServerOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
            {
            }

            /// <summary>
            /// Returns the server's reply text, and throws on 4xx and 5xx reply codes when no
            /// accepted codes are given.
            /// </summary>
            [ApiMethod]
            [DisplayName("Send Command")]
            public string SendCmd(
                [ParameterDisplayName("Send Command")] string command,
                [ParameterDisplayName("Accepted return codes")] short[] acceptCodes = null)
            {
                // Captured inside the delegate because the client is destroyed once
                // ExecuteFtpOperation returns.
                string lastReceivedReply = string.Empty;

                var resultCode = ExecuteFtpOperation(() =>
                {
                    var serverReply = ftpsClient.SendCmd(command, acceptCodes);
                    lastReceivedReply = ftpsClient.LastReceivedReply;
                    return serverReply;

                }, nameof(SendCmd));

                // This check applies only when no accepted codes are passed; a 550 reply then
                // throws with a message starting "550: ", while a 226 reply returns normally.
                if (acceptCodes == null || acceptCodes.Length == 0)
                {
                    if (resultCode >= 400 && resultCode <= 599)
                    {
                        throw new Exception(resultCode + ": " + ftpsClient.LastReceivedReply);
                    }
                }

                // The reply text is returned, not the numeric code.
                return lastReceivedReply;
            }

            [ApiMethod]
            [DisplayName("Clear Command Channel")]
            public void ClearCmdChannel([ParameterDisplayName("Graceful SSL Closure")] bool gracefulSll)
            {
                // The flag is forwarded unchanged as gracefulSll to ClearCommandChannel.
                ExecuteFtpOperation(() =>
                {
                    ftpsClient.ClearCommandChannel(gracefulSll);
                }, nameof(ClearCmdChannel));
            }

            [ApiMethod]
            [DisplayName("Get Server System")]
            public string GetServerSystem()
            {
                // Returns the string the client gets back from the server for its system query.
                return ExecuteFtpOperation(() =>
                {
                    return ftpsClient.GetServerSystem();
                }, nameof(GetServerSystem));
            }
        }

        [DisplayName("Upload operations")]
        [HelpLink("uploadoperations")]
        public class UploadOperations : FTPOperations
        {
            public UploadOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
            {
            }

            [ApiMethod]
            [DisplayName("Upload single file")]
            public void UploadFile([ParameterDisplayName("Local filename")] string localFilename,
                [ParameterDisplayName("Remote filename")] string remoteFilename,
                [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite,
                [ParameterDisplayName("Restart position")] int restartFrom = -1)
            {
                // Mode is converted through ToEldos, and restartFrom, -1 by default, is forwarded
                // unchanged.
                ExecuteFtpOperation(() => ftpsClient.UploadFile(localFilename, remoteFilename, mode.ToEldos(), restartFrom), nameof(UploadFile));
            }

            [ApiMethod]
            [DisplayName("Upload multiple files")]
            public void UploadFiles([ParameterDisplayName("Local path")] string localPath,
                [ParameterDisplayName("Mask")] string mask,
                [ParameterDisplayName("Remote path")] string remotePath,
                [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite,
                [ParameterDisplayName("Case sensitive")] bool caseSensitive = false,
                [ParameterDisplayName("Recursive")] bool recursive = false)
            {
                // Case conversion is fixed at ccNone; only the mask, case sensitivity and
                // recursion come from the caller.
                ExecuteFtpOperation(() => ftpsClient.UploadFiles(localPath, mask, remotePath, mode.ToEldos(), caseSensitive, TSBCaseConversion.ccNone, recursive), nameof(UploadFiles));
            }

            [ApiMethod]
            [DisplayName("Upload Stream")]
            public void UploadStream([ParameterDisplayName("Local stream")] Stream localStream,
                [ParameterDisplayName("Remote path")] string remotePath,
                [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite,
                [ParameterDisplayName("Restart position")] int restartFrom = -1)
            {
                // The stream is neither disposed nor rewound here, so the caller keeps ownership
                // and sets its position.
                ExecuteFtpOperation(() => ftpsClient.UploadStream(localStream, remotePath, mode.ToEldos(), restartFrom), nameof(UploadStream));
            }
        }

        [DisplayName("File operations")]
        [HelpLink("fileoperations")]
        public class FileOperations : FTPOperations
        {
            public FileOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
            {
            }

            [ApiMethod]
            [DisplayName("Check if file exists")]
            [HasSideEffects(false)]
            public bool FileExists([ParameterDisplayName("Remote Path")] string path)
            {
                return ExecuteFtpOperation(() => ftpsClient.FileExists(path), nameof(FileExists));
            }

            [ApiMethod]
            [DisplayName("Set file time")]
            public void SetFileTime([ParameterDisplayName("Old path")] string path, [ParameterDisplayName("New time")] DateTime newTime)
            {
                // The parameter shown as Old path is the file whose time is set to newTime.
                ExecuteFtpOperation(() => ftpsClient.SetFileTime(path, newTime), nameof(SetFileTime));
            }

            [ApiMethod]
            [DisplayName("Rename file")]
            [Description("Renames a remote file to a new filename. Relative paths or absolute paths supported")]
            public void RenameFile([ParameterDisplayName("Old path")] string path, [ParameterDisplayName("New path")] string newPath)
            {
                // Rename runs with the path and newPath exactly as given.
                ExecuteFtpOperation(() => ftpsClient.Rename(path, newPath), nameof(RenameFile));
            }

            [ApiMethod]
            [DisplayName("Remove file")]
            public void RemoveFile([ParameterDisplayName("Remote Path")] string path)
            {
                ExecuteFtpOperation(() => ftpsClient.RemoveFile(path), nameof(RemoveFile));
            }

            [ApiMethod]
            [DisplayName("Remove files")]
            [Description("Removes all the files with extension. If 'Recursive' is true it will also remove the map if it is empty.")]
            public void RemoveFiles([ParameterDisplayName("Remote Path")] string path,
                [ParameterDisplayName("Mask")] string mask,
                [ParameterDisplayName("Case sensitive")] bool caseSensitive = false,
                [ParameterDisplayName("Recursive")] bool recursive = false)
            {
                // Mask, case sensitivity and recursion are passed to RemoveFiles unchanged.
                ExecuteFtpOperation(() => ftpsClient.RemoveFiles(path, mask, caseSensitive, recursive), nameof(RemoveFiles));
            }

            [ApiMethod]
            [DisplayName("Get size of file")]
            [HasSideEffects(false)]
            public long GetFileSize([ParameterDisplayName("Remote path")] string path)
            {
                return ExecuteFtpOperation(() => ftpsClient.GetFileSize(path), nameof(GetFileSize));
            }

            [ApiMethod]
            [DisplayName("Get time of file")]
            [HasSideEffects(false)]
            public DateTime GetFileTime([ParameterDisplayName("Remote path")] string path)
            {
                return ExecuteFtpOperation(() => ftpsClient.GetFileTime(path), nameof(GetFileTime));
            }

            [ApiMethod]
            [DisplayName("Get list of files")]
            [Description("Get list of all the files. Leave empty \\ for current directory.")]
            [HasSideEffects(false)]
            public FTPFileInfo[] GetFileList([ParameterDisplayName("Remote path")] string path)
            {
                // Filled by the client inside the delegate and read only after the connection is
                // closed, so the mapping below uses data already collected.
                var files = new ArrayList();
                ExecuteFtpOperation(() => ftpsClient.GetFileList(path, files), nameof(GetFileList));
                // Only Name and Size are copied from each entry; Cast throws if an element is not
                // a TElFTPFileInfo.
                return files.Cast<TElFTPFileInfo>().Select(fi => new FTPFileInfo() { Size = fi.Size, Name = fi.Name }).ToArray();
            }

            /// <summary>
            /// Engine-facing result type with name and size only; DirectoryOperations declares its
            /// own with the same shape.
            /// </summary>
            public class FTPFileInfo
            {
                public string Name { get; set; }
                public long Size { get; set; }                
            }
        }

        [DisplayName("Download operations")]
        [HelpLink("downloadoperations")]
        public class DownloadOperations : FTPOperations
        {
            public DownloadOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
            {
            }

            [ApiMethod]
            [DisplayName("Download single file")]
            public void DownloadFile([ParameterDisplayName("Remote Filename")] string remoteFileName,
                [ParameterDisplayName("Local filename")] string localFilename,
                [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite,
                [ParameterDisplayName("Restart position")] int restartFrom = -1)
            {
                // Mode is converted through ToEldos and restartFrom, -1 by default, is forwarded
                // unchanged.
                ExecuteFtpOperation(() => ftpsClient.DownloadFile(remoteFileName, localFilename, mode.ToEldos(), restartFrom), nameof(DownloadFile));
            }

            [ApiMethod]
            [DisplayName("Download multiple files")]
            public void DownloadFiles([ParameterDisplayName("Remote path")] string remotePath,
                [ParameterDisplayName("Remote mask")] string mask,
                [ParameterDisplayName("Local path")] string localpath,
                [ParameterDisplayName("File transfer mode")] FileTransferMode transferMode = FileTransferMode.Overwrite,
                [ParameterDisplayName("File copy mode")] FileCopyMode copyMode = FileCopyMode.Copy,
                [ParameterDisplayName("Case sensitive")] bool caseSensitive = false,
                [ParameterDisplayName("Recursive")] bool recursive = false)
            {
                // Both the transfer mode and the copy mode go through ToEldos; case conversion is
                // fixed at ccNone.
                ExecuteFtpOperation(() => ftpsClient.DownloadFiles(remotePath, mask, localpath, transferMode.ToEldos(), copyMode.ToEldos(), caseSensitive, TSBCaseConversion.ccNone, recursive), nameof(DownloadFiles));
            }

            [ApiMethod]
            [DisplayName("Download stream")]
            public ElbeRix.Flow.Engine.Runtime.Data.Treasure DownloadStream([ParameterDisplayName("Remote filename")] string remoteFilename)
            {
                // SaveTreasure supplies a stream, the whole download is written into it
                // synchronously, and a completed ValueTask is returned; Task.Run plus GetResult
                // block the caller until the treasure is saved and return it, rethrowing any
                // download error.
                return Task.Run(() => treasurer.SaveTreasure(stream =>
                {
                    ExecuteFtpOperation(() => ftpsClient.DownloadStream(remoteFilename, stream, 0, 0), nameof(DownloadStream));
                    return default(ValueTask);
                })).GetAwaiter().GetResult();
            }
        }

        [DisplayName("Directory operations")]
        [HelpLink("directoryoperations")]
        public class DirectoryOperations : FTPOperations
        {
            public DirectoryOperations(FTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
            {
            }

            [ApiMethod]
            [DisplayName("Create directory")]
            public void CerateDirectory([ParameterDisplayName("Remote Path")] string path)
            {
                // Creates one directory at the given path through MakeDir.
                ExecuteFtpOperation(() => ftpsClient.MakeDir(path), nameof(CerateDirectory));
            }

            [ApiMethod]
            [DisplayName("Check if directory exists")]
            [HasSideEffects(false)]
            public bool DirectoryExists([ParameterDisplayName("Remote Path")] string path)
            {
                // Returns the client's answer as is; a failed connection or login throws instead
                // of returning false.
                return ExecuteFtpOperation(() => ftpsClient.DirectoryExists(path), nameof(DirectoryExists));
            }

            [ApiMethod]
            [DisplayName("Delete empty directory")]
            [Description("Removes only empty directory")]
            public void DeleteDirectory([ParameterDisplayName("Remote path")] string path)
            {
                // Forwards to RemoveDir with the path unchanged.
                ExecuteFtpOperation(() => ftpsClient.RemoveDir(path), nameof(DeleteDirectory));
            }

            [ApiMethod]
            [DisplayName("List directory")]
            [HasSideEffects(false)]
            public FTPFileInfo[] ListDirectory([ParameterDisplayName("Remote path")] string path,
                [ParameterDisplayName("Mask")] string mask,
                [ParameterDisplayName("Case sensitive")] bool caseSensitive = false,
                [ParameterDisplayName("Include files")] bool includeFiles = true,
                [ParameterDisplayName("Include directories")] bool includeDirectories = false,
                [ParameterDisplayName("Recursive")] bool recursive = false)
            {
                // Filled by ListDirectory during the session and mapped after teardown.
                var files = new ArrayList();
                // Defaults list only files matching the mask, case-insensitively, without
                // recursion.
                ExecuteFtpOperation(() => ftpsClient.ListDirectory(
                    path, 
                    files, 
                    mask, 
                    caseSensitive,
                    includeFiles,
                    includeDirectories,
                    recursive), nameof(ListDirectory));
                // As in GetFileList, only Name and Size are kept.
                return files.Cast<TElFTPFileInfo>().Select(fi => new FTPFileInfo() { Size = fi.Size, Name = fi.Name }).ToArray();
            }

            /// <summary>
            /// Result type for ListDirectory, with name and size only.
            /// </summary>
            public class FTPFileInfo
            {
                public string Name { get; set; }
                public long Size { get; set; }
            }
        }
    }
}

// Stand-in for the SecureBlackbox units SBSimpleSftp, SBSftpCommon, SBSSHCommon and SBSSHKeyStorage
// (the library is not served): an SFTP client over SSH.NET with the library's members, events and
// errors as the SFTP connector calls them.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using SBSftpCommon;
using SBSSHCommon;
using SBSSHKeyStorage;
using SBStringList;
using SBTypes;
using SBUtils;
using TransferMode = Eldos.SBSFTPCommon.Types.TSBFileTransferMode;
using CopyMode = Eldos.SBSFTPCommon.Types.TSBFileCopyMode;

namespace Eldos.SBSFTPCommon.Types
{
    /// <summary>What an upload or download does when the target file exists.</summary>
    public enum TSBFileTransferMode
    {
        fmOverwrite,
        fmSkip,
        fmAppendToEnd,
        fmResume,
        fmOverwriteIfDifferentSize
    }

    /// <summary>Whether downloaded files stay on the server.</summary>
    public enum TSBFileCopyMode
    {
        cmCopy,
        cmCopyMoveImmediate,
        cmCopyMoveOnProcessingCompleted
    }
}

namespace SBSftpCommon
{
    /// <summary>What a stream download does with the stream (it is written from its current position).</summary>
    public enum TSBFileTransferMode
    {
        ftmOverwrite
    }

    /// <summary>The attributes of a remote file.</summary>
    public class TElSftpFileAttributes
    {
        public long Size { get; set; }

        public DateTime ATime { get; set; }

        public DateTime MTime { get; set; }

        public DateTime CTime { get; set; }

        public bool Directory { get; set; }

        public bool UserRead { get; set; }

        public bool UserWrite { get; set; }

        public bool UserExecute { get; set; }
    }

    /// <summary>An entry of a remote directory listing.</summary>
    public class TElSftpFileInfo
    {
        public string Name { get; set; }

        /// <summary>The path of the entry on the server.</summary>
        public string LongName { get; set; }

        public TElSftpFileAttributes Attributes { get; set; } = new TElSftpFileAttributes();
    }

    /// <summary>An SFTP status error of the server (ErrorCode is the SSH_FX_* status).</summary>
    public class EElSFTPError : ESecureBlackboxError
    {
        public EElSFTPError(string message, int errorCode, Exception inner = null) : base(message, errorCode, inner)
        {
        }
    }
}

namespace SBSSHCommon
{
    public delegate void TSSHAuthenticationKeyboardEvent(object sender, TElStringList prompts, bool[] echo, TElStringList responses);

    public delegate void TSSHAuthenticationAttemptEvent(object sender, int authType, object authParam);

    public delegate void TSSHAuthenticationFailedEvent(object sender, int authenticationType);

    public delegate void TSSHErrorEvent(object sender, int errorCode);

    public delegate void TSSHKeyValidateEvent(object sender, TElSSHKey serverKey, ref bool validate);
}

namespace SBSSHKeyStorage
{
    /// <summary>
    /// An SSH key: a public key (OpenSSH "type base64 [comment]" line or RFC 4716 block, or the key
    /// blob a server sends) or a private key file with its password. Load methods return 0 or an error code.
    /// </summary>
    public class TElSSHKey : IDisposable
    {
        private const int PublicKeyInvalid = 3329;
        private const int ReadError = 3331;
        private const int NoPrivateKey = 3336;
        private const int WrongPassword = 3337;

        internal byte[] Blob { get; private set; }

        internal PrivateKeyFile PrivateKey { get; private set; }

        internal static TElSSHKey FromBlob(byte[] blob)
        {
            return new TElSSHKey { Blob = blob };
        }

        /// <summary>The SHA-1 fingerprint of the public key blob, as colon separated hex bytes.</summary>
        public string FingerprintSHA1String
        {
            get
            {
                if (Blob == null)
                {
                    return string.Empty;
                }

                using (var sha1 = SHA1.Create())
                {
                    return string.Join(":", sha1.ComputeHash(Blob).Select(b => b.ToString("x2")));
                }
            }
        }

        /// <summary>Whether the key blob is well formed (a length-prefixed algorithm name and key data).</summary>
        public bool IsKeyValid()
        {
            if (Blob == null || Blob.Length < 8)
            {
                return PrivateKey != null;
            }

            var nameLength = (Blob[0] << 24) | (Blob[1] << 16) | (Blob[2] << 8) | Blob[3];
            return nameLength > 0 && nameLength + 4 < Blob.Length && Encoding.ASCII.GetString(Blob, 4, nameLength).All(c => c > ' ' && c < 127);
        }

        public int LoadPublicKey(byte[] data, int count)
        {
            var text = Encoding.UTF8.GetString(data, 0, count).Trim();
            try
            {
                string base64;
                if (text.StartsWith("----", StringComparison.Ordinal))
                {
                    // RFC 4716: header lines ("Key: value", continued with '\'), then the base64 body.
                    var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("----", StringComparison.Ordinal)).ToList();
                    var skip = false;
                    base64 = string.Concat(lines.Where(l =>
                    {
                        var header = skip || l.Contains(":");
                        skip = header && l.EndsWith("\\", StringComparison.Ordinal);
                        return !header;
                    }));
                }
                else
                {
                    var parts = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    base64 = parts.Length > 1 ? parts[1] : parts[0];
                }

                Blob = Convert.FromBase64String(base64);
                return IsKeyValid() ? 0 : PublicKeyInvalid;
            }
            catch (FormatException)
            {
                Blob = null;
                return PublicKeyInvalid;
            }
        }

        public int LoadPublicKey(string path)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (IOException)
            {
                return ReadError;
            }
            catch (UnauthorizedAccessException)
            {
                return ReadError;
            }

            return LoadPublicKey(data, data.Length);
        }

        public int LoadPrivateKey(string path, string password)
        {
            if (!File.Exists(path))
            {
                return ReadError;
            }

            try
            {
                PrivateKey = string.IsNullOrEmpty(password) ? new PrivateKeyFile(path) : new PrivateKeyFile(path, password);
                return 0;
            }
            catch (SshPassPhraseNullOrEmptyException)
            {
                return WrongPassword;
            }
            catch (SshException ex) when (ex.Message.IndexOf("pass", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return WrongPassword;
            }
            catch (Exception)
            {
                return NoPrivateKey;
            }
        }

        public void Dispose()
        {
            PrivateKey?.Dispose();
            PrivateKey = null;
        }
    }

    /// <summary>The client keys offered for public key authentication.</summary>
    public class TElSSHMemoryKeyStorage
    {
        internal System.Collections.Generic.List<TElSSHKey> Keys { get; } = new System.Collections.Generic.List<TElSSHKey>();

        public int Add(TElSSHKey key)
        {
            Keys.Add(key);
            return Keys.Count - 1;
        }
    }
}

namespace SBSimpleSftp
{
    /// <summary>An error of the client (connection, authentication, a refused transfer).</summary>
    public class EElSimpleSFTPClientError : ESecureBlackboxError
    {
        public EElSimpleSFTPClientError(string message, int errorCode = 0, Exception inner = null) : base(message, errorCode, inner)
        {
        }
    }

    /// <summary>
    /// A blocking SFTP client: set the connection properties, Open (connects and authenticates),
    /// call the file operations, Close. Errors of an operation are raised as OnError and thrown as
    /// EElSFTPError (server status) or EElSimpleSFTPClientError.
    /// </summary>
    public class TElSimpleSFTPClient
    {
        private const int AuthPublicKey = 2;
        private const int AuthPassword = 4;
        private const int AuthKeyboard = 16;
        private const int StatusNoSuchFile = 2;
        private const int StatusPermissionDenied = 3;
        private const int StatusFailure = 4;

        private SftpClient client;

        public event TSSHAuthenticationKeyboardEvent OnAuthenticationKeyboard;

        public event TSSHAuthenticationAttemptEvent OnAuthenticationAttempt;

        public event TSSHAuthenticationFailedEvent OnAuthenticationFailed;

        public event TSSHErrorEvent OnError;

        public event TSSHKeyValidateEvent OnKeyValidate;

        public string Address { get; set; }

        public int Port { get; set; } = 22;

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>The authentication methods to try, as bits: 2 public key, 4 password, 16 keyboard-interactive.</summary>
        public int AuthenticationTypes { get; set; }

        public TElSSHMemoryKeyStorage KeyStorage { get; set; }

        /// <summary>The SFTP versions allowed (bits; SSH.NET speaks version 3).</summary>
        public short Versions { get; set; }

        public bool AutoAdjustTransferBlock { get; set; }

        public int PipelineLength { get; set; }

        /// <summary>Text transfers turn the line ends into the ones of the receiving side.</summary>
        public bool ASCIIMode { get; set; }

        public int UploadBlockSize { get; set; }

        public int DownloadBlockSize { get; set; }

        public bool ForceCompression { get; set; }

        /// <summary>
        /// Neither speed limit is read anywhere in this stub, so transfers run unthrottled, while
        /// the library caps incoming and outgoing transfer speed at these values.
        /// </summary>
        public int IncomingSpeedLimit { get; set; }

        public int OutgoingSpeedLimit { get; set; }

        /// <summary>Whether an uploaded or downloaded file gets the modification time of its source.</summary>
        public bool AdjustFileTimes { get; set; }

        /// <summary>The client name (SSH.NET sends its own identification).</summary>
        public string SoftwareName { get; set; }

        /// <summary>The text of the last error.</summary>
        public string LastSyncComment { get; private set; } = string.Empty;

        public void Open()
        {
            var methods = new System.Collections.Generic.List<AuthenticationMethod>();
            if ((AuthenticationTypes & AuthPassword) != 0)
            {
                methods.Add(new PasswordAuthenticationMethod(Username, Password ?? string.Empty));
            }

            if ((AuthenticationTypes & AuthPublicKey) != 0 && KeyStorage != null)
            {
                var keys = KeyStorage.Keys.Where(k => k.PrivateKey != null).Select(k => (IPrivateKeySource)k.PrivateKey).ToArray();
                if (keys.Length > 0)
                {
                    methods.Add(new PrivateKeyAuthenticationMethod(Username, keys));
                }
            }

            if ((AuthenticationTypes & AuthKeyboard) != 0)
            {
                var keyboard = new KeyboardInteractiveAuthenticationMethod(Username);
                keyboard.AuthenticationPrompt += Keyboard_AuthenticationPrompt;
                methods.Add(keyboard);
            }

            if (methods.Count == 0)
            {
                methods.Add(new NoneAuthenticationMethod(Username));
            }

            client = new SftpClient(new ConnectionInfo(Address, Port, Username, methods.ToArray()));
            if (DownloadBlockSize > 0 || UploadBlockSize > 0)
            {
                // One buffer size serves both directions here, the larger of the two block sizes
                // (for example 32768 for downloads and 8192 for uploads gives 32768 for both),
                // while the library applies the upload and download block sizes separately.
                client.BufferSize = (uint)Math.Max(DownloadBlockSize, UploadBlockSize);
            }

            client.HostKeyReceived += Client_HostKeyReceived;
            // The event fires once for each enabled method before connecting, whether or not the
            // server ever asks for that method, and always with a null parameter; the library
            // raises it as each method is actually tried.
            foreach (var type in new[] { AuthPassword, AuthPublicKey, AuthKeyboard }.Where(t => (AuthenticationTypes & t) != 0))
            {
                OnAuthenticationAttempt?.Invoke(this, type, null);
            }

            try
            {
                client.Connect();
            }
            catch (SshAuthenticationException ex)
            {
                // The whole AuthenticationTypes mask is passed, for example 6 when both password
                // and public key were enabled, rather than the single method that failed as the
                // library reports it.
                OnAuthenticationFailed?.Invoke(this, AuthenticationTypes);
                throw Fail(new EElSimpleSFTPClientError("Authentication failed: " + ex.Message, 0, ex));
            }
            catch (SshConnectionException ex)
            {
                throw Fail(new EElSimpleSFTPClientError("Connection failed: " + ex.Message, (int)ex.DisconnectReason, ex));
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw Fail(new EElSimpleSFTPClientError("Connection failed: " + ex.Message, ex.ErrorCode, ex));
            }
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

        public bool FileExists(string path)
        {
            return Run(() => client.Exists(path) && !client.Get(path).IsDirectory);
        }

        public bool DirExists(string path)
        {
            return Run(() => client.Exists(path) && client.Get(path).IsDirectory);
        }

        public long GetFileSize(string path)
        {
            return Run(() => client.Get(path).Length);
        }

        public void RenameFile(string oldPath, string newPath)
        {
            Run(() => client.RenameFile(oldPath, newPath));
        }

        public void RemoveFile(string path)
        {
            Run(() => client.DeleteFile(path));
        }

        /// <summary>Removes the matching files of a folder (and, recursive, of its subfolders).</summary>
        public void RemoveFiles(string path, string mask, bool caseSensitive, bool recursive)
        {
            Run(() =>
            {
                foreach (var file in Listing(path, recursive).Where(f => !f.IsDirectory && Mask.Matches(f.Name, mask, caseSensitive)).ToList())
                {
                    client.DeleteFile(file.FullName);
                }
            });
        }

        /// <summary>Copies a remote file through this client (SFTP 3 has no server-side copy).</summary>
        public void CopyRemoteFile(string source, string destination, bool overwrite)
        {
            Run(() =>
            {
                if (!overwrite && client.Exists(destination))
                {
                    throw new EElSimpleSFTPClientError("The file " + destination + " already exists.");
                }

                using (var buffer = new MemoryStream())
                {
                    client.DownloadFile(source, buffer);
                    buffer.Position = 0;
                    client.UploadFile(buffer, destination, true);
                }
            });
        }

        public void MakeDirectory(string path, TElSftpFileAttributes attributes)
        {
            Run(() =>
            {
                client.CreateDirectory(path);
                if (attributes != null && (attributes.UserRead || attributes.UserWrite || attributes.UserExecute))
                {
                    // The given owner rights are granted on top of the server's default mode.
                    var current = client.GetAttributes(path);
                    current.OwnerCanRead |= attributes.UserRead;
                    current.OwnerCanWrite |= attributes.UserWrite;
                    current.OwnerCanExecute |= attributes.UserExecute;
                    client.SetAttributes(path, current);
                }
            });
        }

        public void RemoveDirectory(string path, bool recursive)
        {
            Run(() => RemoveDirectoryTree(path, recursive));
        }

        /// <summary>Adds a TElSftpFileInfo for each matching entry (with "." and "..") of a folder to the list.</summary>
        public void ListDirectory(string path, ArrayList list, string mask, bool caseSensitive, bool includeFiles, bool includeDirectories, bool recursive)
        {
            Run(() =>
            {
                foreach (var file in Listing(path, recursive))
                {
                    if ((file.IsDirectory ? includeDirectories : includeFiles) && Mask.Matches(file.Name, mask, caseSensitive))
                    {
                        // UserExecute is never set in these attributes, so it stays false for
                        // every entry, while the library fills it from the entry's permissions
                        // like the read and write rights.
                        list.Add(new TElSftpFileInfo
                        {
                            Name = file.Name,
                            LongName = file.FullName,
                            Attributes = new TElSftpFileAttributes
                            {
                                Size = file.Length,
                                ATime = file.LastAccessTime,
                                MTime = file.LastWriteTime,
                                CTime = file.LastWriteTime,
                                Directory = file.IsDirectory,
                                UserRead = file.OwnerCanRead,
                                UserWrite = file.OwnerCanWrite
                            }
                        });
                    }
                }
            });
        }

        public void UploadFile(string localFile, string remoteFile, TransferMode mode, long restartFrom)
        {
            Run(() =>
            {
                using (var source = File.OpenRead(localFile))
                {
                    Upload(source, remoteFile, mode, restartFrom);
                }

                if (AdjustFileTimes)
                {
                    client.SetLastWriteTimeUtc(remoteFile, File.GetLastWriteTimeUtc(localFile));
                }
            });
        }

        public void UploadStream(Stream stream, string remoteFile, TransferMode mode, long restartFrom)
        {
            Run(() => Upload(stream, remoteFile, mode, restartFrom));
        }

        /// <summary>Uploads the matching files of a local folder (and, recursive, its subfolders) into a remote folder.</summary>
        public void UploadFiles(string localPath, string mask, string remotePath, TransferMode mode, bool caseSensitive, TSBCaseConversion conversion, bool recursive)
        {
            Run(() =>
            {
                foreach (var relative in Mask.LocalFiles(localPath, mask, caseSensitive, recursive).ToList())
                {
                    var remote = Mask.RemoteCombine(remotePath, Mask.Convert(relative, conversion));
                    CreateRemoteFolders(remote);
                    using (var source = File.OpenRead(Path.Combine(localPath, relative)))
                    {
                        Upload(source, remote, mode, -1);
                    }
                }
            });
        }

        public void DownloadFile(string remoteFile, string localFile, TransferMode mode, long restartFrom)
        {
            Run(() => Download(remoteFile, localFile, mode, restartFrom));
        }

        /// <summary>Writes a remote file into a stream (from the stream's current position).</summary>
        public void DownloadStream(string remoteFile, Stream stream, SBSftpCommon.TSBFileTransferMode mode)
        {
            Run(() => client.DownloadFile(remoteFile, stream));
        }

        /// <summary>Downloads the matching files of a remote folder; the copy mode removes them from the server after each or after all.</summary>
        public void DownloadFiles(string remotePath, string mask, string localPath, TransferMode mode, CopyMode copyMode, bool caseSensitive, TSBCaseConversion conversion, bool recursive)
        {
            Run(() =>
            {
                var root = remotePath.TrimEnd('/');
                var files = Listing(remotePath, recursive).Where(f => !f.IsDirectory && Mask.Matches(f.Name, mask, caseSensitive)).ToList();
                foreach (var file in files)
                {
                    var relative = file.FullName.StartsWith(root + "/", StringComparison.Ordinal) ? file.FullName.Substring(root.Length + 1) : file.Name;
                    var local = Path.Combine(localPath, Mask.Convert(relative, conversion).Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(local)));
                    Download(file.FullName, local, mode, -1);
                    if (copyMode == CopyMode.cmCopyMoveImmediate)
                    {
                        client.DeleteFile(file.FullName);
                    }
                }

                if (copyMode == CopyMode.cmCopyMoveOnProcessingCompleted)
                {
                    files.ForEach(f => client.DeleteFile(f.FullName));
                }
            });
        }

        private void Upload(Stream source, string remoteFile, TransferMode mode, long restartFrom)
        {
            var exists = client.Exists(remoteFile);
            var remoteSize = exists ? client.Get(remoteFile).Length : 0;
            if (exists && (mode == TransferMode.fmSkip || (mode == TransferMode.fmOverwriteIfDifferentSize && source.CanSeek && remoteSize == source.Length - source.Position)))
            {
                return;
            }

            long offset = restartFrom >= 0 ? restartFrom : (exists && mode == TransferMode.fmResume ? remoteSize : 0);
            if (offset == 0 && !(exists && mode == TransferMode.fmAppendToEnd) && !ASCIIMode)
            {
                client.UploadFile(source, remoteFile, true);
                return;
            }

            using (var target = client.Open(remoteFile, exists && mode == TransferMode.fmAppendToEnd ? FileMode.Append : (offset > 0 ? FileMode.OpenOrCreate : FileMode.Create), FileAccess.Write))
            {
                if (offset > 0)
                {
                    source.Seek(offset, SeekOrigin.Current);
                    target.Seek(offset, SeekOrigin.Begin);
                }

                Copy(source, target, "\n");
            }
        }

        private void Download(string remoteFile, string localFile, TransferMode mode, long restartFrom)
        {
            var exists = File.Exists(localFile);
            if (exists && (mode == TransferMode.fmSkip || (mode == TransferMode.fmOverwriteIfDifferentSize && new FileInfo(localFile).Length == client.Get(remoteFile).Length)))
            {
                return;
            }

            long offset = restartFrom >= 0 ? restartFrom : (exists && mode == TransferMode.fmResume ? new FileInfo(localFile).Length : 0);
            var append = exists && mode == TransferMode.fmAppendToEnd;
            using (var source = client.OpenRead(remoteFile))
            using (var target = new FileStream(localFile, append ? FileMode.Append : (offset > 0 ? FileMode.OpenOrCreate : FileMode.Create), FileAccess.Write))
            {
                if (offset > 0)
                {
                    source.Seek(offset, SeekOrigin.Begin);
                    target.Seek(offset, SeekOrigin.Begin);
                    target.SetLength(offset);
                }

                Copy(source, target, Environment.NewLine);
            }

            if (AdjustFileTimes)
            {
                File.SetLastWriteTimeUtc(localFile, client.GetLastWriteTimeUtc(remoteFile));
            }
        }

        /// <summary>Copies the data; in ASCII mode the line ends become the given ones.</summary>
        private void Copy(Stream source, Stream target, string newLine)
        {
            if (!ASCIIMode)
            {
                source.CopyTo(target);
                return;
            }

            var reader = new StreamReader(source, Encoding.UTF8, false);
            var writer = new StreamWriter(target, new UTF8Encoding(false)) { NewLine = newLine };
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                writer.WriteLine(line);
            }

            writer.Flush();
        }

        private System.Collections.Generic.IEnumerable<ISftpFile> Listing(string path, bool recursive)
        {
            foreach (var file in client.ListDirectory(string.IsNullOrEmpty(path) ? "." : path))
            {
                yield return file;
                if (recursive && file.IsDirectory && file.Name != "." && file.Name != "..")
                {
                    foreach (var inner in Listing(file.FullName, true).Where(f => f.Name != "." && f.Name != ".."))
                    {
                        yield return inner;
                    }
                }
            }
        }

        private void RemoveDirectoryTree(string path, bool recursive)
        {
            if (recursive)
            {
                foreach (var file in client.ListDirectory(path).Where(f => f.Name != "." && f.Name != "..").ToList())
                {
                    if (file.IsDirectory)
                    {
                        RemoveDirectoryTree(file.FullName, true);
                    }
                    else
                    {
                        client.DeleteFile(file.FullName);
                    }
                }
            }

            client.DeleteDirectory(path);
        }

        private void CreateRemoteFolders(string remoteFile)
        {
            var folder = remoteFile.Substring(0, Math.Max(0, remoteFile.LastIndexOf('/')));
            if (folder.Length > 0 && !client.Exists(folder))
            {
                CreateRemoteFolders(folder);
                client.CreateDirectory(folder);
            }
        }

        private void Keyboard_AuthenticationPrompt(object sender, AuthenticationPromptEventArgs e)
        {
            var prompts = new TElStringList();
            var responses = new TElStringList();
            var list = e.Prompts.ToList();
            list.ForEach(p => prompts.Add(p.Request));
            OnAuthenticationKeyboard?.Invoke(this, prompts, list.Select(p => p.IsEchoed).ToArray(), responses);
            for (var i = 0; i < list.Count; i++)
            {
                list[i].Response = i < responses.Count ? responses[i] as string ?? string.Empty : string.Empty;
            }
        }

        private void Client_HostKeyReceived(object sender, HostKeyEventArgs e)
        {
            var validate = false;
            using (var key = TElSSHKey.FromBlob(e.HostKey))
            {
                OnKeyValidate?.Invoke(this, key, ref validate);
            }

            e.CanTrust = validate;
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
                throw Fail(new EElSimpleSFTPClientError("The client is not connected."));
            }

            try
            {
                return operation();
            }
            catch (SftpPathNotFoundException ex)
            {
                throw Fail(new EElSFTPError(ex.Message, StatusNoSuchFile, ex));
            }
            catch (SftpPermissionDeniedException ex)
            {
                throw Fail(new EElSFTPError(ex.Message, StatusPermissionDenied, ex));
            }
            catch (SshException ex)
            {
                throw Fail(new EElSFTPError(ex.Message, StatusFailure, ex));
            }
            catch (IOException ex)
            {
                throw Fail(new EElSimpleSFTPClientError(ex.Message, 0, ex));
            }
        }

        private ESecureBlackboxError Fail(ESecureBlackboxError error)
        {
            LastSyncComment = error.Message;
            OnError?.Invoke(this, error.ErrorCode);
            return error;
        }
    }
}

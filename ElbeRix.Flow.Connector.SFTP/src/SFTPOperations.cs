/*
 * Exposes SFTP actions as API methods, grouped into nested subclasses for uploads, file
 * management, downloads and directories, all sharing this base class's connection plumbing. Every
 * action goes through ExecuteSftpOperation: it builds a fresh client, hooks its events, applies
 * the configuration, opens the session, runs the supplied delegate, then unhooks, closes and
 * destroys the client, so no session outlives one call. The sftpClient and lastErrorCode fields
 * hold per-call state, so one instance should not run two operations at the same time.
 * Authentication, key-validation and error events all report through WriteToLog, which filters by
 * level and appends to a size-capped file under a static lock.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Runtime.Data;
using SBSimpleSftp;
using SBSftpCommon;
using SBSSHCommon;
using SBSSHKeyStorage;
using SBStringList;
using SBTypes;
using SBUtils;

namespace ElbeRix.Flow.Connector.SFTP
{
	/// <summary>
	/// Base type holding the configuration and the per-call client; the nested operation classes
	/// inherit from it to reach sftpClient and ExecuteSftpOperation.
	/// </summary>
	[DisplayName("SFTP Operations")]
	public class SFTPOperations
	{
		/// <summary>
		/// Static, so log writes from every instance in the process take the same lock on the log
		/// file.
		/// </summary>
		private static readonly object Padlock = new object();
		/// <summary>
		/// Bit flags ORed into AuthenticationTypes; the nonzero values match cases 2, 4 and 0x10 in
		/// GetAuthenticationTypeDescription.
		/// </summary>
		private const int AuthTypeNone = 0;
		private const int AuthTypePublicKey = 2;
		private const int AuthTypePassword = 4;
		private const int AuthTypeKeyboard = 16;
		/// <summary>
		/// Held by reference; TestCredentials writes Username and Password into it, and those
		/// values stay in place for later operations.
		/// </summary>
		private readonly SFTPConnectorConfiguration configuration;
		/// <summary>
		/// Only DownloadStream uses it, to store the downloaded content.
		/// </summary>
		private readonly ITreasurer treasurer;

		// ReSharper disable InconsistentNaming
		private TElSimpleSFTPClient sftpClient;
		/// <summary>
		/// Set to -1 only after Open returns, so if Open fails the logged code is whatever OnError
		/// recorded, or the value left from an earlier call (0 before any call).
		/// </summary>
		private int lastErrorCode;

		/// <summary>
		/// Stores the dependencies and sets the library key on its global object; this runs again
		/// on every construction, including each subclass.
		/// </summary>
		public SFTPOperations(SFTPConnectorConfiguration configuration, ITreasurer treasurer)
		{
			this.configuration = configuration;
			this.treasurer = treasurer;
			SBUtils.__Global.SetLicenseKey(
				"<SECUREBLACKBOX_LICENSE_KEY>");
		}

		/// <summary>
		/// Must run after the client is created and before Open, because key validation and
		/// authentication callbacks fire while the connection is being set up.
		/// </summary>
		private void AssignEventHandlers()
		{
			sftpClient.OnAuthenticationKeyboard += SFTPClient_OnAuthenticationKeyboard;

			sftpClient.OnAuthenticationAttempt += SFTPClientOnAuthenticationAttempt;

			sftpClient.OnAuthenticationFailed += SFTPClientOnAuthenticationFailed;

			sftpClient.OnError += SFTPClient_OnError;

			sftpClient.OnKeyValidate += SFTPClient_OnKeyValidate;
		}

		/// <summary>
		/// Mirror of AssignEventHandlers; runs in the finally block before Close, so no handler
		/// fires during teardown.
		/// </summary>
		private void UnassignEventHandlers()
		{
			sftpClient.OnAuthenticationKeyboard -= SFTPClient_OnAuthenticationKeyboard;

			sftpClient.OnAuthenticationAttempt -= SFTPClientOnAuthenticationAttempt;

			sftpClient.OnAuthenticationFailed -= SFTPClientOnAuthenticationFailed;

			sftpClient.OnKeyValidate -= SFTPClient_OnKeyValidate;

			sftpClient.OnError -= SFTPClient_OnError;
		}

		private void SFTPClientOnAuthenticationFailed(object sender, int authenticationType)
		{
			WriteToLog($"Authentication failed. {GetAuthenticationTypeDescription(authenticationType)}.", System.Diagnostics.SourceLevels.Warning);
		}

		/// <summary>
		/// Logged at Verbose (31), so it appears only when LogLevel is Verbose or All.
		/// </summary>
		private void SFTPClientOnAuthenticationAttempt(object sender, int authType, object authParam)
		{
			WriteToLog($"Authentication attempt. {GetAuthenticationTypeDescription(authType)}.", System.Diagnostics.SourceLevels.Verbose);
		}

		/// <summary>
		/// Appends exactly one response per prompt, in prompt order, so responses line up with
		/// prompts. Without an InteractiveLogon map it matches substrings: "user" also covers
		/// "username", and a prompt containing both "user" and "password" gets the username because
		/// that test comes first. For example, "Password:" gets the password, and "Login:" gets an
		/// empty string.
		/// </summary>
		private void SFTPClient_OnAuthenticationKeyboard(object sender, TElStringList prompts, bool[] echo, TElStringList responses)
		{
			WriteToLog("SFTP Server requested Keyboard-interactive authentication", System.Diagnostics.SourceLevels.Information);

			if (configuration.Authentication.InteractiveLogon == null || configuration.Authentication.InteractiveLogon.Count == 0)
			{

				// Enumerates the prompt list by casting it to ArrayList; each element is read as a
				// string.
				foreach (string prompt in (ArrayList)prompts)
				{
					if (prompt.IndexOf("username", StringComparison.OrdinalIgnoreCase) > -1 || prompt.IndexOf("user", StringComparison.OrdinalIgnoreCase) > -1)
					{
						WriteToLog($"Server challanged with '{prompt}', responding with username", System.Diagnostics.SourceLevels.Information);
						responses.Add(configuration.Authentication.Username);
					}
					else if (prompt.IndexOf("password", StringComparison.OrdinalIgnoreCase) > -1)
					{
						WriteToLog($"Server challanged with '{prompt}', responding with password", System.Diagnostics.SourceLevels.Information);
						responses.Add(configuration.Authentication.Password);
					}
					else
					{
						WriteToLog($"Server challanged with '{prompt}', responding with empty string", System.Diagnostics.SourceLevels.Warning);
						responses.Add(string.Empty);
					}
				}
			}
			else
			{
				// With a map, each prompt is looked up as a whole key using the dictionary's own
				// comparer, and a missing key gets an empty string.
				foreach (string prompt in (ArrayList)prompts)
				{
					WriteToLog($"Challanged with: '{prompt}'", System.Diagnostics.SourceLevels.Verbose);
					if (!configuration.Authentication.InteractiveLogon.ContainsKey(prompt))
					{
						WriteToLog($"Had no response to '{prompt}', responding with empty string", System.Diagnostics.SourceLevels.Warning);
						responses.Add(string.Empty);
					}
					else
					{
						responses.Add(configuration.Authentication.InteractiveLogon[prompt]);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the code so the catch blocks in ExecuteSftpOperation can put it in their log line.
		/// </summary>
		private void SFTPClient_OnError(object sender, int errorCode)
		{
			WriteToLog($"Error Code: {errorCode}", System.Diagnostics.SourceLevels.Error);
			lastErrorCode = errorCode;
		}

		/// <summary>
		/// Starts by rejecting the key. None accepts any key. PublicKey accepts only when the
		/// configured key loads, its SHA-1 fingerprint equals the server's, and the server key
		/// reports valid. Any other setting, a blank configured key, or a load exception leaves the
		/// key rejected.
		/// </summary>
		private void SFTPClient_OnKeyValidate(object sender, TElSSHKey serverkey, ref bool validate)
		{
			validate = false;
			if (configuration.ServerValidationSettings.ServerValidation == ServerValidation.None)
			{
				WriteToLog("No validation of server public key done", System.Diagnostics.SourceLevels.Warning);
				validate = true;
				return;
			}

			if (configuration.ServerValidationSettings.ServerValidation == ServerValidation.PublicKey)
			{
				if (string.IsNullOrWhiteSpace(configuration.ServerValidationSettings.ServerPublicSSHKey))
				{
					WriteToLog("Public key validation specified, but no key provided.", System.Diagnostics.SourceLevels.Warning);
					return;
				}

				try
				{
					// The parsed configured key is disposed once the comparison is done.
					using (var serversKeyFromConfig = GetPublicKeyFromString(configuration.ServerValidationSettings.ServerPublicSSHKey))
					{
						if (serversKeyFromConfig.FingerprintSHA1String == serverkey.FingerprintSHA1String && serverkey.IsKeyValid())
						{
							validate = true;
						}
						else
						{
							WriteToLog($"Failed to validate server public key. ServerKey valid:{serverkey.IsKeyValid()}", System.Diagnostics.SourceLevels.Error);
							WriteToLog("Expected: " + serversKeyFromConfig.FingerprintSHA1String, System.Diagnostics.SourceLevels.Error);
							WriteToLog("Got:      " + serverkey.FingerprintSHA1String, System.Diagnostics.SourceLevels.Error);
							validate = false;
						}
					}
				}
				catch (Exception ex)
				{
					WriteToLog("Failed to load server public key. " + ex.Message, System.Diagnostics.SourceLevels.Error);
				}
			}
		}

		/// <summary>
		/// Loads the key from the string's UTF-8 bytes. A return of 0 means success. Any other code
		/// is logged at Critical and thrown, for example 3329 with "Public key is invalid";
		/// OnKeyValidate catches that exception.
		/// </summary>
		private TElSSHKey GetPublicKeyFromString(string data)
		{
			var key = new TElSSHKey();
			var stringAsByteData = System.Text.Encoding.UTF8.GetBytes(data);
			int ret = key.LoadPublicKey(stringAsByteData, stringAsByteData.Length);
			if (ret == 0)
				return key;

			WriteToLog($"Failed to load public key. Error {ret} - {GetDescriptionOfLoadSshKeyError(ret)}", System.Diagnostics.SourceLevels.Critical);

			throw new Exception($"Failed to load public key. Error {ret} - {GetDescriptionOfLoadSshKeyError(ret)}");

		}

		/// <summary>
		/// Same contract as GetPublicKeyFromString, but reads the key from a file path and names
		/// the path in the log line and the exception.
		/// </summary>
		private TElSSHKey GetPublicKeyFromFile(string path)
		{
			var key = new TElSSHKey();
			int ret = key.LoadPublicKey(path);
			if (ret == 0)
				return key;

			WriteToLog($"Failed to load public key from [{path}]. Error {ret} - {GetDescriptionOfLoadSshKeyError(ret)}", System.Diagnostics.SourceLevels.Critical);
			throw new Exception($"Failed to load public key from file [{path}]. Error {ret} - {GetDescriptionOfLoadSshKeyError(ret)}");
		}

		/// <summary>
		/// Maps a single flag to text. A combined or unknown value falls to the default and prints
		/// as hex, so 6 gives "6" and 0x30 gives "30".
		/// </summary>
		private static string GetAuthenticationTypeDescription(int authType)
		{
			string desc;
			switch (authType)
			{
				case 1:
					desc = "rhosts authentication";
					break;
				case 2:
					desc = "Public key authentication";
					break;
				case 4:
					desc = "Password authentication";
					break;
				case 8:
					desc = "hostbased authentication";
					break;
				case 0x10:
					desc = "Keyboard-interactive authentication";
					break;
				case 0x20:
					desc = "GSSAPI with MIC authentication";
					break;
				case 0x40:
					desc = "GSSAPI-keyex authentication";
					break;
				case 0x80:
					desc = "Authentification via SSH public key agent like pageant or ssh-agent";
					break;
				default:
					desc = authType.ToString("X");
					break;
			}
			return desc;
		}

		/// <summary>
		/// Turns key-loading return codes into text for log lines and exceptions; any code outside
		/// 3329–3338 gives "Unknown error".
		/// </summary>
		private static string GetDescriptionOfLoadSshKeyError(int errorCode)
		{
			switch (errorCode)
			{
				case 3329:
					return "Public key is invalid";
				case 3330:
					return "Private key is invalid";
				case 3331:
					return "Error of reading from file";
				case 3332:
					return "Error of writing to file";
				case 3333:
					return "Algorithm is unsupported";
				case 3334:
					return "Internal error";
				case 3335:
					return "Buffer is too small";
				case 3336:
					return "There is no private key";
				case 3337:
					return "Wrong password for private key";
				case 3338:
					return "PEM algorithm is unsupported";
				default:
					return "Unknown error";
			}
		}

		/// <summary>
		/// Starts from AuthTypeNone and ORs in one flag per configured method. For example, a
		/// password plus a private key path gives 4|2 = 6, and adding interactive responses gives
		/// 22. The password and username come from the top-level configuration; the key settings
		/// and interactive responses come from Authentication.
		/// </summary>
		private void ApplyConfiguration()
		{
			sftpClient.Address = configuration.Address;
			sftpClient.Port = configuration.Port;
			sftpClient.Username = configuration.Username;

			sftpClient.AuthenticationTypes = AuthTypeNone;
			if (!string.IsNullOrWhiteSpace(configuration.Password))
			{
				sftpClient.AuthenticationTypes |= AuthTypePassword;
				sftpClient.Password = configuration.Password;
			}

			if (!string.IsNullOrWhiteSpace(configuration.Authentication.PrivateKeyPath))
			{
				sftpClient.AuthenticationTypes |= AuthTypePublicKey;
				var pk = new TElSSHKey();
				pk.LoadPrivateKey(configuration.Authentication.PrivateKeyPath, configuration.Authentication.PasswordToPrivateKeyFile);
				// A new in-memory key storage is created on each call and holds only the key just
				// loaded.
				sftpClient.KeyStorage = new TElSSHMemoryKeyStorage();
				sftpClient.KeyStorage.Add(pk);
			}
			// A null InteractiveLogon is treated like an empty one, as in the keyboard handler.
			if (configuration.Authentication.InteractiveLogon != null && configuration.Authentication.InteractiveLogon.Any())
			{
				sftpClient.AuthenticationTypes |= AuthTypeKeyboard;
			}


			// The configured version is narrowed to short to fit the Versions property.
			sftpClient.Versions = (short)configuration.CommunicationSettings.SFTPVersion;
			sftpClient.AutoAdjustTransferBlock = configuration.CommunicationSettings.AutoAdjustTransferBlock;
			sftpClient.PipelineLength = configuration.CommunicationSettings.PipelineLength;

			// ASCII mode is on only for TransferType.ASCII; every other value leaves it off.
			sftpClient.ASCIIMode = configuration.CommunicationSettings.TransferType == TransferType.ASCII;

			sftpClient.UploadBlockSize = configuration.CommunicationSettings.UploadBlockSize;
			sftpClient.DownloadBlockSize = configuration.CommunicationSettings.DownloadBlockSize;

			sftpClient.ForceCompression = configuration.CommunicationSettings.ForceCompression;
			sftpClient.IncomingSpeedLimit = configuration.CommunicationSettings.IncomingSpeedLimit;
			sftpClient.OutgoingSpeedLimit = configuration.CommunicationSettings.OutgoingSpeedLimit;
			sftpClient.AdjustFileTimes = configuration.CommunicationSettings.AdjustFileTimes;
			sftpClient.SoftwareName = "Elberix Flow";
		}

		/// <summary>
		/// Adapts a void action to the generic overload by returning 0, which is discarded.
		/// CallerMemberName captures the public method's name, such as "UploadFile", and passes it
		/// on explicitly so the log names that method.
		/// </summary>
		private void ExecuteSftpOperation(Action operation, [CallerMemberName] string operationErrText = "")
		{
			ExecuteSftpOperation(() =>
			{
				operation.Invoke();
				return 0;
			}, operationErrText);
		}

		/// <summary>
		/// Order matters: create, hook events, configure, Open, reset the error code, then run the
		/// delegate. Only the three library exception types are logged here, and each is rethrown
		/// unchanged; other exceptions pass through without a log line.
		/// </summary>
		private T ExecuteSftpOperation<T>(Func<T> operation, [CallerMemberName] string operationErrText = "")
		{
			try
			{
				sftpClient = new TElSimpleSFTPClient();
				AssignEventHandlers();

				ApplyConfiguration();

				sftpClient.Open();
				lastErrorCode = -1;
				return operation();
			}
			catch (EElSimpleSFTPClientError ex)
			{
				// LastSyncComment from the client is appended to the exception message in the log
				// line.
				WriteToLog($"Operation {operationErrText} failed. {ex.Message} Error code: {lastErrorCode}. {sftpClient.LastSyncComment}", System.Diagnostics.SourceLevels.Error);
				throw;
			}
			catch (EElSFTPError ex)
			{
				WriteToLog($"Operation {operationErrText} failed. {ex.Message} Error code: {lastErrorCode}. {sftpClient.LastSyncComment}", System.Diagnostics.SourceLevels.Error);
				throw;
			}
			catch (ESecureBlackboxError ex)
			{
				WriteToLog($"Operation {operationErrText} failed. {ex.Message} Error code: {lastErrorCode}. {sftpClient.LastSyncComment}", System.Diagnostics.SourceLevels.Error);
				throw;
			}
			finally
			{
				// Errors during teardown are swallowed so they cannot replace the exception in
				// flight or the result already being returned.
				try
				{
					UnassignEventHandlers();
					sftpClient.Close(true);
					sftpClient.Destroy();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Filters on the numeric SourceLevels values before taking the lock. For example, LogLevel
		/// Warning (7) drops an Information (15) message because 7 &lt; 15. Line formatting happens
		/// outside the lock; the enable and path checks happen inside it.
		/// </summary>
		private void WriteToLog(string message, System.Diagnostics.SourceLevels level = System.Diagnostics.SourceLevels.Verbose)
		{
			if ((int)configuration.Logging.LogLevel < (int)level)
				return;

			// The "o" format gives a round-trip ISO 8601 timestamp with its offset.
			var timestamp = DateTime.Now.ToString("o");
			var levelstring = level.ToString();

			var logline = $"[{timestamp}] [{levelstring}]: {message}";

			lock (Padlock)
			{
				if (!configuration.Logging.EnableLog || string.IsNullOrWhiteSpace(configuration.Logging.LoggingPath)) return;
				try
				{
					var logFileInfo = new FileInfo(configuration.Logging.LoggingPath);
					// MaxLogfileSize is in KB, and integer division is used. With a cap of 1024, a
					// file of 1,100,000 bytes is 1074 KB, so it is deleted and a new file starts.
					// A cap of 0 or less turns the cap off.
					if (configuration.Logging.MaxLogfileSize > 0 && logFileInfo.Exists &&
						(logFileInfo.Length / 1024) > configuration.Logging.MaxLogfileSize)
						logFileInfo.Delete();

					// FileInfo caches Exists, so without Refresh the Delete above would not be
					// seen and AppendText would be chosen.
					logFileInfo.Refresh();

					StreamWriter sw;
					if (!logFileInfo.Exists)
					{
						if (logFileInfo.Directory != null && !logFileInfo.Directory.Exists)
							logFileInfo.Directory.Create();

						sw = logFileInfo.CreateText();
					}
					else
					{
						sw = logFileInfo.AppendText();
					}

					sw.WriteLine(logline);
					sw.Flush();
					sw.Dispose();
				}
				catch
				{
					// Eat exceptions from logging
				}
			}
		}

		/// <summary>
		/// Writes the given credentials into the shared configuration, then opens and closes a
		/// session that does no work. Any exception, including a connection or validation failure,
		/// returns false.
		/// </summary>
		public bool TestCredentials(string user, string password)
		{
			configuration.Username = user;
			configuration.Password = password;
			try
			{
				return ExecuteSftpOperation(() => true);
			}
			catch
			{
				// Eat exceptions, if fails, return false
			}
			return false;
		}
		// ReSharper restore InconsistentNaming

		[DisplayName("Upload operations")]
		[HelpLink("uploadoperations")]
		public class UploadOperations : SFTPOperations
		{
			/// <summary>
			/// Each upload method opens and closes its own session through ExecuteSftpOperation.
			/// </summary>
			public UploadOperations(SFTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
			{ }

			/// <summary>
			/// The default restartFrom of -1 is passed through unchanged to the client, and mode is
			/// converted by ToEldos.
			/// </summary>
			[ApiMethod, DisplayName("Upload single file"), HelpLink("uploadfile")]
			public void UploadFile([ParameterDisplayName("Local filename")] string localFilename, [ParameterDisplayName("Remote filename")] string remoteFilename, [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite, [ParameterDisplayName("Restart position")] int restartFrom = -1)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.UploadFile(localFilename, remoteFilename, mode.ToEldos(), restartFrom);
				});
			}

			/// <summary>
			/// localMask selects files under localPath; no case conversion is applied to names, and
			/// recursive decides whether subfolders are included.
			/// </summary>
			[ApiMethod]
			[DisplayName("Upload multiple files")]
			[HelpLink("uploadfiles")]
			public void UploadFiles([ParameterDisplayName("Local path")] string localPath, [ParameterDisplayName("Local mask")] string localMask, [ParameterDisplayName("Remote path")] string remotePath, [ParameterDisplayName("File transfer mode")] FileTransferMode transferMode = FileTransferMode.Overwrite, [ParameterDisplayName("Case sensitive")] bool caseSensitive = false, [ParameterDisplayName("Recursive")] bool recursive = false)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.UploadFiles(localPath, localMask, remotePath, transferMode.ToEldos(), caseSensitive, TSBCaseConversion.ccNone, recursive);
				});
			}

			/// <summary>
			/// This method does not dispose localStream; it leaves that to the caller.
			/// </summary>
			[ApiMethod]
			[DisplayName("Upload stream")]
			[HelpLink("uploadstream")]
			public void UploadStream([ParameterDisplayName("Local stream")] Stream localStream, [ParameterDisplayName("Remote filename")] string remotePath, [ParameterDisplayName("File transfer mode")] FileTransferMode transferMode = FileTransferMode.Overwrite, [ParameterDisplayName("Restart position")] int restartFrom = -1)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.UploadStream(localStream, remotePath, transferMode.ToEldos(), restartFrom);
				});
			}
		}

		[DisplayName("File operations")]
		[HelpLink("fileoperations")]
		public class FileOperations : SFTPOperations
		{
			/// <summary>
			/// Remote file actions, each run in its own session.
			/// </summary>
			public FileOperations(SFTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
			{ }

			[ApiMethod]
			[DisplayName("Rename file")]
			[Description("Renames a remote file to a new filename. Relative paths or absolute paths supported")]
			[HelpLink("_renamefile", true)]
			public void RenameFile([ParameterDisplayName("Old path")] string oldPath, [ParameterDisplayName("New path")] string newPath)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.RenameFile(oldPath, newPath);
				});
			}

			/// <summary>
			/// Goes through the generic overload so the client's boolean comes back as the method's
			/// result.
			/// </summary>
			[ApiMethod]
			[DisplayName("Check if file exists")]
			[HasSideEffects(false)]
			[HelpLink("_fileexists", true)]
			public bool FileExists([ParameterDisplayName("Remote path")] string path)
			{
				return ExecuteSftpOperation(() =>
				{
					return sftpClient.FileExists(path);
				});
			}

			[ApiMethod]
			[DisplayName("Delete file")]
			[HelpLink("_deletefile", true)]
			public void RemoveFile([ParameterDisplayName("Remote path")] string path)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.RemoveFile(path);
				});
			}

			/// <summary>
			/// Overwrites an existing destination unless overwrite is set to false.
			/// </summary>
			[ApiMethod]
			[DisplayName("Copy remote file")]
			[HelpLink("_copyremotefile", true)]
			public void CopyRemoteFile([ParameterDisplayName("Remote source path")] string source, [ParameterDisplayName("Remote destination path")] string destination, [ParameterDisplayName("Overwrite if already exists")] bool overwrite = true)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.CopyRemoteFile(source, destination, overwrite);
				});
			}

			[ApiMethod]
			[DisplayName("Get size of file")]
			[HasSideEffects(false)]
			[HelpLink("_getsize", true)]
			public long GetFileSize([ParameterDisplayName("Remote path")] string path)
			{
				return ExecuteSftpOperation(() =>
				{
					return sftpClient.GetFileSize(path);
				});
			}

			/// <summary>
			/// Deletes the remote files under path that match mask; caseSensitive and recursive are
			/// passed through to the client.
			/// </summary>
			[ApiMethod]
			[DisplayName("Delete files")]
			[HelpLink("_deletefiles", true)]
			public void RemoveFiles([ParameterDisplayName("Remote path")] string path, [ParameterDisplayName("Mask")] string mask, [ParameterDisplayName("Case sensitive")] bool caseSensitive = false, [ParameterDisplayName("Recursive")] bool recursive = false)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.RemoveFiles(path, mask, caseSensitive, recursive);
				});
			}
		}

		[DisplayName("Download operations")]
		[HelpLink("downloadoperations")]
		public class DownloadOperations : SFTPOperations
		{
			/// <summary>
			/// Download actions, each run in its own session.
			/// </summary>
			public DownloadOperations(SFTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
			{ }

			[ApiMethod]
			[DisplayName("Download single file")]
			[HelpLink("_downloadfile")]
			public void DownloadFile([ParameterDisplayName("Remote filename")] string remoteFilename, [ParameterDisplayName("Local filename")] string localFilename, [ParameterDisplayName("File transfer mode")] FileTransferMode mode = FileTransferMode.Overwrite, [ParameterDisplayName("Restart position")] int restartFrom = -1)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.DownloadFile(remoteFilename, localFilename, mode.ToEldos(), restartFrom);
				});
			}

			/// <summary>
			/// copyMode is converted by ToEldos, like transferMode, before it reaches the client.
			/// </summary>
			[ApiMethod]
			[DisplayName("Download multiple files")]
			[HelpLink("_downloadfiles")]
			public void DownloadFiles([ParameterDisplayName("Remote path")] string remotePath, [ParameterDisplayName("Remote mask")] string mask, [ParameterDisplayName("Local path")] string localpath, [ParameterDisplayName("File transfer mode")] FileTransferMode transferMode = FileTransferMode.Overwrite, [ParameterDisplayName("File copy mode")] FileCopyMode copyMode = FileCopyMode.Copy, [ParameterDisplayName("Case sensitive")] bool caseSensitive = false, [ParameterDisplayName("Recursive")] bool recursive = false)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.DownloadFiles(remotePath, mask, localpath, transferMode.ToEldos(), copyMode.ToEldos(), caseSensitive, TSBCaseConversion.ccNone, recursive);
				});
			}

			/// <summary>
			/// Runs on the thread pool and blocks for the result. SaveTreasure gets a callback that
			/// receives the target stream, and the download writes into it, always in overwrite
			/// mode. The callback returns an already-completed ValueTask because the download
			/// finishes synchronously inside it. GetResult rethrows the original exception rather
			/// than an AggregateException.
			/// </summary>
			[ApiMethod]
			[DisplayName("Download stream")]
			[HelpLink("_downloadstream")]
			public Treasure DownloadStream([ParameterDisplayName("Remote filename")] string remoteFilename)
			{
				return Task.Run(() =>
				{
					return treasurer.SaveTreasure((Stream stream) =>
					{
						ExecuteSftpOperation(() =>
						{
							sftpClient.DownloadStream(remoteFilename, stream, TSBFileTransferMode.ftmOverwrite);
						});
						return default(ValueTask);
					});
				}).GetAwaiter().GetResult();
			}
		}

		[DisplayName("Directory operations")]
		[HelpLink("directoryoperations")]
		public class DirectoryOperations : SFTPOperations
		{
			/// <summary>
			/// Remote directory actions, each run in its own session.
			/// </summary>
			public DirectoryOperations(SFTPConnectorConfiguration configuration, ITreasurer treasurer) : base(configuration, treasurer)
			{ }

			[ApiMethod]
			[DisplayName("Create directory")]
			[HelpLink("createdirectory")]
			public void CreateDirectory([ParameterDisplayName("Remote path")] string path)
			{
				ExecuteSftpOperation(() =>
				{
					// New directories get user read, write and execute in the attributes sent.
					sftpClient.MakeDirectory(path,
                        new TElSftpFileAttributes()
						{
							UserRead = true,
							UserWrite = true,
							UserExecute = true
						});
				});
			}

			/// <summary>
			/// With recursive left false, only the directory given is removed, with no recursion
			/// into its contents.
			/// </summary>
			[ApiMethod]
			[DisplayName("Delete directory")]
			[HelpLink("deletedirectory")]
			public void DeleteDirectory([ParameterDisplayName("Remote path")] string path, [ParameterDisplayName("Recursive")] bool recursive = false)
			{
				ExecuteSftpOperation(() =>
				{
					sftpClient.RemoveDirectory(path, recursive);
				});
			}

			[ApiMethod]
			[DisplayName("Check if directory exists")]
			[HasSideEffects(false)]
			[HelpLink("direxists")]
			public bool DirectoryExists([ParameterDisplayName("Remote path")] string path)
			{
				return ExecuteSftpOperation(() =>
				{
					return sftpClient.DirExists(path);
				});
			}

			/// <summary>
			/// Defaults list files only, without directories or recursion. The "." and ".." entries
			/// are dropped from the result.
			/// </summary>
			[ApiMethod]
			[DisplayName("List directory")]
			[HasSideEffects(false)]
			[HelpLink("listdirectory")]
			public SFTPFileInfo[] ListDirectory([ParameterDisplayName("Remote path")] string path, [ParameterDisplayName("Mask")] string mask, [ParameterDisplayName("Case sensitive")] bool caseSensitive = false, [ParameterDisplayName("Include files")] bool includeFiles = true, [ParameterDisplayName("Include directories")] bool includeDirectories = false, [ParameterDisplayName("Recursive")] bool recursive = false)
			{
				// Declared outside the delegate so the entries collected during the session can
				// still be read after the session closes.
				var files = new ArrayList();
				ExecuteSftpOperation(() =>
				{
					sftpClient.ListDirectory(path, files, mask, caseSensitive, includeFiles, includeDirectories, recursive);
				});

				// Projects each library entry into an SFTPFileInfo, copying its size, directory
				// flag, name and access, modify and creation times.
				return files.Cast<TElSftpFileInfo>().Where(fi => fi.Name != "." && fi.Name != "..").Select(fi => new SFTPFileInfo
				{
					Size = fi.Attributes.Size,
					LastAccessTime = fi.Attributes.ATime,
					LastModifiedTime = fi.Attributes.MTime,
					IsDirectory = fi.Attributes.Directory,
					Name = fi.Name,
					CreationTime = fi.Attributes.CTime
				}).ToArray();
			}

			/// <summary>
			/// Plain data returned by ListDirectory, with no reference to the library's own entry
			/// type.
			/// </summary>
			public class SFTPFileInfo
			{
				public string Name { get; set; }
				public bool IsDirectory { get; set; }
				public long Size { get; set; }
				public DateTime LastAccessTime { get; set; }
				public DateTime LastModifiedTime { get; set; }
				public DateTime CreationTime { get; set; }
			}
		}
	}
}

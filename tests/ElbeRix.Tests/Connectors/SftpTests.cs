/*
 * Runs one ordered scenario against the SFTP server: upload, existence check, listing, download,
 * rename, access by private key, removal, a removal that must fail, credential checks and a
 * refused host key. Settings builds a configuration that validates the server by a public key read
 * from a file; ApiStep.Connector creates connectors and ApiStep.Run executes a step by class and
 * method name. Each step after the upload depends on the state the previous ones left; the finally
 * block removes only the local copies.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.SFTP;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The SFTP connector against the sshd that .ci/services.sh starts on 127.0.0.1:2222 (its host key in
    /// /tmp/flowtest-hostkey.pub, the test user's key in /tmp/flowtest-key).
    /// </summary>
    public class SftpTests
    {
        /// <summary>
        /// The host key file is read on each call; hostKeyFile lets the refusal case configure a
        /// key that is not the server's.
        /// </summary>
        private static SFTPConnectorConfiguration Settings(string password = "flowtest-pw", string hostKeyFile = "/tmp/flowtest-hostkey.pub") => new SFTPConnectorConfiguration
        {
            Address = "127.0.0.1", Port = 2222, Username = "flowtest", Password = password,
            ServerValidationSettings = new ServerValidationSettings { ServerValidation = ServerValidation.PublicKey, ServerPublicSSHKey = File.ReadAllText(hostKeyFile) },
        };

        [Fact]
        public async Task UploadsListsDownloadsRenamesAndDeletesAFile()
        {
            var sftp = ApiStep.Connector<SFTPConnector>(Settings());
            var name = "sftp-" + Guid.NewGuid().ToString("N") + ".txt";
            var local = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(local, "hello sftp");
            try
            {
                await ApiStep.Run(sftp, "UploadOperations", "UploadFile", ("localFilename", local), ("remoteFilename", name));
                Assert.Equal("True", (await ApiStep.Run(sftp, "FileOperations", "FileExists", ("path", name))).ToString());
                var list = await ((TableTrinket)await ApiStep.Run(sftp, "DirectoryOperations", "ListDirectory", ("path", "."), ("mask", "sftp-*"))).ToRecords();
                // Size 10 is the byte length of "hello sftp".
                Assert.Contains(list, r => r["Name"].ToString() == name && r["Size"].ToString() == "10");

                await ApiStep.Run(sftp, "DownloadOperations", "DownloadFile", ("remoteFilename", name), ("localFilename", local + ".down"));
                Assert.Equal("hello sftp", File.ReadAllText(local + ".down"));

                await ApiStep.Run(sftp, "FileOperations", "RenameFile", ("oldPath", name), ("newPath", "renamed-" + name));
                // After the rename the old name must no longer exist.
                Assert.Equal("False", (await ApiStep.Run(sftp, "FileOperations", "FileExists", ("path", name))).ToString());

                // The user's key instead of the password.
                var settings = Settings(password: null);
                // With the password null, the connector must authenticate with the user's private
                // key.
                settings.Authentication.PrivateKeyPath = "/tmp/flowtest-key";
                var byKey = ApiStep.Connector<SFTPConnector>(settings);
                Assert.Equal("True", (await ApiStep.Run(byKey, "FileOperations", "FileExists", ("path", "renamed-" + name))).ToString());

                await ApiStep.Run(sftp, "FileOperations", "RemoveFile", ("path", "renamed-" + name));
                Assert.Equal("False", (await ApiStep.Run(sftp, "FileOperations", "FileExists", ("path", "renamed-" + name))).ToString());

                // The file is already gone, so a second removal must throw EElSFTPError.
                await Assert.ThrowsAsync<SBSftpCommon.EElSFTPError>(() => ApiStep.Run(sftp, "FileOperations", "RemoveFile", ("path", "renamed-" + name)));
                // TestCredentials is checked on fresh connectors with a wrong and a correct
                // password for the same user.
                Assert.False(ApiStep.Connector<SFTPConnector>(Settings()).TestCredentials("flowtest", "wrong"));
                Assert.True(ApiStep.Connector<SFTPConnector>(Settings()).TestCredentials("flowtest", "flowtest-pw"));
                // A server whose key is not the configured one is refused.
                var refused = await Assert.ThrowsAsync<SBSimpleSftp.EElSimpleSFTPClientError>(() =>
                    ApiStep.Run(ApiStep.Connector<SFTPConnector>(Settings(hostKeyFile: "/tmp/flowtest-key.pub")), "FileOperations", "FileExists", ("path", name)));
                // Validation against the user's own public key instead of the host key must fail
                // with a "Host key" message.
                Assert.Contains("Host key", refused.Message);
            }
            finally
            {
                // File.Delete does not throw for a missing file, so this also holds when the test
                // failed before the download.
                File.Delete(local);
                File.Delete(local + ".down");
            }
        }
    }
}

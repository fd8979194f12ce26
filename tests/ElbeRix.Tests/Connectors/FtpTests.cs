/*
 * Exercises the FTP connector end to end by running its operations the way a stored step is run.
 * ApiStep walks the connector's metadata tree to find an operation, fetches its parameters and
 * binds constant inputs. It then serializes the call as a MethodCallTask and has the connector
 * parse and execute that XML. FtpTests builds a connector per configuration and drives one remote
 * file through upload, listing, download, rename and removal. It also checks the errors for a
 * second removal and a wrong password, and separately connects with SSL/TLS enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.FTP;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// Runs one operation of an assembly API connector as the server does: picked through the connector's metadata
    /// service, its inputs set to constants, stored as a step and parsed and run by the connector.
    /// </summary>
    internal static class ApiStep
    {
        /// <summary>
        /// Returns the trinket the executed step produces; every call repeats the metadata walk and
        /// parameter fetch, so nothing is cached between steps.
        /// </summary>
        public static Task<Trinket> Run(ApiConnectorBase connector, string type, string method, params (string Name, object Value)[] inputs)
        {
            var metadata = ((IApiSourceExtended)connector.ApiSource).MetadataService;
            // Matches the declaring type by its last segment, after "+" for a nested type or "."
            // otherwise, plus the exact method name; Single throws when none or several operations
            // match.
            var operation = Operations(metadata, metadata.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes)
                .Single(o => o is AssemblyMethodDescription m && (m.DeclaringTypeName.EndsWith("+" + type) || m.DeclaringTypeName.EndsWith("." + type)) && m.MethodName == method);
            var parameters = metadata.GetParameters(new GetParametersRequest { Operation = operation }).Parameters;
            // Inputs and Outputs are filled from the fetched parameters so the loop below can find
            // inputs by Identifier and the serialized task carries them.
            operation.Inputs = parameters.OfType<InputParameterDescription>().ToList();
            operation.Outputs = parameters.OfType<OutputParamterDescription>().ToList();
            foreach (var (name, value) in inputs)
            {
                // An input name the operation lacks makes Single throw; inputs not passed keep
                // whatever RuntimeValue the metadata gave them.
                operation.Inputs.Single(i => i.Identifier == name).RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, value);
            }
            // Round-trips through ToXml and ParseTask so the stored form of the step is what runs;
            // the step gets no flow variables, no task authorizations and in-memory storage for
            // secrets and tables.
            return connector.ParseTask(new MethodCallTask(operation, null, null).ToXml()).Execute(new Dictionary<string, Trinket>(), "", "",
                Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        /// <summary>
        /// Depth-first: a node's own operations come before those of its child nodes, and child
        /// nodes are only requested as the lazy sequence is enumerated.
        /// </summary>
        private static IEnumerable<OperationDescription> Operations(IApiConnectorMetadataService metadata, IEnumerable<ApiTreeNode> nodes) =>
            nodes.SelectMany(n => metadata.GetOperations(new GetOperationsRequest { ApiTreeNode = n }).Operations
                .Concat(Operations(metadata, metadata.GetChildNodes(new GetChildNodesRequest { ApiTreeNode = n }).ApiTreeNodes)));

        /// <summary>
        /// Initializes the fresh connector from the configuration's dictionary form with "test" as
        /// its name.
        /// </summary>
        public static T Connector<T>(ConnectorConfiguration configuration) where T : ApiConnectorBase, new()
        {
            var connector = new T();
            connector.Initialize(configuration.ToDictionary(), null, "test", null);
            return connector;
        }
    }

    /// <summary>The FTP connector against the vsftpd that .ci/services.sh starts on 127.0.0.1:2121.</summary>
    public class FtpTests
    {
        /// <summary>
        /// Only the password can vary, so the wrong-password case uses the same address, port and
        /// user.
        /// </summary>
        private static FTPConnector Connector(string password = "flowtest-pw") => ApiStep.Connector<FTPConnector>(
            new FTPConnectorConfiguration { Address = "127.0.0.1", Port = 2121, Username = "flowtest", Password = password });

        [Fact]
        public async Task UploadsListsDownloadsRenamesAndDeletesAFile()
        {
            var ftp = Connector();
            // A GUID in the name keeps runs from colliding on the shared server and in the temp
            // folder.
            var name = "ftp-" + Guid.NewGuid().ToString("N") + ".txt";
            var local = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(local, "hello ftp");
            try
            {
                await ApiStep.Run(ftp, "UploadOperations", "UploadFile", ("localFilename", local), ("remoteFilename", name));
                Assert.Equal("True", (await ApiStep.Run(ftp, "FileOperations", "FileExists", ("path", name))).ToString());
                var list = await ((TableTrinket)await ApiStep.Run(ftp, "FileOperations", "GetFileList", ("path", ""))).ToRecords();
                // The size 9 is the byte length of "hello ftp" written above.
                Assert.Contains(list, r => r["Name"].ToString() == name && r["Size"].ToString() == "9");

                await ApiStep.Run(ftp, "DownloadOperations", "DownloadFile", ("remoteFileName", name), ("localFilename", local + ".down"));
                Assert.Equal("hello ftp", File.ReadAllText(local + ".down"));

                await ApiStep.Run(ftp, "FileOperations", "RenameFile", ("path", name), ("newPath", "renamed-" + name));
                // After the rename the old name must be gone; the next step removes the file under
                // its new name.
                Assert.Equal("False", (await ApiStep.Run(ftp, "FileOperations", "FileExists", ("path", name))).ToString());
                await ApiStep.Run(ftp, "FileOperations", "RemoveFile", ("path", "renamed-" + name));
                Assert.Equal("False", (await ApiStep.Run(ftp, "FileOperations", "FileExists", ("path", "renamed-" + name))).ToString());

                // Removing a file that no longer exists surfaces as the FTP client's own exception
                // type, not as a wrapped one.
                await Assert.ThrowsAsync<SBSimpleFTPS.EElFTPSError>(() => ApiStep.Run(ftp, "FileOperations", "RemoveFile", ("path", "renamed-" + name)));
                var refused = await Assert.ThrowsAnyAsync<Exception>(() => ApiStep.Run(Connector("wrong"), "FileOperations", "FileExists", ("path", name)));
                // The refused login's message carries FTP reply code 530.
                Assert.Contains("530", refused.Message);
            }
            finally
            {
                // File.Delete does nothing for a missing file, so cleanup also works when the test
                // failed before the download.
                File.Delete(local);
                File.Delete(local + ".down");
            }
        }

        [Fact]
        public async Task ConnectsOverExplicitFtpsWithTheDefaultVersions()
        {
            // Same server and login as Connector, but with SSL/TLS switched on and certificate
            // validation turned off.
            var ftps = ApiStep.Connector<FTPConnector>(new FTPConnectorConfiguration
            {
                Address = "127.0.0.1", Port = 2121, Username = "flowtest", Password = "flowtest-pw",
                SSLTLS = new SSLTLSConfiguration { UseSSLTSL = true, ValidateServer = false }
            });
            // A random name that was never uploaded makes FileExists answer False, which proves
            // the secured session logged in and ran a command.
            Assert.Equal("False", (await ApiStep.Run(ftps, "FileOperations", "FileExists", ("path", "missing-" + Guid.NewGuid().ToString("N")))).ToString());
        }
    }
}

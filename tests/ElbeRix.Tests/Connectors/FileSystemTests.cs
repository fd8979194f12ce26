/*
 * Runs FileSystemConnector operations through ApiStep against temporary folders. One test zips a
 * folder with a password and extracts it with a wrong and a right password. Another copies a file
 * under an impersonated account, and the last lists file names after finding the directory
 * operations in the metadata tree. Each test makes its own GUID-named folder under the temp path
 * and deletes it in finally. ApiStep.Connector builds a connector from a configuration, and
 * ApiStep.Run calls a method by class name and method name with named arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.FileSystem;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class FileSystemTests
    {
        [Fact]
        public async Task ZipsAFolderWithAPasswordAndUnzipsItOnlyWithThatPassword()
        {
            var fs = ApiStep.Connector<FileSystemConnector>(new FileSystemConnectorConfiguration());
            var root = Path.Combine(Path.GetTempPath(), "zip-" + Guid.NewGuid().ToString("N"));
            var folder = Path.Combine(root, "in");
            // Creating sub also creates in. The tree holds a.txt at the top and b.txt one level
            // down, so extraction is checked to keep the subfolder.
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "beta");
            var zip = Path.Combine(root, "in.zip");
            try
            {
                // Results are compared as text; ZipFolder reports success as True.
                Assert.Equal("True", (await ApiStep.Run(fs, "ZipMethods", "ZipFolder", ("path", folder), ("destination", zip), ("password", "s3cret"))).ToString());

                var wrong = Path.Combine(root, "wrong");
                // With the wrong password, ExtractFiles returns False instead of throwing, and no
                // file is written. ExtractToStream throws the archive error instead.
                Assert.Equal("False", (await ApiStep.Run(fs, "ZipMethods", "ExtractFiles", ("zipfilePath", zip), ("destination", wrong), ("mask", "*"), ("password", "nope"))).ToString());
                Assert.False(File.Exists(Path.Combine(wrong, "a.txt")));
                await Assert.ThrowsAsync<SBArcBase.EElArchiveError>(() => ApiStep.Run(fs, "ZipMethods", "ExtractToStream", ("zipfilePath", zip), ("filename", "a.txt"), ("password", "nope")));

                var right = Path.Combine(root, "out");
                Assert.Equal("True", (await ApiStep.Run(fs, "ZipMethods", "ExtractFiles", ("zipfilePath", zip), ("destination", right), ("mask", "*"), ("password", "s3cret"))).ToString());
                Assert.Equal("alpha", File.ReadAllText(Path.Combine(right, "a.txt")));
                Assert.Equal("beta", File.ReadAllText(Path.Combine(right, "sub", "b.txt")));
                // ExtractToStream returns the contents of the one named entry as a binary stream.
                var stream = (BinaryStreamTrinket)await ApiStep.Run(fs, "ZipMethods", "ExtractToStream", ("zipfilePath", zip), ("filename", "a.txt"), ("password", "s3cret"));
                Assert.Equal("alpha", Encoding.UTF8.GetString(await stream.ToByteArray()));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public async Task CopiesAFileOnlyUnderAUserWhoseLogonSucceeds()
        {
            // The account is registered as ACME\FILES, while the connector below is configured
            // with the lowercase domain acme and user files. The successful copy shows that the
            // two are matched.
            SimpleImpersonation.Impersonation.Users[@"ACME\FILES"] = "right";
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "copy-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(root, "a.txt"), "alpha");
            try
            {
                // The wrong password must make Copy return False and leave no target. The right
                // password must return True and create the file. Each target is named after its
                // password, so the two runs never share a file.
                foreach (var (password, copied) in new[] { ("wrong", false), ("right", true) })
                {
                    var fs = ApiStep.Connector<FileSystemConnector>(new FileSystemConnectorConfiguration { Domain = "acme", User = "files", Password = password });
                    var target = Path.Combine(root, password + ".txt");
                    // bool.ToString gives True or False, which matches the text of the result.
                    Assert.Equal(copied.ToString(), (await ApiStep.Run(fs, "FileMethods", "Copy", ("source", Path.Combine(root, "a.txt")), ("destination", target))).ToString());
                    Assert.Equal(copied, File.Exists(target));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public async Task ListsTheFileNamesOfAFolderFoundUnderDirectoryOperationsInTheMetadataTree()
        {
            var fs = ApiStep.Connector<FileSystemConnector>(new FileSystemConnectorConfiguration());
            var metadata = ((IApiSourceExtended)fs.ApiSource).MetadataService;
            // The root is found by its display name rather than its identifier.
            var root = metadata.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.Single(n => n.DisplayName == "File system");
            Assert.Contains("Directory operations", metadata.GetChildNodes(new GetChildNodesRequest { ApiTreeNode = root }).ApiTreeNodes.Select(n => n.DisplayName));

            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "list-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "b.csv"), "b");
            try
            {
                // The pattern *.txt leaves out b.csv.
                var names = (TableTrinket)await ApiStep.Run(fs, "DirectoryMethods", "GetFileNames", ("path", folder), ("searchPattern", "*.txt"));
                // Each record holds one name in its Value column, and the expected value is the
                // bare file name without its folder.
                Assert.Equal(new[] { "a.txt" }, (await names.ToRecords()).Select(r => r["Value"].ToString()));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

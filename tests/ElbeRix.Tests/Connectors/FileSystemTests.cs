using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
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
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "beta");
            var zip = Path.Combine(root, "in.zip");
            try
            {
                Assert.Equal("True", (await ApiStep.Run(fs, "ZipMethods", "ZipFolder", ("path", folder), ("destination", zip), ("password", "s3cret"))).ToString());

                var wrong = Path.Combine(root, "wrong");
                Assert.Equal("False", (await ApiStep.Run(fs, "ZipMethods", "ExtractFiles", ("zipfilePath", zip), ("destination", wrong), ("mask", "*"), ("password", "nope"))).ToString());
                Assert.False(File.Exists(Path.Combine(wrong, "a.txt")));
                await Assert.ThrowsAsync<SBArcBase.EElArchiveError>(() => ApiStep.Run(fs, "ZipMethods", "ExtractToStream", ("zipfilePath", zip), ("filename", "a.txt"), ("password", "nope")));

                var right = Path.Combine(root, "out");
                Assert.Equal("True", (await ApiStep.Run(fs, "ZipMethods", "ExtractFiles", ("zipfilePath", zip), ("destination", right), ("mask", "*"), ("password", "s3cret"))).ToString());
                Assert.Equal("alpha", File.ReadAllText(Path.Combine(right, "a.txt")));
                Assert.Equal("beta", File.ReadAllText(Path.Combine(right, "sub", "b.txt")));
                var stream = (BinaryStreamTrinket)await ApiStep.Run(fs, "ZipMethods", "ExtractToStream", ("zipfilePath", zip), ("filename", "a.txt"), ("password", "s3cret"));
                Assert.Equal("alpha", Encoding.UTF8.GetString(await stream.ToByteArray()));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}

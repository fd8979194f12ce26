/*
 * Checks that a workflow the server publishes is kept in blob storage and still runs in a second
 * server instance started afterwards. A fresh temporary storage path, together with blob settings
 * for both the sector and the vault, is written into each fixture's copied Web.config. The first
 * fixture signs in, publishes the greeting workflow and runs it. The second fixture signs in
 * again, reads back the stored version data and runs the workflow once more. Between the two, the
 * test asserts that neither local vault folder was created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>
    /// The server with its vault and sectors in blob storage: Azurite (.ci/services.sh starts it on 127.0.0.1:10000;
    /// AZURITE_BLOB_ENDPOINT names another).
    /// </summary>
    public class BlobStorageTests
    {
        [Fact]
        public async Task PublishedWorkflowIsKeptInBlobStorageAndRunsAfterARestart()
        {
            // A folder unique to this run, so the check that nothing reached the disk cannot see
            // folders left by another run.
            var storage = Path.Combine(Path.GetTempPath(), "flow-storage-" + Guid.NewGuid().ToString("N"));
            var settings = new Dictionary<string, string> { ["storagePath"] = storage };
            // Both prefixes get the same four keys, so the sector and the vault use one account;
            // the fixture only replaces keys already present in Web.config.
            foreach (var prefix in new[] { "sector", "vault" })
            {
                settings[prefix + "Type"] = "Blob";
                settings[prefix + "AccountName"] = "devstoreaccount1";
                settings[prefix + "AccountKey"] = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
                // The environment variable takes precedence; without it the local default endpoint
                // is used.
                settings[prefix + "BlobEndpoint"] = Environment.GetEnvironmentVariable("AZURITE_BLOB_ENDPOINT") ?? "http://127.0.0.1:10000/devstoreaccount1";
            }

            const string api = "api/WorkflowAdmin/WorkflowAdmin";
            var id = Guid.NewGuid();
            var version = Guid.NewGuid();
            try
            {
                // Disposing this fixture kills its host and deletes its web copy, so the second
                // run can only find the workflow through the shared settings.
                using (var server = new ServerFixture(settings))
                {
                    var sitting = await server.SignIn();
                    await server.Publish(sitting, ServerFixture.Greeting(id, version), "Blob", ServerObjectType.Workflow);
                    Assert.Equal("Hello Blob", (string)(await server.RunJson2(id, "{\"name\":\"Blob\"}"))["Results"]["greeting"]);
                }

                // Nothing of the vault or the sectors went to disk.
                Assert.False(Directory.Exists(Path.Combine(storage, "Data", "Vault")) || Directory.Exists(Path.Combine(storage, "Treasures")));
                // A new fixture with a new port and web folder, over the same storage settings.
                using (var server = new ServerFixture(settings))
                {
                    var sitting = await server.SignIn();
                    // The data Publish saved for the version, read back by the restarted server.
                    Assert.Equal("<Container/>", (string)(await server.Call($"{api}GetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting))["Result"]);
                    var run = await server.RunJson2(id, "{\"name\":\"Blob\"}");
                    // On failure the message carries the whole answer and the server log.
                    Assert.True((bool)run["IsSuccess"], run.ToString() + server.Log);
                    Assert.Equal("Hello Blob", (string)run["Results"]["greeting"]);
                }
            }
            finally
            {
                // Removes the storage folder even when an assertion failed.
                Directory.Delete(storage, true);
            }
        }
    }
}

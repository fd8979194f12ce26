using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Serialization;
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
            var storage = Path.Combine(Path.GetTempPath(), "flow-storage-" + Guid.NewGuid().ToString("N"));
            var settings = new Dictionary<string, string> { ["storagePath"] = storage };
            foreach (var prefix in new[] { "sector", "vault" })
            {
                settings[prefix + "Type"] = "Blob";
                settings[prefix + "AccountName"] = "devstoreaccount1";
                settings[prefix + "AccountKey"] = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
                settings[prefix + "BlobEndpoint"] = Environment.GetEnvironmentVariable("AZURITE_BLOB_ENDPOINT") ?? "http://127.0.0.1:10000/devstoreaccount1";
            }

            const string api = "api/WorkflowAdmin/WorkflowAdmin";
            var id = Guid.NewGuid();
            var version = Guid.NewGuid();
            async Task<JObject> Run(ServerFixture server)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, $"{server.Address}/rpc/json2/{id.ToShortGuid()}")
                {
                    Content = new StringContent("{\"name\":\"Blob\"}", Encoding.UTF8, "application/json")
                };
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("ADMIN:admin")));
                return JObject.Parse(await (await server.Http.SendAsync(request)).Content.ReadAsStringAsync());
            }

            try
            {
                using (var server = new ServerFixture(settings))
                {
                    var sitting = await server.SignIn();
                    await server.Call(api + "SaveServerObject", sitting, JObject.FromObject(new { CurrentEditor = "ADMIN", Identifier = id, MetaData = new { Name = "Blob", Type = ServerObjectType.Workflow } }));
                    await server.Call($"{api}CreateServerObjectVersion?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}"
                                      + $"&ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID={Guid.Empty.ToShortGuid()}&ADMIN_FORCE_CREATE_VERSION=true", sitting);
                    await server.Call(api + "SaveServerObjectVersionData", sitting, JObject.FromObject(new { VersionIdentifier = version, Data = "<Container/>" }));
                    await server.Call($"{api}CommitServerObjectVersion?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}&ADMIN_COMMIT_MESSAGE=first", sitting);
                    var workflow = new Workflow("Hello", false, false, null, id, version, null);
                    var assign = new AssignmentStep(workflow, new Assignment("greeting", new TemplateString("Hello {name}")));
                    FluidWorkflowBuilder.Connect(workflow.AddEntryPoint(new UserEntryPoint(workflow)), assign);
                    FluidWorkflowBuilder.Connect(assign, new EndStep(workflow, new[] { "greeting" }, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
                    var kit = new NoneStatics(null, null).PackingKit;
                    var published = await server.Call(api + "PublishServerObject", sitting, JObject.FromObject(new
                    {
                        PublishMessage = "first",
                        WorkflowHeader = new { Identity = id, Version = version, CanBeStartedWithoutParameters = true },
                        SerializedWorkflow = await kit.PackAndWrite(workflow),
                        SerializedConnectorTaskCollection = await kit.PackAndWrite(new ConnectorTaskCollection())
                    }));
                    Assert.True(published["Failure"]?.Type != JTokenType.Object, published.ToString() + server.Log);
                    Assert.Equal("Hello Blob", (string)(await Run(server))["Results"]["greeting"]);
                }

                // Nothing of the vault or the sectors went to disk.
                Assert.False(Directory.Exists(Path.Combine(storage, "Data", "Vault")) || Directory.Exists(Path.Combine(storage, "Treasures")));
                using (var server = new ServerFixture(settings))
                {
                    var sitting = await server.SignIn();
                    Assert.Equal("<Container/>", (string)(await server.Call($"{api}GetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting))["Result"]);
                    var run = await Run(server);
                    Assert.True((bool)run["IsSuccess"], run.ToString() + server.Log);
                    Assert.Equal("Hello Blob", (string)run["Results"]["greeting"]);
                }
            }
            finally
            {
                Directory.Delete(storage, true);
            }
        }
    }
}

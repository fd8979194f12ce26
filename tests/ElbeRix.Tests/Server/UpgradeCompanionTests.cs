/*
 * Builds the upgrade companion service from a real ServerLicense, a file-backed run store and a
 * connection to an address where nothing listens, all over a freshly created, empty folder. It
 * logs one run, waits, and then checks two things: that the store holds no runs, and that the push
 * reports success. The push could only succeed if nothing was sent.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.UpgradeCompanion;
using ElbeRix.Flow.Server.UpgradeCompanion.Persistence;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Storage;
using Elberix.FlowHome.Flow.Contract.License;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The upgrade companion as the server creates it, with the real ServerLicense and run store.</summary>
    public class UpgradeCompanionTests
    {
        [Fact]
        public async Task WithoutACustomerLicenceNoRunIsKeptOrSent()
        {
            // A new folder for each run, so there are no leftover licence or run files; it is used
            // for both licence paths and for the store.
            var storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "flow-storage-" + Guid.NewGuid().ToString("N"))).FullName;
            var licence = new ServerLicense(storage, storage, new LicenseFileMigration(NullLogger.Instance), new ElbeRix.Framework.DotNet.Storage.FileManager(), new LicenseCertificateFileReader(NullLogger.Instance), new LicenseUsageValidator());
            var serializer = new JsonDotNetSerializer();
            // The same run source fills two constructor arguments; the later 300 ms wait covers
            // six of its 50 ms spans.
            using (var runs = new ExecutionRunSource(new ExecutionRunStorage(new PersistentStorage(new FileStore(storage), true), serializer), TimeSpan.FromMilliseconds(50)))
            {
                // Nobody listens at the companion's address: a push that sent anything would fail.
                var service = new UpgradeCompanionService(licence, runs, runs, new UpgradeCompanionConnection("http://127.0.0.1:9/companion", licence, serializer),
                    null, null, null, null, null, null, null, null, null, null, null, null, null);

                // Logs one step of one run for a web client, which the store should not keep.
                service.Log(Guid.NewGuid(), Guid.NewGuid(), "ann", SharedClientType.Web, "step1", true);
                await Task.Delay(300);

                // An empty store shows the run was not kept.
                Assert.Empty(await runs.GetAllStoredRuns());
                Assert.True(await service.PushToServer());
            }

            // Deleted after the using block, so the store has been disposed before its folder is
            // removed.
            Directory.Delete(storage, true);
        }
    }
}

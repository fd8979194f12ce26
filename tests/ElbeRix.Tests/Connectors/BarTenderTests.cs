using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.BarTender;
using ElbeRix.Flow.Connector.BarTender.Contracts;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using PrintSchedulerService;
using Seagull.Services.PrintScheduler;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>BarTender print steps on the print SDK stand-in, and BTXML through the print scheduler stand-in.</summary>
    public class BarTenderTests
    {
        /// <summary>
        /// A new connector per print, the document serialized as a method-call task, no variables.
        /// </summary>
        private static Task<Trinket> Print(Dictionary<string, string> configuration, PrintBarTenderDocument document) =>
            ConnectorRun.Run(new BarTenderConnector(), new MethodCallTask(document, null, null).ToXml(), new Dictionary<string, Trinket>(), configuration);

        /// <summary>
        /// Wraps a value as a constant runtime configuration on the input.
        /// </summary>
        private static void Set(InputParameterDescription input, object value) =>
            input.RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, value);

        [Fact]
        public async Task PrintsADocumentRunsAScriptListsPrintersAndReportsAMissingDocument()
        {
            // A unique folder per test keeps documents apart; it is deleted in the finally block.
            var folder = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var label = Path.Combine(folder, "label.btw");
            // The document declares the printer and two prompted substrings, Name and Item, which
            // appear below as the embedded-data sub-inputs.
            File.WriteAllText(label, "<Document Printer=\"Label Printer\" Pages=\"1\" Width=\"4\" Height=\"3\" SupportsIdenticalCopies=\"true\">"
                + "<SubString Name=\"Name\" Type=\"Prompted\">x</SubString><SubString Name=\"Item\" Type=\"Prompted\">y</SubString></Document>");
            var port = ConnectorRun.FreePort();
            // The printer name given here is the one GetPrintersAction is expected to list later.
            var host = PrintSchedulerHost.Open(port, "Service", "Label Printer");
            try
            {
                var configuration = new BarTenderConnectorConfiguration { PathToBtws = folder }.ToDictionary();
                var metadata = new BarTenderMetadataService();
                // The Single calls require exactly one root node and one child node; the operation
                // is picked by its file name.
                var root = metadata.GetRootNodes(new GetRootNodesRequest { Configuration = configuration }).ApiTreeNodes.Single();
                var document = (PrintBarTenderDocument)root.ChildNodes.Single().Operations.Single(o => o.DisplayName == "label.btw");
                // The inputs are replaced by those GetParameters derives from the document, so the
                // embedded-data sub-inputs exist before they are set.
                document.Inputs = metadata.GetParameters(new GetParametersRequest { Operation = document, Configuration = configuration })
                    .Parameters.OfType<InputParameterDescription>().ToList();
                // PrintedJobs is static and shared with other tests, so a unique job name is the
                // only way to find this job in it.
                var jobName = "job-" + Guid.NewGuid().ToString("N");
                Set(document.Inputs.GetByIdentifier(PrintBarTenderDocument.PrintJobInputIdentifier), jobName);
                foreach (var sub in document.Inputs.GetByIdentifier(PrintBarTenderDocument.EmbeddedDataInputIdentifier).InputParameterDescriptions)
                {
                    // Every sub-input other than Name gets Widget; this document has only Item
                    // besides Name.
                    Set(sub, sub.DisplayName == "Name" ? "Ada" : "Widget");
                }

                var printed = (RecordTrinket)await Print(configuration, document);
                Assert.Equal("True", printed["Successful"].ToString());
                var job = Seagull.BarTender.Print.Engine.PrintedJobs.Single(j => j.JobName == jobName);
                Assert.Equal("Ada", job.SubStrings["Name"]);
                Assert.Equal("Widget", job.SubStrings["Item"]);

                // The script prints the same file under the job name plus -x and sets only Name,
                // going through the scheduler listening on the port.
                var script = new BtXmlAction
                {
                    PortNumber = port,
                    XmlString = $"<XMLScript Version=\"2.0\" Trusted=\"true\"><Command Name=\"c\"><Print JobName=\"{jobName}-x\"><Format>{label}</Format>"
                        + "<NamedSubString Name=\"Name\"><Value>Bob</Value></NamedSubString></Print></Command></XMLScript>"
                }.RunSynchronous();
                Assert.Equal(ActionStatus.Success, script.Status);
                Assert.Contains("Success", script.XmlResponse);
                Assert.Equal("Bob", Seagull.BarTender.Print.Engine.PrintedJobs.Single(j => j.JobName == jobName + "-x").SubStrings["Name"]);

                Assert.Contains("Label Printer", new GetPrintersAction { PortNumber = port }.RunSynchronous().Printers);

                // The same description is reused with a file that does not exist; the step reports
                // this as a record with Successful False rather than an exception.
                document.FullName = Path.Combine(folder, "missing.btw");
                var missing = (RecordTrinket)await Print(configuration, document);
                Assert.Equal("False", missing["Successful"].ToString());
                Assert.Contains($"The document '{document.FullName}' was not found.", missing["ErrorMessage"].ToString());
            }
            finally
            {
                // The scheduler host is closed before the folder is removed.
                host.Close();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task WritesTheFieldNamesLineTheStepAsksFor()
        {
            var folder = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A database substring Orders.Customer and a text-file database that does not take
            // field names from its first record.
            File.WriteAllText(Path.Combine(folder, "orders.btw"), "<Document Printer=\"Label Printer\"><SubString Name=\"Orders.Customer\" Type=\"Database\" />"
                + "<Database Name=\"Orders\" Type=\"TextFile\" FileName=\"orders.txt\" FieldDelimiter=\";\" NumberOfFields=\"1\" UseFieldNamesFromFirstRecord=\"false\" /></Document>");
            try
            {
                var configuration = new BarTenderConnectorConfiguration { PathToBtws = folder }.ToDictionary();
                var metadata = new BarTenderMetadataService();
                var root = metadata.GetRootNodes(new GetRootNodesRequest { Configuration = configuration }).ApiTreeNodes.Single();
                var document = (PrintBarTenderDocument)root.ChildNodes.Single().Operations.Single(o => o.DisplayName == "orders.btw");
                document.Inputs = metadata.GetParameters(new GetParametersRequest { Operation = document, Configuration = configuration })
                    .Parameters.OfType<InputParameterDescription>().ToList();
                var jobName = "job-" + Guid.NewGuid().ToString("N");
                Set(document.Inputs.GetByIdentifier(PrintBarTenderDocument.PrintJobInputIdentifier), jobName);
                // The text-file input is found by a display name made of the database type and its
                // name.
                var textFile = document.Inputs.Single(i => i.DisplayName == "Text file database (Orders)");
                // The step overrides the document's false with true, so the written file starts
                // with a line of field names.
                Set(textFile.InputParameterDescriptions.GetByIdentifier("UseFieldNamesFromFirstRecord"), true);
                var table = textFile.InputParameterDescriptions.GetByIdentifier(PrintBarTenderDocument.FlowTableIdentifier);
                // The table input must hold a constant configuration before its single column
                // value is set.
                table.RuntimeValue = RuntimeConfigurationBuilder.Constant;
                Set(table.InputParameterDescriptions.Single(), "Ada");

                Assert.Equal("True", ((RecordTrinket)await Print(configuration, document))["Successful"].ToString());
                // The database records show the field-name line first, Customer taken from
                // Orders.Customer, then the one row, Ada.
                Assert.Equal(new[] { "Customer", "Ada" }, Seagull.BarTender.Print.Engine.PrintedJobs.Single(j => j.JobName == jobName).DatabaseRecords);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ARunWithoutCredentialsRunsAsTheConfiguredIdentityAfterARunWithOthers()
        {
            SimpleImpersonation.Impersonation.Users[@"\BTSERVICE"] = "bt-pw";
            var connector = new BarTenderConnector();
            connector.Initialize(new BarTenderConnectorConfiguration { RunTimeIdentity = new RuntimeIdentity { User = "btservice", Password = "bt-pw" } }.ToDictionary(), null, "test", null);
            // One parsed task serves both runs, so the second run follows the failed first one on
            // the same task object.
            var task = connector.ParseTask(new MethodCallTask(new ListPrintersOperation(), null, null).ToXml());
            Task<Trinket> Run(string user, string password) => task.Execute(new Dictionary<string, Trinket>(), user, password, Enumerable.Empty<ITaskAuthorization>(),
                new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));

            // ada is not in Users, so the logon fails and the exception reaches the caller; any
            // exception type passes.
            await Assert.ThrowsAnyAsync<Exception>(() => Run("ada", "wrong"));
            // Empty credentials make the run use the configured identity, whose password matches,
            // and the step returns its record.
            Assert.IsType<RecordTrinket>(await Run("", ""));
        }

        [Fact]
        public void ReportsTheFaultOfAnActionRunInTheBackgroundAsAFailure()
        {
            // No XML string: the run fails before it reaches the print scheduler; the cause comes with the result.
            var script = new BtXmlAction { PortNumber = ConnectorRun.FreePort() };
            // Run rather than RunSynchronous; the failure and its ArgumentException are read back
            // from Result.
            script.Run();
            Assert.Equal(ActionStatus.Failure, script.Result.Status);
            Assert.IsType<ArgumentException>(script.Result.Exception);
        }
    }
}

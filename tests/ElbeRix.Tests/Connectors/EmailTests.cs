/*
 * Sends one mail with an attachment through EmailConnector to a Python SMTP sink process, then
 * checks the file the sink saved. The test picks a free port and starts the sink with that port
 * and a fresh folder. It polls until the port accepts connections, then serializes an
 * EmailTaskConfig to XML, parses it as a step and executes it with the input values. The finally
 * block kills the sink and deletes the folder whether or not the assertions pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DotNet;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>The e-mail connector sending to the SMTP sink stubs/SmtpServer/smtp_sink.py, started on a free port.</summary>
    public class EmailTests
    {
        [Fact]
        public async Task SendsAMailWithAnAttachment()
        {
            var port = ConnectorRun.FreePort();
            var folder = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
            var sink = Process.Start(new ProcessStartInfo("python3", $"\"{SinkScript()}\" 127.0.0.1 {port} \"{folder}\"") { UseShellExecute = false });
            try
            {
                // Waits at most 100 times 100 ms, about ten seconds, for the sink to listen. If it
                // never does, the loop just ends and the send below fails.
                for (var i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(100);

                var mail = new EmailConnector();
                // The connector's from address is flow@localhost. The input's from value is empty,
                // yet the saved message is expected to contain flow@localhost.
                mail.Initialize(new Dictionary<string, string> { { "host", "127.0.0.1" }, { "port", port.ToString() }, { "from", "flow@localhost" } }, null, "mail", null);
                // Each field is a template naming an input value in braces, resolved from the
                // input dictionary when the step executes.
                var config = new EmailTaskConfig { From = "{from}", To = "{to}", Subject = "{subject}", Body = "{body}", AttachmentScript = "{file}" };
                var document = new XDocument();
                using (var writer = document.CreateWriter()) XmlSerializerFactory<EmailTaskConfig>.Serialize(writer, config);

                var treasurer = new InMemoryTreasurer();
                // The attachment is a record with FileName and Data members. Its data is stored
                // through the same treasurer that Execute receives.
                var file = new RecordTrinket(new Dictionary<string, Trinket>
                {
                    { "FileName", StringTrinket.Create("report.txt") },
                    { "Data", await BinaryStreamTrinket.FromStream(new MemoryStream(Encoding.UTF8.GetBytes("quarterly numbers")), treasurer) },
                });
                var input = new Dictionary<string, Trinket>
                {
                    { "from", StringTrinket.Create("") }, { "to", StringTrinket.Create("someone@localhost") }, { "cc", StringTrinket.Create("") },
                    { "bcc", StringTrinket.Create("") }, { "subject", StringTrinket.Create("Monthly report") }, { "body", StringTrinket.Create("See the attachment.") },
                    { "attachments", file },
                };
                await mail.ParseTask(document.Root).Execute(input, "", "", Enumerable.Empty<ITaskAuthorization>(), treasurer, null,
                    TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));

                // Single requires the sink to have written exactly one .eml file.
                var eml = File.ReadAllText(Directory.GetFiles(folder, "*.eml").Single());
                Assert.Contains("someone@localhost", eml);
                Assert.Contains("flow@localhost", eml);
                Assert.Contains("Monthly report", eml);
                Assert.Contains("filename=report.txt", eml);
                // The attachment is looked for in Base64, the encoding in which the message
                // carries it.
                Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("quarterly numbers")), eml);
            }
            finally
            {
                // WaitForExit after Kill makes sure the process has ended before its folder is
                // deleted.
                sink.Kill();
                sink.WaitForExit();
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, so the script is found
        /// relative to the source tree rather than the build output.
        /// </summary>
        private static string SinkScript([CallerFilePath] string source = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "SmtpServer", "smtp_sink.py"));

        private static bool Listening(int port)
        {
            try
            {
                // A successful connection means the sink is listening; the client is disposed at
                // once.
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}

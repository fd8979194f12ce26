/*
 * Runs Html2PdfConnector the way the server runs a step. A task config is serialized to XML and
 * parsed, its parameter templates are resolved from values for the declared variables, and Execute
 * returns a record holding a file name and data. The PDF in that record is opened with PdfSharp
 * and checked for page count, text and images. The first test renders a template with two
 * variables and a QR barcode, then adds a file-record variable and runs the same config again in
 * merge mode. The second test checks the validation errors from FindErrors and from the Studio's
 * HTML editor form.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Html2Pdf;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.UI.Html2Pdf;
using ElbeRix.Flow.Connector.UI.Html2Pdf.Editors;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DotNet;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>The Html2Pdf connector run as the server runs a step: parameters resolved from the workflow's values, then Execute.</summary>
    public class Html2PdfTests
    {
        /// <summary>
        /// orderNo appears twice, in the heading and as the barcode's content; customer appears
        /// once.
        /// </summary>
        private const string Template = "<html><head><title>t</title></head><body><h1>Order {orderNo}</h1>" +
            "<p>Customer: {customer}</p><barcode type=\"QR_CODE\" width=\"60\">{orderNo}</barcode></body></html>";

        private readonly Html2PdfConnector connector = new Html2PdfConnector();
        /// <summary>
        /// variables declares the names that templates may use, and values holds their data. The
        /// merge test adds cover to both, since a name needs a declaration and a value.
        /// </summary>
        private readonly WorkflowVariableCollection variables = new WorkflowVariableCollection("orderNo", "customer");
        private readonly TrinketDictionary values = new TrinketDictionary();

        public Html2PdfTests()
        {
            connector.Initialize(new Dictionary<string, string>(), null, "html2pdf", null);
            values.Add("orderNo", StringTrinket.Create("A-1042"));
            values.Add("customer", StringTrinket.Create("Ada Lovelace"));
        }

        private IFlowConnectorTask Parse(Html2PdfTaskConfig config)
        {
            var writer = new StringWriter();
            XmlSerializerFactory<Html2PdfTaskConfig>.Serialize(writer, config);
            return connector.ParseTask(XElement.Parse(writer.ToString()));
        }

        private async Task<PdfDocument> Run(Html2PdfTaskConfig config)
        {
            var task = Parse(config);
            var input = new Dictionary<string, Trinket>();
            // Only the parameters the task asks for are resolved, so cover becomes an input only
            // once the config refers to it.
            foreach (var parameter in await task.GetParameterTemplates(variables))
            {
                input[parameter.Name] = await parameter.Resolve(values);
            }
            var record = (RecordTrinket)await task.Execute(input, "", "", Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null,
                TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
            // The returned file name must match the one configured.
            Assert.Equal(config.FileName, record["filename"].ConvertToStringTrinket().Value);
            // The data stream is copied into memory, and PdfReader then opens that copy in import
            // mode.
            var data = new MemoryStream();
            (await ((BinaryStreamTrinket)record["data"]).Read()).CopyTo(data);
            return PdfReader.Open(data, PdfDocumentOpenMode.Import);
        }

        private static string Text(PdfPage page)
        {
            var text = new StringBuilder();
            // Collect walks the content tree recursively. It appends strings, descends into
            // sequences and operator operands, and adds a space after each Tj or TJ text operator,
            // so separate text runs come out as separate words.
            void Collect(CObject item)
            {
                if (item is CString s) text.Append(s.Value);
                else if (item is CSequence sequence) foreach (var inner in sequence) Collect(inner);
                else if (item is COperator op) { foreach (var operand in op.Operands) Collect(operand); if (op.OpCode.Name == "Tj" || op.OpCode.Name == "TJ") text.Append(' '); }
            }
            Collect(ContentReader.ReadContent(page));
            return text.ToString();
        }

        /// <summary>
        /// Counts the entries of the page's XObject dictionary, or zero if the page has none; the
        /// barcode is expected to be the only image.
        /// </summary>
        private static int ImageCount(PdfPage page) =>
            page.Resources.Elements.GetDictionary("/XObject")?.Elements.Keys.Count ?? 0;

        [Fact]
        public async Task TemplateWithVariablesAndBarcodeBecomesAPdfAndASecondRunPrependsTwoPagesOfAnother()
        {
            var config = new Html2PdfTaskConfig { FileName = "order.pdf", Html = Template };
            var pdf = await Run(config);

            Assert.Equal(1, pdf.PageCount);
            var text = Text(pdf.Pages[0]);
            Assert.Contains("A-1042", text);
            // Each word of the customer's name is checked on its own, so the assertion holds even
            // if the name comes out split across text runs.
            Assert.Contains("Ada", text);
            Assert.Contains("Lovelace", text);
            Assert.Equal(1, ImageCount(pdf.Pages[0]));

            // Another PDF of three pages; its pages 2-3 go in front of the rendered page.
            var other = new PdfDocument();
            for (var i = 0; i < 3; i++) other.AddPage();
            var otherData = new MemoryStream();
            // Passing false keeps the stream open after saving.
            other.Save(otherData, false);
            values.Add("cover", new RecordTrinket(new Dictionary<string, Trinket>
            {
                { RecordVariable.FileRecordFilenameMember, StringTrinket.Create("cover.pdf") },
                { RecordVariable.FileRecordDataMember, await BinaryStreamTrinket.FromStream(new MemoryStream(otherData.ToArray()), new InMemoryTreasurer()) },
            }));
            // cover is declared as a file record, matching the filename and data members of the
            // value added above.
            variables.Add(RecordVariable.FileRecord("cover"));
            config.EnablePrependPdf = true;
            config.OperationMode = Html2PdfOperationMode.DesignAndMerge;
            config.PrependRecScript = "{cover}";
            config.PrependUseAllPages = false;
            // Pages 2 to 3 are two pages, so the merged document has 2 + 1 = 3 pages, with the
            // rendered page last.
            config.PrependStartPage = "2";
            config.PrependEndPage = "3";

            var merged = await Run(config);

            Assert.Equal(3, merged.PageCount);
            // Page 0 is a blank prepended page, so it has no order number; page 2 is the rendered
            // page.
            Assert.DoesNotContain("A-1042", Text(merged.Pages[0]));
            Assert.Contains("A-1042", Text(merged.Pages[2]));
        }

        [Fact]
        public void InvalidTemplateGivesTheValidationErrorsTheEditorLists()
        {
            const string html = "<html><body>\n<p>{unknownVar}</p></div>\n<barcode type=\"QR_CODE\"></barcode></body></html>";
            // FindErrors words the variable and head errors differently from the editor's list
            // checked below.
            var errors = Parse(new Html2PdfTaskConfig { FileName = "order.pdf", Html = html }).FindErrors(variables).Select(e => e.Text).ToList();
            Assert.Contains("Cannot resolve variable unknownVar", errors);
            Assert.Contains("The HTML document must have <head> and <body> tags.", errors);

            // The Studio's HTML editor validates the template when it is bound and lists the errors by line.
            Html2PdfCurrent.VariableSpace = variables;
            // The form reads its variables from the static Html2PdfCurrent.VariableSpace, so that
            // has to be set before Bind.
            using (var form = new HtmlEditorPopUpForm(connector))
            {
                form.Bind(new Html2PdfTaskConfig { FileName = "order.pdf", Html = html });
                // The handler is a private field of the form, read by reflection.
                var handler = (HtmlValidationErrorHandler)typeof(HtmlEditorPopUpForm)
                    .GetField("htmlValidationErrorHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(new[]
                {
                    "0 The HTML document must have <head></head> tags.",
                    "1 Unknown variable unknownVar",
                    "1 Start tag <div> was not found",
                    "2 At least one of the attributes \"width\" or \"height\" must be specified",
                    "2 You must provide a value between the <barcode></barcode> tags",
                }, handler.HtmlValidationErrors.Select(e => e.Line + " " + e.Reason));
            }
        }
    }
}

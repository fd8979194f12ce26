/*
 * Builds a PDF from configured HTML and can merge other PDF file records before or after it,
 * acting as one task in a workflow. The constructor parses the task XML into a Html2PdfTaskConfig.
 * At design time, FindErrors, GetParameterTemplates and TrySearch inspect that config, and
 * GetRequiredVariables is the one source of variable names for both error finding and parameter
 * templates. At run time, Execute resolves the parameter values through CalculateScripts and hands
 * the config to Html2PdfExecutor. The parameter names issued by GetParameterTemplates are the keys
 * CalculateScripts reads back from the input trinkets, so the two lists must stay in step.
 */
namespace ElbeRix.Flow.Connector.Html2Pdf
{
    using Engine.Model.Machine;
    using Engine.Model.Variables;
    using Engine.Text;
    using Engine.Runtime;
    using Engine.Runtime.Data;
    using HtmlAgilityPack;
    using ElbeRix.Framework.Diagnostic;
    using ElbeRix.Flow.Connector.TaskAuthorization;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using ElbeRix.Framework.Search;

    public class Html2PdfTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// Matches a braced flow variable whose name starts with a letter or underscore, followed
        /// by letters, digits, underscores or dots. For example, "Dear {Customer.Name}," matches
        /// "{Customer.Name}" with variableName "Customer.Name". The whole match, braces included,
        /// is what gets parsed into a VariableUsage.
        /// </summary>
        private readonly Regex flowVariableRegex = new Regex(@"(?:\{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9.]*)(?:\})");

        private readonly Regex iteratorInnerRegex = new Regex(@"(?:@)(?<variableName>[a-zA-Z_]?[_a-zA-Z0-9]?[^\n @<>()\[\]\{\}\^=&%#""!;:\|,\.\*~]+)", RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.Multiline);
        /// <summary>
        /// Connector-wide settings, kept only so they can be passed unchanged to each
        /// Html2PdfExecutor that Execute creates.
        /// </summary>
        private readonly Html2PdfConfig configuration;

        /// <summary>
        /// Parses the task XML once. IsReversible is copied from the parsed config, so it reflects
        /// the XML and not any later changes to TaskConfig.
        /// </summary>
        public Html2PdfTask(XElement element, Html2PdfConfig config)
        {
            configuration = config;
            TaskConfig = ParseHtml2PdfTaskConfig(element);
            IsReversible = TaskConfig.IsReversible;
        }

        /// <summary>
        /// This is the shared mutable state of the task: CalculateScripts overwrites its template
        /// strings with resolved values during Execute. After a run, its properties hold those
        /// resolved values instead of the original templates.
        /// </summary>
        private Html2PdfTaskConfig TaskConfig { get; }

        /// <summary>
        /// Produces a config from task XML. A missing or empty element yields a default config,
        /// seeded from defaultConfig when one is given.
        /// </summary>
        public static Html2PdfTaskConfig ParseHtml2PdfTaskConfig(XElement element, Html2PdfTaskConfig defaultConfig = null)
        {
            if (element == null || element.IsEmpty)
            {
                // Only the four margins are carried over from defaultConfig. Every other setting
                // keeps the defaults of a new Html2PdfTaskConfig.
                if (defaultConfig != null)
                {
                    return new Html2PdfTaskConfig()
                    {
                        MarginTop = defaultConfig.MarginTop,
                        MarginLeft = defaultConfig.MarginLeft,
                        MarginRight = defaultConfig.MarginRight,
                        MarginBottom = defaultConfig.MarginBottom
                    };
                }

                return new Html2PdfTaskConfig();
            }

            // When the element is non-empty, defaultConfig is ignored entirely. If migration
            // returns null, a default config is used instead, so this method never returns null.
            return Html2PdfTaskConfigMigration.MigrateTaskConfig(element) ?? new Html2PdfTaskConfig();
        }

        public bool IsReversible { get; }

        /// <summary>
        /// Resolves the parameter values into TaskConfig, validates the integer settings, and lets
        /// the executor build the output.
        /// </summary>
        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorizations, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            if (TaskConfig.IsEmpty)
            {
                throw new NotSupportedException("Empty Html2PdfTaskConfig");
            }

            // The read-only input is wrapped so that CalculateScripts can look up trinkets by
            // parameter name.
            var trinkets = TrinketDictionary.FromReadOnlyDictionary(input);
            // This must run before ParseIntegerSettings, so that the integer settings are parsed
            // from resolved values instead of from template text such as "{margin}".
            await CalculateScripts(trinkets);

            if (!TaskConfig.ParseIntegerSettings(out var integerTaskError))
            {
                throw new InvalidOperationException(integerTaskError);
            }

            // Only the treasurer and the resolved trinkets reach the executor. The credentials,
            // authorizations, packing kit, table factory and time measurement arguments are not
            // used here.
            var executor = new Html2PdfExecutor(configuration, TaskConfig);
            return await executor.Execute(treasurer, trinkets);
        }

        /// <summary>
        /// This is a lazy iterator, so errors are produced only while the caller enumerates.
        /// Missing variables come first, then filename checks, then checks that depend on the mode,
        /// then the prepend and append record checks.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            foreach (var error in FindMissingVariables(variableSpace))
            {
                yield return error;
            }

            // A name that contains both '{' and '}' is treated as resolved at run time, and it
            // skips both filename checks.
            var isFlowVar = TaskConfig.FileName.Contains("{") && TaskConfig.FileName.Contains("}");
            // For example, ".pdf" has an empty name without its extension and fails here, while
            // "report.pdf" passes.
            if (!isFlowVar  && (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(TaskConfig.FileName))))
            {
                yield return new TaskConfigurationError("A valid output filename must be specified.");
            }

            // The comparison is ordinal, so "report.PDF" and "report" both produce this error.
            if (!isFlowVar  && Path.GetExtension(TaskConfig.FileName) != ".pdf")
            {
                yield return new TaskConfigurationError("Filename must end with extension '.pdf'.");
            }

            if (TaskConfig.OperationMode.In(Html2PdfOperationMode.Design, Html2PdfOperationMode.DesignAndMerge))
            {
                // The HTML is parsed again on each call to LoadHtmlDocument; GetRequiredVariables
                // parses it once more.
                var htmlDoc = TaskConfig.LoadHtmlDocument();
                // Parse errors whose source text is "</designtime>" are skipped. Every other
                // parser complaint becomes one error that carries its line, position and code.
                foreach (var error in htmlDoc.ParseErrors.Where(error => error.SourceText != "</designtime>").ToList())
                {
                    yield return new TaskConfigurationError($"HTML parse error: ({error.Line},{error.LinePosition}) [{error.Code}]: {error.Reason}");
                }

                var hasHtmlTag = htmlDoc.DocumentNode.SelectSingleNode("html") != null;
                var hasHeadTag = htmlDoc.DocumentNode.SelectSingleNode("html/head") != null;
                var hasBodyTag = htmlDoc.DocumentNode.SelectSingleNode("html/body") != null;

                // A fragment with no <html> element passes this check. Only a document that has
                // <html> must also have both <head> and <body>.
                if (hasHtmlTag && (!hasHeadTag || !hasBodyTag))
                {
                    yield return new TaskConfigurationError("The HTML document must have <head> and <body> tags.");
                }

                // The stylesheet is trimmed and lowercased first, so "  <STYLE>" is caught as
                // well.
                var stylesheet = TaskConfig.Stylesheet.Trim().ToLower();
                if (!string.IsNullOrWhiteSpace(stylesheet) && stylesheet.StartsWith("<style>") || stylesheet.EndsWith("</style>"))
                {
                    yield return new TaskConfigurationError("The Stylesheet should not include <style></style> tags.", false);
                }

                if (!string.IsNullOrWhiteSpace(TaskConfig.ImageScript))
                {
                    var imageScript = TemplateString.Parse(TaskConfig.ImageScript);

                    string imageScriptCheckError = null;
                    WorkflowVariable imageScriptVariable = null;
                    try
                    {
                        // Run async check bridge synchronously on thread-pool so we don't deadlock when called on the UI thread
                        imageScriptVariable = Task.Run(() => imageScript.CheckExpressionsForTrinketOutput(variableSpace).AsTask()).GetAwaiter().GetResult();
                    }
                    catch (Exception exc)
                    {
                        // The message of a failed expression check is reported as a configuration
                        // error, and imageScriptVariable stays null, so the type check below is
                        // skipped.
                        imageScriptCheckError = exc.Message;
                    }

                    if (imageScriptCheckError != null)
                    {
                        yield return new TaskConfigurationError(imageScriptCheckError);
                    }

                    // The image expression must produce a complex variable that QuacksLike a file
                    // record. A result that is scalar or shaped differently gives this error.
                    if (imageScriptVariable != null && (!imageScriptVariable.IsComplex() || !imageScriptVariable.AsComplex().QuacksLike(RecordVariable.FileRecord())))
                    {
                        yield return new TaskConfigurationError($"Images must be a file record, signature record or a table of those records.");
                    }
                }
            }
            else if (TaskConfig.OperationMode == Html2PdfOperationMode.Merge)
            {
                // In Merge mode there is no HTML, so both records must be present. Each missing
                // record is reported on its own.
                if (string.IsNullOrEmpty(TaskConfig.PrependRecScript))
                {
                    yield return new TaskConfigurationError($"You must select an input PDF.");
                }

                if (string.IsNullOrEmpty(TaskConfig.AppendRecScript))
                {
                    yield return new TaskConfigurationError($"You must select a PFD to append.");
                }
            }


            // Runs in any mode, but only when prepending is enabled and a record script exists. It
            // uses the same check-then-shape pattern as the image script.
            if (TaskConfig.EnablePrependPdf && !string.IsNullOrEmpty(TaskConfig.PrependRecScript))
            {
                var prependRecScript = TemplateString.Parse(TaskConfig.PrependRecScript);

                string prependRecScriptCheckError = null;
                WorkflowVariable prependRecScriptVariable = null;
                try
                {
                    prependRecScriptVariable = Task.Run(() => prependRecScript.CheckExpressionsForTrinketOutput(variableSpace).AsTask()).GetAwaiter().GetResult();
                }
                catch (Exception exc)
                {
                    prependRecScriptCheckError = exc.Message;
                }

                if (prependRecScriptCheckError != null)
                {
                    yield return new TaskConfigurationError(prependRecScriptCheckError);
                }

                if (prependRecScriptVariable != null && (!prependRecScriptVariable.IsComplex() || !prependRecScriptVariable.AsComplex().QuacksLike(RecordVariable.FileRecord())))
                {
                    yield return new TaskConfigurationError($"You can only prepend to a PDF file record.");
                }
            }

            if (TaskConfig.EnableAppendPdf && !string.IsNullOrEmpty(TaskConfig.AppendRecScript))
            {
                var appendRecScript = TemplateString.Parse(TaskConfig.AppendRecScript);

                string appendRecScriptCheckError = null;
                WorkflowVariable appendRecScriptVariable = null;
                try
                {
                    appendRecScriptVariable = Task.Run(() => appendRecScript.CheckExpressionsForTrinketOutput(variableSpace).AsTask()).GetAwaiter().GetResult();
                }
                catch (Exception exc)
                {
                    appendRecScriptCheckError = exc.Message;
                }

                if (appendRecScriptCheckError != null)
                {
                    yield return new TaskConfigurationError(appendRecScriptCheckError);
                }

                if (appendRecScriptVariable != null && (!appendRecScriptVariable.IsComplex() || !appendRecScriptVariable.AsComplex().QuacksLike(RecordVariable.FileRecord())))
                {
                    yield return new TaskConfigurationError($"You can only append to a PDF file record.");
                }
            }
        }

        /// <summary>
        /// Lazily filters the required variables down to those the variable space cannot resolve. A
        /// variable used twice in the HTML yields two errors.
        /// </summary>
        private IEnumerable<TaskConfigurationError> FindMissingVariables(IVariableSpace variableSpace)
        {
            return GetRequiredVariables(variableSpace)
                .Where(v => !variableSpace.CanResolve(v))
                .Select(v => new UnknownVariableTaskConfigurationError(
                    v.ToString(),
                    $"Cannot resolve variable {v}"));
        }

        /// <summary>
        /// Yields variables only for the Design and DesignAndMerge modes; Merge mode yields
        /// nothing. Duplicates are not removed here.
        /// </summary>
        private IEnumerable<VariableUsage> GetRequiredVariables(IVariableSpace variableSpace)
        {
            if (TaskConfig.OperationMode.In(Html2PdfOperationMode.Design, Html2PdfOperationMode.DesignAndMerge))
            {
                // Each usage is parsed as a scalar. The whitespace check drops matches whose
                // captured name is blank.
                var flowVariableUsages = flowVariableRegex.Matches(TaskConfig.Html)
                         .Cast<Match>()
                         .Select(match => new { match, name = match.Groups["variableName"].Value })
                         .Where(d => !string.IsNullOrWhiteSpace(d.name))
                         .Select(d => VariableUsage.Parse(d.match.Value, WorkflowVariable.VariableType.Scalar));

                foreach (var v in flowVariableUsages)
                {
                    yield return v;
                }

                // Every <iterate> element anywhere in the document is examined, including nested
                // ones.
                var iterateNodes = TaskConfig.LoadHtmlDocument().DocumentNode.Descendants().Where(x => x.Name == "iterate");
                foreach (var iterateNode in iterateNodes)
                {
                    var tableVariable = iterateNode.Attributes["table"]?.Value;

                    if (!string.IsNullOrWhiteSpace(tableVariable))
                    {
                        // The table attribute itself is required as a table variable. Its body is
                        // scanned only when the variable space already knows that table.
                        var tableUsage = VariableUsage.Parse(tableVariable, WorkflowVariable.VariableType.Table);
                        if (tableUsage != null)
                        {
                            yield return tableUsage;
                            if (variableSpace.ContainsTableVariable(tableVariable))
                            {
                                var iterator = variableSpace.GetTableVariable(tableVariable);

                                // Each '@name' in the iterate body that is not a member of the
                                // table is yielded as a scalar, so it must resolve as an ordinary
                                // flow variable. For example, with columns Amount and Date,
                                // "@Amount" is taken per row, but "@Total" is required from
                                // outside.
                                var matches = iteratorInnerRegex.Matches(iterateNode.InnerHtml);

                                foreach (Match match in matches)
                                {
                                    var rowMatchVariableName = match.Groups["variableName"].Value;

                                    if (!iterator.Members.ContainsKey(rowMatchVariableName))
                                    {
                                        yield return new VariableUsage(WorkflowVariable.VariableType.Scalar, rowMatchVariableName.Split('.'));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The output shape comes only from the target name; TaskConfig plays no part in it.
        /// </summary>
        public WorkflowVariable GetOutputVariable(string targetName)
        {
            return Html2PdfOutputProvider.GetOutputVariable(targetName);
        }

        /// <summary>
        /// Builds the parameter list that the runtime evaluates and then supplies to Execute as
        /// named trinkets.
        /// </summary>
        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var parameters = new List<TaskParameterTemplate>();
            var added = new HashSet<string>();

            foreach (var variableUsage in GetRequiredVariables(variableSpace))
            {
                var varName = variableUsage.ToString();

                // HashSet.Add returns false for a repeat, so a variable used several times becomes
                // one parameter named by its text, with template "{name}".
                if (added.Add(varName))
                {
                    parameters.Add(new TaskParameterTemplate(varName, TemplateString.Parse("{" + varName + "}")));
                }
            }

            // The file name is added in every mode, so CalculateScripts can read "fileName" in
            // whichever block runs.
            parameters.Add(new TaskParameterTemplate("fileName", TemplateString.Parse(TaskConfig.FileName)));

            if (TaskConfig.OperationMode.In(Html2PdfOperationMode.Design, Html2PdfOperationMode.DesignAndMerge))
            {
                parameters.Add(new TaskParameterTemplate("html", TemplateString.Parse(TaskConfig.Html)));

                parameters.Add(new TaskParameterTemplate("marginTop", TemplateString.Parse(TaskConfig.MarginTop)));
                parameters.Add(new TaskParameterTemplate("marginLeft", TemplateString.Parse(TaskConfig.MarginLeft)));
                parameters.Add(new TaskParameterTemplate("marginRight", TemplateString.Parse(TaskConfig.MarginRight)));
                parameters.Add(new TaskParameterTemplate("marginBottom", TemplateString.Parse(TaskConfig.MarginBottom)));

                parameters.Add(new TaskParameterTemplate("manualXSize", TemplateString.Parse(TaskConfig.ManualXSize)));
                parameters.Add(new TaskParameterTemplate("manualYSize", TemplateString.Parse(TaskConfig.ManualYSize)));

                parameters.Add(new TaskParameterTemplate("image", TemplateString.Parse(TaskConfig.ImageScript)));
            }

            // Prepend parameters are offered when prepending is enabled, and also in Merge mode,
            // where the input PDF is taken from the prepend record.
            if (TaskConfig.EnablePrependPdf || TaskConfig.OperationMode == Html2PdfOperationMode.Merge)
            {
                parameters.Add(new TaskParameterTemplate("prependRec", TemplateString.Parse(TaskConfig.PrependRecScript)));
                parameters.Add(new TaskParameterTemplate("prependStartPage", TemplateString.Parse(TaskConfig.PrependStartPage)));
                parameters.Add(new TaskParameterTemplate("prependEndPage", TemplateString.Parse(TaskConfig.PrependEndPage)));
            }


            if (TaskConfig.EnableAppendPdf || TaskConfig.OperationMode == Html2PdfOperationMode.Merge)
            {
                parameters.Add(new TaskParameterTemplate("appendRec", TemplateString.Parse(TaskConfig.AppendRecScript)));
                parameters.Add(new TaskParameterTemplate("appendStartPage", TemplateString.Parse(TaskConfig.AppendStartPage)));
                parameters.Add(new TaskParameterTemplate("appendEndPage", TemplateString.Parse(TaskConfig.AppendEndPage)));
            }

            return Task.FromResult<IEnumerable<TaskParameterTemplate>>(parameters);
        }

        /// <summary>
        /// Checks the config strings in a fixed order and returns the first match. The stylesheet
        /// is searched here even though it is not a parameter.
        /// </summary>
        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            if (WorkflowSearch.TryMatchString(TaskConfig.Html, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.Stylesheet, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.FileName, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.MarginTop, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.MarginLeft, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.MarginRight, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.MarginBottom, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.ManualXSize, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.ManualYSize, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.ImageScript, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.PrependRecScript, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.AppendRecScript, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.PrependStartPage, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.PrependEndPage, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.AppendStartPage, searchCondition, out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.AppendEndPage, searchCondition, out searchMatch))
            {
                return true;
            }

            // No field matched, so the out value is cleared explicitly after the last failed
            // attempt.
            searchMatch = null;
            return false;
        }

        /// <summary>
        /// For each parameter key that is present, overwrites the matching TaskConfig property with
        /// its value as a string; keys that are absent leave the configured value untouched.
        /// </summary>
        private async Task CalculateScripts(ITrinketSpace trinkets)
        {
            if (TaskConfig.OperationMode.In(Html2PdfOperationMode.Design, Html2PdfOperationMode.DesignAndMerge))
            {
                // In Merge mode this block is skipped, so HTML, margins, sizes and images keep
                // their configured values.
                if (trinkets.Contains("html"))
                {
                    TaskConfig.Html = (await trinkets.Read("html")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("fileName"))
                {
                    TaskConfig.FileName = (await trinkets.Read("fileName")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("marginTop"))
                {
                    TaskConfig.MarginTop = (await trinkets.Read("marginTop")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("marginLeft"))
                {
                    TaskConfig.MarginLeft = (await trinkets.Read("marginLeft")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("marginRight"))
                {
                    TaskConfig.MarginRight = (await trinkets.Read("marginRight")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("marginBottom"))
                {
                    TaskConfig.MarginBottom = (await trinkets.Read("marginBottom")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("manualXSize"))
                {
                    TaskConfig.ManualXSize = (await trinkets.Read("manualXSize")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("manualYSize"))
                {
                    TaskConfig.ManualYSize = (await trinkets.Read("manualYSize")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("image"))
                {
                    // All image records are gathered into a list before the table reader is
                    // disposed.
                    TaskConfig.ImagesData = await ConvertFiles(await trinkets.Read("image")).ToListAsync();
                }
            }

            // "fileName" may be read here again after the design block. The same trinket gives the
            // same value, so the repeat does not change the result.
            if (TaskConfig.EnablePrependPdf || TaskConfig.OperationMode == Html2PdfOperationMode.Merge)
            {
                if (trinkets.Contains("fileName"))
                {
                    TaskConfig.FileName = (await trinkets.Read("fileName")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("prependEndPage"))
                {
                    TaskConfig.PrependEndPage = (await trinkets.Read("prependEndPage")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("prependStartPage"))
                {
                    TaskConfig.PrependStartPage = (await trinkets.Read("prependStartPage")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("prependRec"))
                {
                    var rec = await trinkets.Read("prependRec");
                    // A record that is not shaped like a file record is ignored, and
                    // PrependPdfFile keeps its earlier value.
                    if (rec.QuacksLike(RecordVariable.FileRecord()))
                    {
                        TaskConfig.PrependPdfFile = ConvertFile(rec as RecordTrinket);
                    }
                }
            }

            // Mirrors the prepend block for the appended PDF, and uses the same rule of enabling
            // it or being in Merge mode.
            if (TaskConfig.EnableAppendPdf || TaskConfig.OperationMode == Html2PdfOperationMode.Merge)
            {
                if (trinkets.Contains("fileName"))
                {
                    TaskConfig.FileName = (await trinkets.Read("fileName")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("appendEndPage"))
                {
                    TaskConfig.AppendEndPage = (await trinkets.Read("appendEndPage")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("appendStartPage"))
                {
                    TaskConfig.AppendStartPage = (await trinkets.Read("appendStartPage")).ConvertToStringTrinket().Value;
                }

                if (trinkets.Contains("appendRec"))
                {
                    var rec = await trinkets.Read("appendRec");
                    if (rec.QuacksLike(RecordVariable.FileRecord()))
                    {
                        TaskConfig.AppendPdfFile = ConvertFile(rec as RecordTrinket);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one file for a record, one file per row for a table, and an empty sequence for
        /// any other trinket type.
        /// </summary>
        private static async IAsyncEnumerable<FileProvider> ConvertFiles(Trinket trinket)
        {
            if (trinket is TableTrinket tableTrinket)
            {
                // The reader is disposed when enumeration ends or is abandoned, so each row must
                // be converted before the next Read.
                using var tableReader = await tableTrinket.GetReader();
                while (await tableReader.Read())
                {
                    yield return ConvertFile(TableTrinketReaderEx.ToRecordTrinket(tableReader, tableTrinket.FieldNames));
                }
            }
            else if (trinket is RecordTrinket record)
            {
                yield return ConvertFile(record);
            }
        }

        /// <summary>
        /// Reads the file name and data members of a file record; the data is wrapped as a binary
        /// stream trinket.
        /// </summary>
        private static FileProvider ConvertFile(RecordTrinket record)
        {
            return new FileProvider(
                fileName: record[RecordVariable.FileRecordFilenameMember].ConvertToStringTrinket().Value, 
                trinket: record[RecordVariable.FileRecordDataMember].ConvertToBinaryStreamTrinket());
        } 
    }
}

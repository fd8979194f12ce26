/*
 * Runs BarTender label operations for the flow engine and returns every outcome, success or
 * failure, as a trinket built from an OperationResult. Execute picks the operation kind and routes
 * it inside BarTenderConnector.WhileImpersonated with the chosen identity. Embedded templates are
 * first written to a temporary .btw file and then printed like a file-based document, XML scripts
 * go straight to the BarTender engine, and printer listing queries WMI. Printing opens the label
 * format in a fresh engine, fills named substrings, rewires text and other database connections
 * from the inputs, sets copies, and then either prints or exports a PNG preview. Temporary data
 * files created while rewiring text databases are collected in a list and deleted once printing
 * ends, whatever the outcome.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.BarTender.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using SimpleImpersonation;
using Seagull.BarTender.Print;
using Seagull.BarTender.Print.Database;
using Seagull.Services.PrintScheduler;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using ColorDepth = ElbeRix.Flow.Connector.BarTender.Model.ColorDepth;
using DatabaseDelimitation = ElbeRix.Flow.Connector.BarTender.Model.DatabaseDelimitation;
using DatabaseDelimitationType = Seagull.BarTender.Print.Database.DatabaseDelimitation;

namespace ElbeRix.Flow.Connector.BarTender
{
    /// <summary>
    /// Entry point the connector host uses for BarTender; it keeps the connector configuration for
    /// the default identity and printer, and builds its metadata service on demand.
    /// </summary>
    public class BarTenderApiSource : IApiSourceExtended
    {
        /// <summary>
        /// Supplies the default run-time identity and the fallback printer name used when the
        /// printer input is blank.
        /// </summary>
        private readonly BarTenderConnectorConfiguration configuration;

        /// <summary>
        /// Stays null until MetadataService is first read; it then holds the instance that later
        /// reads return.
        /// </summary>
        private IApiConnectorMetadataService? metadataService;

        public BarTenderApiSource(
            BarTenderConnectorConfiguration connectorConfiguration
        ) {
            this.configuration = connectorConfiguration;
        }

        public Trinket Execute(
            OperationDescription operation,
            string? username,
            string? password,
            IEnumerable<ITaskAuthorization>? taskAuthorization,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            IPackingKit? packingKit,
            ITableTrinketFactory tableTrinketFactory
        ) {
            // A supplied username replaces the configured identity for this call only, in a copy
            // that keeps the configured domain. The password is taken along with it even when
            // null, so the two must belong together.
            var runTimeIdentity = this.configuration.RunTimeIdentity;
            if (!string.IsNullOrWhiteSpace(username)) {
                runTimeIdentity = new RuntimeIdentity {
                    Domain = runTimeIdentity.Domain,
                    User = username,
                    Password = password
                };
            }

            // Every branch below, including the temporary file writes, engine use and the WMI
            // query, runs inside the delegate handed to WhileImpersonated together with
            // runTimeIdentity.
            return BarTenderConnector.WhileImpersonated(
                runTimeIdentity,
                () => {
                    // The embedded check must come before the PrintBarTenderDocument check,
                    // because an embedded document is also accepted by Print and would otherwise
                    // reach it without its template written to disk.
                    if (operation is EmbeddedPrintBarTenderDocument embeddedFile) {
                        // A GUID in "N" format gives a 32-character hex name, so separate runs get
                        // separate template files.
                        var tmpTemplateFile = Path.Combine(
                            Path.GetTempPath(),
                            Guid.NewGuid().ToString("N") + ".btw");
                        try {
                            try {
                                embeddedFile.FileInputRequirement.SaveFile(tmpTemplateFile);
                            }
                            catch (Exception ex) {
                                // A failed save ends the call with a failed result; the finally
                                // block still runs, and File.Delete on a path that was never
                                // created does not throw.
                                return DLLConverter.ConvertToTrinket(
                                    typeof(OperationResult<string>),
                                    OperationResult<string>.FailedStringWithException(ex),
                                    treasurer,
                                    tableTrinketFactory
                                );
                            }

                            // Print opens whatever FullName points to, so the operation is
                            // redirected to the temporary copy before the call.
                            embeddedFile.FullName = tmpTemplateFile;
                            return this.Print(embeddedFile, trinkets, treasurer, tableTrinketFactory);
                        }
                        finally {
                            try {
                                // The template is removed after Print returns, whether printing
                                // succeeded or not; a delete error is swallowed so it cannot
                                // replace the print result.
                                File.Delete(tmpTemplateFile);
                            }
                            catch {
                                // IGNORE
                            }
                        }
                    }

                    if (operation is PrintBarTenderDocument file) {
                        return this.Print(file, trinkets, treasurer, tableTrinketFactory);
                    }

                    if (operation is XmlScriptOperation xmlScriptOperation) {
                        return ScriptOperation(xmlScriptOperation, trinkets, treasurer, tableTrinketFactory);
                    }

                    if (operation is ListPrintersOperation) {
                        return ListPrinters(treasurer, tableTrinketFactory);
                    }

                    // Any other operation type ends here with error code 1000 instead of throwing.
                    return DLLConverter.ConvertToTrinket(
                        typeof(OperationResult<string>),
                        OperationResult<string>.FailedWithMessageAndErrorCode(
                            "Unknown BarTender operation",
                            "",
                            1000
                        ),
                        treasurer,
                        tableTrinketFactory
                    );
                });
        }

        /// <summary>
        /// Opens the document in its own BarTender engine, applies inputs in a fixed order
        /// (substrings, text databases, other databases, copies), then prints or exports and maps
        /// the engine's Result plus its message texts to a trinket. Any exception, from input
        /// parsing or from the engine, is caught and returned as a failed result.
        /// </summary>
        private Trinket Print(
            PrintBarTenderDocument printOperation,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            ITableTrinketFactory tableTrinketFactory
        ) {
            // Filled by ApplyTextDatabaseSettings with each temporary data file it writes, and
            // emptied from disk in the finally block.
            var createdFiles = new List<string>();
            try {
                // The value read under PrintBarTenderDocument.PasswordInputIdentifier is passed as
                // the second argument of Documents.Open; a missing input gives an empty string.
                var locatedFileName = printOperation.Inputs
                    .GetByIdentifierOrNull(PrintBarTenderDocument.PasswordInputIdentifier)
                    .GetRuntimeValueOrEmptyString(trinkets);

                var printer = printOperation.Inputs
                    .GetByIdentifierOrNull("piiBBF7808EA616448494BE99BADBC6C3E0")
                    .GetRuntimeValueOrEmptyString(trinkets);
                // A blank printer input falls back to the configured printer; if that is blank as
                // well, the document is opened without a printer argument.
                if (string.IsNullOrWhiteSpace(printer)) {
                    printer = this.configuration.PrinterName!;
                }

                Result parseResult;
                Messages messages;
                // The engine is disposed at the end of this block, so the message collection
                // returned by Print or export is held in messages and only read after disposal.
                using (var btEngine = new Seagull.BarTender.Print.Engine(true)) {
                    var btFormat = string.IsNullOrWhiteSpace(printer)
                        ? btEngine.Documents.Open(printOperation.FullName,
                            locatedFileName)
                        : btEngine.Documents.Open(printOperation.FullName,
                            locatedFileName, printer);

                    var subStrings = printOperation.Inputs.GetByIdentifierOrNull("ediiA79AD2415AD246B18F22D57FBBC1B62D");
                    // Only substrings whose runtime value is defined are written; the others keep
                    // the value stored in the document. Each DisplayName must match a substring of
                    // the format.
                    if (subStrings != null) {
                        foreach (var sub in subStrings.InputParameterDescriptions
                            .Where(ip => ip.RuntimeValue.Mode != RuntimeMode.NotDefined)) {
                            btFormat.SubStrings[sub.DisplayName].Value = sub.RuntimeValue.GetRuntimeValue(trinkets);
                        }
                    }

                    var namedSubStrings = printOperation.Inputs.GetByIdentifierOrNull("dsiiB61AC24E14A776C11A41321FAB14B941");
                    // Applied after the loop above, so when both inputs name the same substring
                    // this second value wins.
                    if (namedSubStrings != null) {
                        foreach (var sub in namedSubStrings.InputParameterDescriptions
                            .Where(ip => ip.RuntimeValue.Mode != RuntimeMode.NotDefined)) {
                            btFormat.SubStrings[sub.DisplayName].Value = sub.RuntimeValue.GetRuntimeValue(trinkets);
                        }
                    }

                    // Configure Text Databases first because they might not even be part of UsedDatabaseFieldNames, if they are just used in a script.
                    var textDatabaseInputParameterDescriptions = printOperation.Inputs
                        .Where(description => description.Identifier
                            .StartsWith("tdii268BFD2294C348A5A8C8F90AEA78E26C"))
                        .ToList();
                    // Text connections are paired with the text database inputs by position: the
                    // first input configures the first TextFile connection, and so on. More inputs
                    // than connections makes the indexer throw, which the outer catch reports as a
                    // failure.
                    var textDatabaseConnections = btFormat.DatabaseConnections.OfType<TextFile>().ToList();
                    for (var i = 0; i < textDatabaseInputParameterDescriptions.Count; i++) {
                        // The async method runs on the thread pool and the loop blocks on
                        // GetResult until it ends, so the lambda's captured i has not moved on
                        // when it is read.
                        Task.Run(
                                async () =>
                                    await ApplyTextDatabaseSettings(
                                        trinkets,
                                        textDatabaseConnections[i],
                                        btFormat.DatabaseConnections.UsedDatabaseFieldNames,
                                        textDatabaseInputParameterDescriptions[i],
                                        createdFiles
                                    ))
                            .GetAwaiter()
                            .GetResult();
                    }

                    var databaseInputParameterDescriptions = printOperation.Inputs
                        .Where(description => description.Identifier
                            .StartsWith("diiA8BA334A71AD4C66ACD94EEFE318AC97"))
                        .ToList();
                    // Connections of Unknown type are dropped before the positional pairing below,
                    // so inputs line up only with connections of a known type.
                    var databaseConnections = btFormat.DatabaseConnections
                        .Where(dbc => dbc.Type != DatabaseType.Unknown)
                        .ToList();

                    for (var i = 0; i < databaseInputParameterDescriptions.Count; i++) {
                        ApplyDatabaseSettings(trinkets, databaseConnections[i],
                            databaseInputParameterDescriptions[i]);
                    }

                    // This value is the printer name passed to Print; unlike printer above it gets
                    // no fallback, so an empty string goes to the engine as is.
                    var locatedPrinterName = printOperation.Inputs
                        .GetByIdentifierOrNull("pjii023C7DF420CC4762AB1BABD41B45F7BC")
                        .GetRuntimeValueOrEmptyString(trinkets);

                    // Copies are set only when the format supports them. A missing input or null
                    // value yields "1"; a non-numeric value makes int.Parse throw, ending in the
                    // outer catch.
                    if (btFormat.PrintSetup.SupportsIdenticalCopies) {
                        var identicalCopiesOfLabel =
                            int.Parse(printOperation.Inputs.GetByIdentifierOrNull("icii33EF35B4131643AC971AD3E93415D8F3")
                                ?.RuntimeValue?.GetRuntimeValue(trinkets) ?? "1");
                        btFormat.PrintSetup.IdenticalCopiesOfLabel = identicalCopiesOfLabel;
                    }

                    // The image-export input must be present, since its nested descriptions are
                    // read without a null check. Only a value parsing as true selects export;
                    // "false", an empty value or text like "yes" prints instead.
                    var saveToImg = printOperation.Inputs.GetByIdentifierOrNull("ipii0DA793ABAF8244A8BD71D27A54E8EB29");
                    if (bool.TryParse(saveToImg.InputParameterDescriptions
                            .GetByIdentifierOrNull("Enabled")
                            .GetRuntimeValueOrEmptyString(trinkets), out var enabled)
                        && enabled) {
                        try {
                            parseResult = this.ExportToImage(btFormat, saveToImg, trinkets, out messages);
                        }
                        catch (LicenseException e) {
                            // A licensing error during export gets its own error code 1000003 and
                            // returns before Close and Stop; the using block still disposes the
                            // engine.
                            return DLLConverter.ConvertToTrinket(
                                typeof(OperationResult<string>),
                                OperationResult<string>.FailedWithExceptionAndErrorCode(e, 1000003),
                                treasurer,
                                tableTrinketFactory
                            );
                        }
                    }
                    else {
                        parseResult = btFormat.Print(locatedPrinterName, out messages);
                    }
                    // The format is closed without saving, so substrings and database settings
                    // applied above never change the document on disk.
                    btFormat.Close(SaveOptions.DoNotSaveChanges);
                    btEngine.Stop();
                }
                var msgBuilder = new StringBuilder();
                foreach (var messageFromEngine in messages) {
                    msgBuilder.AppendLine(messageFromEngine.Text);
                }

                // FailureMessagesAvailable maps to 1000001 and Failure to 1000002, both carrying
                // the joined message lines; any other Result value is reported as success with
                // those lines.
                if (parseResult == Result.FailureMessagesAvailable) {
                    return DLLConverter.ConvertToTrinket(
                        typeof(OperationResult<string>),
                        OperationResult<string>.FailedWithMessageAndErrorCode(
                            "",
                            msgBuilder.ToString(),
                            1000001
                        ),
                        treasurer,
                        tableTrinketFactory
                    );
                }

                if (parseResult == Result.Failure) {
                    return DLLConverter.ConvertToTrinket(
                        typeof(OperationResult<string>),
                        OperationResult<string>.FailedWithMessageAndErrorCode(
                            "",
                            msgBuilder.ToString(),
                            1000002
                        ),
                        treasurer,
                        tableTrinketFactory
                    );
                }

                // On success the result string is the engine's messages, one per line, which may
                // be empty.
                return DLLConverter.ConvertToTrinket(
                    typeof(OperationResult<string>),
                    OperationResult<string>.SuccessfulWithResults(
                        msgBuilder.ToString()),
                    treasurer,
                    tableTrinketFactory
                );
            }
            catch (Exception ex) {
                return DLLConverter.ConvertToTrinket(
                    typeof(OperationResult<string>),
                    OperationResult<string>.FailedStringWithException(ex),
                    treasurer,
                    tableTrinketFactory
                );
            }
            finally {
                try {
                    // Deletes the temporary data files in order; if one delete throws, the loop
                    // stops there and the error is swallowed so the returned trinket is kept.
                    createdFiles.ForEach(File.Delete);
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs an XML script in a fresh engine. PrintFromFile decides whether the script input is
        /// read as a file path or as the script text itself. The XML response and converted
        /// messages come back in ScriptResults; on any exception a failed result carries an empty
        /// ScriptResults.
        /// </summary>
        private static Trinket ScriptOperation(
            XmlScriptOperation operation,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            ITableTrinketFactory tableTrinketFactory
        ) {
            try {
                using (var ngine = new Seagull.BarTender.Print.Engine(true)) {
                    var xmlScript = operation.Inputs.GetByIdentifierOrNull("sii126E1E3F6A114762AB1BABD4178EFBA3")
                        .GetRuntimeValueOrEmptyString(trinkets);
                    var result = ngine.XMLScript(xmlScript,
                        operation.PrintFromFile ? XMLSourceType.File : XMLSourceType.String,
                        out var messages);

                    var scriptResults = new ScriptResults {
                        XmlResponse = result,
                        Messages = messages.Select(Contracts.BtMessage.FromMessage).ToArray(),
                    };

                    return DLLConverter.ConvertToTrinket(
                        typeof(OperationResult<ScriptResults>),
                        OperationResult<ScriptResults>.SuccessfulWithResults(scriptResults),
                        treasurer,
                        tableTrinketFactory
                    );
                }
            }
            catch (Exception ex) {
                return DLLConverter.ConvertToTrinket(
                    typeof(OperationResult<ScriptResults>),
                    OperationResult<ScriptResults>.FailedWithException(ex,
                        new ScriptResults()),
                    treasurer,
                    tableTrinketFactory
                );
            }
        }

        private static Trinket ListPrinters(ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory) {
            try {
                var printerInfos = new List<Contracts.PrinterInfo>();
                // Asks WMI's Win32_Printer class for name, port, location, driver and default
                // flag; each returned row becomes one PrinterInfo.
                var results = new ManagementObjectSearcher("SELECT Name,PortName,Location,DriverName,Default FROM Win32_Printer");
                foreach (var result in results.Get()) {
                    // Null property values become empty strings, so every string field of
                    // PrinterInfo is non-null.
                    var printerName = result.Properties["Name"].Value?.ToString() ?? String.Empty;
                    var driverName = result.Properties["DriverName"].Value?.ToString() ?? String.Empty;
                    var portName = result.Properties["PortName"].Value?.ToString() ?? String.Empty;
                    var location = result.Properties["Location"].Value?.ToString() ?? String.Empty;
                    var isDefault = false;
                    // A null Default is treated as not default; otherwise the value is unboxed as
                    // bool.
                    if (result.Properties["Default"].Value != null) {
                        isDefault = (bool)result.Properties["Default"].Value;
                    }

                    var info = new Contracts.PrinterInfo {
                        PrinterName = printerName,
                        DriverName = driverName,
                        PortName = portName,
                        Location = location,
                        IsDefault = isDefault,
                    };

                    printerInfos.Add(info);
                }

                return DLLConverter.ConvertToTrinket(
                    typeof(OperationResult<Contracts.PrinterInfo[]>),
                    OperationResult<Contracts.PrinterInfo[]>.SuccessfulWithResults(printerInfos.ToArray()),
                    treasurer,
                    tableTrinketFactory
                );
            }
            catch (Exception ex) {
                // On failure an empty array is returned inside the result, so consumers still
                // receive a typed, non-null list.
                return DLLConverter.ConvertToTrinket(
                    typeof(OperationResult<Contracts.PrinterInfo[]>),
                    OperationResult<Contracts.PrinterInfo[]>.FailedWithException(ex, Array.Empty<Contracts.PrinterInfo>()),
                    treasurer,
                    tableTrinketFactory
                );
            }
        }

        /// <summary>
        /// Reads export settings from nested inputs of the image-export input, each with a default
        /// when missing or unparsable, and writes a PNG preview of the format to disk. Messages
        /// from the engine are handed back through the out parameter for Print to report.
        /// </summary>
        private Result ExportToImage(
            LabelFormatDocument btFormat,
            InputParameterDescription saveToImg,
            ITrinketSpace trinkets,
            out Messages messages
        ) {
            var outputDir = saveToImg.InputParameterDescriptions
                .GetByIdentifierOrNull("Directory")
                .GetRuntimeValueOrEmptyString(trinkets);

            var fileName = saveToImg.InputParameterDescriptions
                .GetByIdentifierOrNull("FileNameTemplate")
                .GetRuntimeValueOrEmptyString(trinkets);

            if (!int.TryParse(saveToImg.InputParameterDescriptions
                    .GetByIdentifierOrNull("Resolution")
                    .GetRuntimeValueOrEmptyString(trinkets),
                    out
                    var resolutionInt)) {
                // Any value that is not an integer, for example "high" or an empty string, gives
                // 96; "300" gives 300.
                resolutionInt = 96;
            }
            var colorDepthDefault = Seagull.BarTender.Print.ColorDepth.Depth24BitColor;
            // The connector's ColorDepth name is parsed, then cast to BarTender's enum by numeric
            // value, so both enums must keep the same underlying numbers. Enum.TryParse also
            // accepts numeric strings, including numbers with no named member.
            if (Enum.TryParse(saveToImg.InputParameterDescriptions.GetByIdentifierOrNull("ColorDepth")
                .GetRuntimeValueOrEmptyString(trinkets), out ColorDepth colorDepthString)) {
                colorDepthDefault = (Seagull.BarTender.Print.ColorDepth)colorDepthString;
            }

            var backgroundColor = Color.White;
            // Parsing uses KnownColor names such as "LightGray"; anything else leaves the
            // background white.
            if (Enum.TryParse(saveToImg.InputParameterDescriptions.GetByIdentifierOrNull("BackgroundColor")
                .GetRuntimeValueOrEmptyString(trinkets), out KnownColor knownBackgroundColor)) {
                backgroundColor = Color.FromKnownColor(knownBackgroundColor);
            }

            var overwriteOptions = Seagull.BarTender.Print.OverwriteOptions.AppendSequentialIntegerToEnd;
            // The name is parsed into the print scheduler's enum and then cast to the print API's
            // enum by number, so both must assign matching values.
            if (Enum.TryParse(saveToImg.InputParameterDescriptions.GetByIdentifierOrNull("OverwriteOptions")
                .GetRuntimeValueOrEmptyString(trinkets), out Seagull.Services.PrintScheduler.OverwriteOptions pSOverwriteOptions)) {
                overwriteOptions = (Seagull.BarTender.Print.OverwriteOptions)pSOverwriteOptions;
            }

            // Margins and border are included unless a value parses as false.
            if (!bool.TryParse(saveToImg.InputParameterDescriptions.GetByIdentifierOrNull("IncludeMargins")
                .GetRuntimeValueOrEmptyString(trinkets), out
                var includeMargins)) {
                includeMargins = true;
            }

            if (!bool.TryParse(saveToImg.InputParameterDescriptions.GetByIdentifierOrNull("IncludeBorder")
                .GetRuntimeValueOrEmptyString(trinkets), out
                var includeBorder)) {
                includeBorder = true;
            }

            var result = btFormat.ExportPrintPreviewToFile(
                outputDir,
                fileName,
                Seagull.BarTender.Print.ImageType.PNG,
                colorDepthDefault,
                new Resolution(resolutionInt),
                backgroundColor,
                overwriteOptions,
                includeMargins,
                includeBorder,
                out var localMessages);

            messages = localMessages;
            return result;
        }

        /// <summary>
        /// Copies settings from the nested inputs onto one non-text connection. FileName, Name,
        /// SQLStatement and Server are always overwritten, with an empty string when the input is
        /// missing.
        /// </summary>
        private static void ApplyDatabaseSettings(ITrinketSpace trinkets, DatabaseConnection dbFile,
            InputParameterDescription dbInput) {
            dbFile.FileName = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("FileName")
                .GetRuntimeValueOrEmptyString(trinkets);

            dbFile.Name = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("Name")
                .GetRuntimeValueOrEmptyString(trinkets);

            dbFile.SQLStatement = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("SQLStatement")
                .GetRuntimeValueOrEmptyString(trinkets);

            dbFile.Server = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("Server")
                .GetRuntimeValueOrEmptyString(trinkets);

            var userIdDescription = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("UserID");
            // UserID and password are changed only when their inputs exist, so a document's stored
            // credentials stay in place when they are omitted.
            if (userIdDescription != null) {
                dbFile.UserID = userIdDescription.GetRuntimeValueOrEmptyString(trinkets);
            }

            var passwordDescription = dbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("Password");
            if (passwordDescription != null) {
                dbFile.SetPassword(passwordDescription.GetRuntimeValueOrEmptyString(trinkets));
            }
        }

        /// <summary>
        /// Configures a TextFile connection from its input and, when inline data is supplied,
        /// writes that data to a temporary file and points the connection at it. The file name is
        /// added to createdFiles before writing so Print's finally deletes it even if writing
        /// fails.
        /// </summary>
        private static async Task ApplyTextDatabaseSettings(ITrinketSpace trinkets, TextFile textFile,
            string[] usedDatabaseFieldNames, InputParameterDescription textDbInput, List<string> createdFiles) {
            // A value that does not parse as the connector's delimitation enum falls back to
            // CustomDelimiter; a parsed value is cast by number to BarTender's enum.
            if (Enum.TryParse(textDbInput.InputParameterDescriptions.GetByIdentifierOrNull("Delimitation")
                .GetRuntimeValueOrEmptyString(trinkets), out DatabaseDelimitation delimitation)) {
                textFile.Delimitation = (DatabaseDelimitationType)delimitation;
            }
            else {
                textFile.Delimitation =
                    DatabaseDelimitationType.CustomDelimiter;
            }

            // A missing input or null runtime value gives ";" as the delimiter.
            textFile.FieldDelimiter = textDbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("FieldDelimiter")
                ?.RuntimeValue?.GetRuntimeValue(trinkets) ?? ";";

            // This file name stays in effect only if no inline data follows; otherwise it is
            // replaced by the temporary file below.
            textFile.FileName = textDbInput.InputParameterDescriptions
                .GetByIdentifierOrNull("FileName")
                .GetRuntimeValueOrEmptyString(trinkets);

            if (int.TryParse(
                    textDbInput.InputParameterDescriptions.GetByIdentifierOrNull("NumberOfFields")
                        .GetRuntimeValueOrEmptyString(trinkets), out var numberOfFields)) {
                textFile.NumberOfFields = numberOfFields;
            }

            if (bool.TryParse(
                    textDbInput.InputParameterDescriptions.GetByIdentifierOrNull("UseFieldNamesFromFirstRecord")
                        .GetRuntimeValueOrEmptyString(trinkets), out var useFieldNamesFromFirstRecord)) {
                textFile.UseFieldNamesFromFirstRecord = useFieldNamesFromFirstRecord;
            }

            var textDatabaseField = textDbInput.InputParameterDescriptions.GetByIdentifierOrNull("ftiA44B7118A17B481492DC9CABF93C3C8B");
            // Without a defined data input the connection keeps the file set above and nothing is
            // written.
            if (textDatabaseField == null || textDatabaseField.RuntimeValue.Mode == RuntimeMode.NotDefined) {
                return;
            }

            var delimiter = textFile.FieldDelimiter;
            // Delimiter used for writing: comma for the XML-schema and zero-stripping kinds, tab
            // for TabDelimited, and FieldDelimiter for CustomDelimiter. Any other delimitation
            // throws, which Print catches and reports as a failure.
            switch (textFile.Delimitation) {
                case DatabaseDelimitationType.FileWithXMLSchema:
                case DatabaseDelimitationType.FileWithLeadingZeroStripping:
                case DatabaseDelimitationType.FileWithTrailingZeroStripping:
                    delimiter = ",";
                    break;
                case DatabaseDelimitationType.TabDelimited:
                    delimiter = "\t";
                    break;
                case DatabaseDelimitationType.CustomDelimiter:
                    // delimiter is what we have in textFile.FieldDelimiter  
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // No extension is added; the GUID alone gives the file its name within the temp
            // directory.
            var tempDataFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            createdFiles.Add(tempDataFile);

            textFile.FileName = tempDataFile;

            // The writer is disposed when the method returns, which flushes the data before Print
            // goes on to use the connection.
            using var tempFile =
                new StreamWriter(File.OpenWrite(tempDataFile));

            // The header holds the last dot-separated part of each used field name, e.g.
            // "Orders.Customer" becomes Customer. For the XML-schema and leading-zero kinds each
            // name is wrapped in double quotes; trailing-zero stripping leaves names unquoted. The
            // names come from all connections of the format, not only this one.
            if (textFile.UseFieldNamesFromFirstRecord) {
                var usedDatabaseFieldNamesLine = usedDatabaseFieldNames.Select(
                    s => textFile.Delimitation == DatabaseDelimitationType.FileWithXMLSchema
                         || textFile.Delimitation == DatabaseDelimitationType.FileWithLeadingZeroStripping
                        ? "\"" + s.Split('.').Last() + "\""
                        : s.Split('.').Last()
                );
                tempFile.WriteLine(string.Join(delimiter, usedDatabaseFieldNamesLine));
            }

            if (textDatabaseField.RuntimeValue.Mode == RuntimeMode.DynamicTable) {
                // The mapping expression's surrounding braces are trimmed to get the trinket name,
                // so "{Orders}" reads the trinket Orders. A trinket that is not a table writes no
                // data rows.
                var trinket = await trinkets.Read(textDatabaseField.RuntimeValue.MappingExpression.Trim('{', '}'));
                if (trinket is TableTrinket tableTrinket) {
                    var ttr = await tableTrinket.GetReader();
                    while (await ttr.Read()) {
                        // Each table row becomes one line; cells that are not StringTrinket become
                        // empty strings, and quoting follows the same rule as the header.
                        var valuesLine = ttr.Trinkets.Select(t => {
                            return textFile.Delimitation == DatabaseDelimitationType.FileWithXMLSchema
                                   || textFile.Delimitation == DatabaseDelimitationType.FileWithLeadingZeroStripping
                                ? "\"" + ((t as StringTrinket)?.Value ?? string.Empty) + "\""
                                : (t as StringTrinket)?.Value ?? string.Empty;
                        });
                        tempFile.WriteLine(string.Join(delimiter, valuesLine));
                    }
                }
            }
            else if (textDatabaseField.RuntimeValue.Mode == RuntimeMode.Static) {
                // A static value writes exactly one line, built from the nested descriptions'
                // values in order and joined with the delimiter, without quoting.
                var valuesLine = textDatabaseField.InputParameterDescriptions.Select(
                    ipd => ipd.RuntimeValue.GetRuntimeValue(trinkets)
                );
                tempFile.WriteLine(string.Join(delimiter, valuesLine));
            }
        }

        /// <summary>
        /// Created on first read and cached in metadataService for later reads.
        /// </summary>
        public IApiConnectorMetadataService MetadataService =>
            this.metadataService ?? (this.metadataService = new BarTenderMetadataService());
    }
}

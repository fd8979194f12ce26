// Stand-in for the BarTender print SDK (Seagull.BarTender.Print). The real engine drives printers
// through BarTender; this one opens stand-in documents, records every print job in
// Engine.PrintedJobs and renders blank print previews.
//
// A stand-in document (.btw) is XML:
//   <Document Printer="Label Printer" Password="" Pages="1" Width="4" Height="3" SupportsIdenticalCopies="true">
//     <SubString Name="Name" Type="Prompted">default value</SubString>
//     <SubString Name="Orders.Customer" Type="Database" />
//     <Database Name="Orders" Type="TextFile" FileName="orders.txt" Delimitation="CustomDelimiter"
//               FieldDelimiter=";" NumberOfFields="2" UseFieldNamesFromFirstRecord="true" />
//   </Document>
// Width and Height are in inches; the Database substrings are the document's used database fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Seagull.BarTender.Print.Database;

namespace Seagull.BarTender.Print
{
    public enum Result
    {
        Success,
        Failure,
        FailureMessagesAvailable
    }

    public enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }

    public enum SubstringType
    {
        Prompted,
        Database
    }

    public enum SaveOptions
    {
        DoNotSaveChanges
    }

    public enum XMLSourceType
    {
        String,
        File
    }

    public enum ImageType
    {
        JPEG = 0,
        TIFF = 1,
        GIF = 2,
        PNG = 3,
        BMP = 29
    }

    /// <summary>
    /// The values match the print scheduler's ColorDepth, with 3 unused.
    /// </summary>
    public enum ColorDepth
    {
        Mono = 0,
        Depth16Color = 1,
        Depth256Color = 2,
        Depth24BitColor = 4
    }

    /// <summary>
    /// What to do when an exported file exists. 1 and 2 match the print scheduler's values.
    /// </summary>
    public enum OverwriteOptions
    {
        DoNotOverwrite = 1,
        Overwrite = 2,
        AppendSequentialIntegerToEnd = 3
    }

    public class PrintEngineException : Exception
    {
        public PrintEngineException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the BarTender edition does not allow an operation.
    /// </summary>
    public class LicenseException : PrintEngineException
    {
        public LicenseException(string message) : base(message)
        {
        }
    }

    public class Message
    {
        internal Message(MessageSeverity severity, int id, string category, string text)
        {
            Severity = severity;
            ID = id;
            Category = category;
            Text = text;
        }

        public MessageSeverity Severity { get; }

        public int ID { get; }

        public string Category { get; }

        public string Text { get; }
    }

    public class Messages : IEnumerable<Message>
    {
        private readonly List<Message> _messages = new List<Message>();

        public int Count => _messages.Count;

        internal void Add(MessageSeverity severity, int id, string category, string text)
        {
            _messages.Add(new Message(severity, id, category, text));
        }

        public IEnumerator<Message> GetEnumerator() => _messages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Resolution
    {
        public Resolution(int dpi)
        {
            DPI = dpi;
        }

        public int DPI { get; }
    }

    /// <summary>
    /// A print job as the stand-in engine recorded it.
    /// </summary>
    public class PrintJob
    {
        public string DocumentFileName { get; internal set; }

        public string PrinterName { get; internal set; }

        public string JobName { get; internal set; }

        public int IdenticalCopies { get; internal set; }

        /// <summary>
        /// Every substring of the document with the value it printed with.
        /// </summary>
        public IDictionary<string, string> SubStrings { get; internal set; }

        /// <summary>
        /// The lines of the document's text databases, read when the job printed.
        /// </summary>
        public IList<string> DatabaseRecords { get; internal set; }
    }

    public class SubString
    {
        internal SubString(string name, SubstringType type, string value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; }

        public SubstringType Type { get; }

        public string Value { get; set; }
    }

    public class SubStrings : IEnumerable<SubString>
    {
        private readonly List<SubString> _subStrings;

        internal SubStrings(IEnumerable<SubString> subStrings)
        {
            _subStrings = subStrings.ToList();
        }

        public SubString this[string name]
        {
            get
            {
                return _subStrings.FirstOrDefault(s => s.Name == name)
                    ?? throw new PrintEngineException($"The document has no substring named '{name}'.");
            }
        }

        public IEnumerator<SubString> GetEnumerator() => _subStrings.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PrintSetup
    {
        public string PrinterName { get; set; }

        public bool SupportsIdenticalCopies { get; internal set; }

        public int IdenticalCopiesOfLabel { get; set; } = 1;
    }

    public class LabelFormatDocument
    {
        private readonly Engine _engine;
        private readonly XElement _root;
        private bool _closed;

        internal LabelFormatDocument(Engine engine, string fileName, XElement root)
        {
            _engine = engine;
            _root = root;
            FileName = fileName;
            SubStrings = new SubStrings(root.Elements("SubString").Select(e => new SubString(
                (string)e.Attribute("Name"),
                Enum.TryParse((string)e.Attribute("Type"), out SubstringType type) ? type : SubstringType.Prompted,
                e.Value)));
            DatabaseConnections = new DatabaseConnections(
                root.Elements("Database").Select(e => (string)e.Attribute("Type") == nameof(DatabaseType.TextFile)
                    ? new TextFile(e)
                    : new DatabaseConnection(e) { Type = Enum.TryParse((string)e.Attribute("Type"), out DatabaseType t) ? t : DatabaseType.Unknown }),
                SubStrings.Where(s => s.Type == SubstringType.Database).Select(s => s.Name).ToArray());
            PrintSetup = new PrintSetup
            {
                PrinterName = (string)root.Attribute("Printer") ?? string.Empty,
                SupportsIdenticalCopies = (bool?)root.Attribute("SupportsIdenticalCopies") ?? true
            };
        }

        public string FileName { get; }

        public SubStrings SubStrings { get; }

        public DatabaseConnections DatabaseConnections { get; }

        public PrintSetup PrintSetup { get; }

        /// <summary>
        /// Prints the document: reads its text databases and records the job.
        /// </summary>
        public Result Print(string printJobName, out Messages messages)
        {
            CheckOpen();
            messages = new Messages();
            var records = new List<string>();
            foreach (var textFile in DatabaseConnections.OfType<TextFile>().Where(t => !string.IsNullOrEmpty(t.FileName)))
            {
                if (!File.Exists(textFile.FileName))
                {
                    messages.Add(MessageSeverity.Error, 3201, "Database", $"The text database '{textFile.FileName}' was not found.");
                    return Result.FailureMessagesAvailable;
                }
                records.AddRange(File.ReadAllLines(textFile.FileName));
            }

            var copies = PrintSetup.SupportsIdenticalCopies ? PrintSetup.IdenticalCopiesOfLabel : 1;
            _engine.Record(new PrintJob
            {
                DocumentFileName = FileName,
                PrinterName = PrintSetup.PrinterName,
                JobName = printJobName ?? string.Empty,
                IdenticalCopies = copies,
                SubStrings = SubStrings.ToDictionary(s => s.Name, s => s.Value),
                DatabaseRecords = records
            });
            messages.Add(MessageSeverity.Information, 0, "Print", $"Printed {copies} label(s) of '{Path.GetFileName(FileName)}' on '{PrintSetup.PrinterName}'.");
            return Result.Success;
        }

        /// <summary>
        /// Writes one blank image per page, named by the template with %PageNumber% replaced; the
        /// image is always 24-bit whatever the colour depth asked for.
        /// </summary>
        public Result ExportPrintPreviewToFile(string directory, string fileNameTemplate, ImageType imageType, ColorDepth colorDepth,
            Resolution resolution, Color backgroundColor, OverwriteOptions overwriteOptions, bool includeMargins, bool includeBorder,
            out Messages messages)
        {
            CheckOpen();
            messages = new Messages();
            var pages = (int?)_root.Attribute("Pages") ?? 1;
            // includeMargins is ignored in this stub, so each image is exactly Width by Height
            // inches at the given DPI (4 by 3 inches at 200 DPI gives 800 by 600 pixels), whereas
            // BarTender enlarges the preview with the label's margins when it is true.
            var width = (int)(((double?)_root.Attribute("Width") ?? 4) * resolution.DPI);
            var height = (int)(((double?)_root.Attribute("Height") ?? 3) * resolution.DPI);
            Directory.CreateDirectory(directory);
            for (var page = 1; page <= pages; page++)
            {
                var path = Path.Combine(directory, fileNameTemplate.Replace("%PageNumber%", page.ToString()));
                if (File.Exists(path) && overwriteOptions != OverwriteOptions.Overwrite)
                {
                    if (overwriteOptions == OverwriteOptions.DoNotOverwrite)
                    {
                        messages.Add(MessageSeverity.Error, 3301, "Export", $"The file '{path}' exists.");
                        return Result.FailureMessagesAvailable;
                    }
                    var stem = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
                    var n = 1;
                    while (File.Exists(path = stem + "_" + n + Path.GetExtension(path)))
                    {
                        n++;
                    }
                }
                using (var bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1)))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    bitmap.SetResolution(resolution.DPI, resolution.DPI);
                    graphics.Clear(backgroundColor);
                    if (includeBorder)
                    {
                        graphics.DrawRectangle(Pens.Black, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                    }
                    bitmap.Save(path, FormatOf(imageType));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// The stub ignores saveOptions and only marks the document closed, so later Print and
        /// ExportPrintPreviewToFile calls throw; nothing is written back to the file.
        /// </summary>
        public void Close(SaveOptions saveOptions)
        {
            _closed = true;
        }

        private void CheckOpen()
        {
            if (_closed)
            {
                throw new PrintEngineException("The document is closed.");
            }
            _engine.CheckStarted();
        }

        private static ImageFormat FormatOf(ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.JPEG: return ImageFormat.Jpeg;
                case ImageType.TIFF: return ImageFormat.Tiff;
                case ImageType.GIF: return ImageFormat.Gif;
                case ImageType.BMP: return ImageFormat.Bmp;
                default: return ImageFormat.Png;
            }
        }
    }

    public class Documents
    {
        private readonly Engine _engine;

        internal Documents(Engine engine)
        {
            _engine = engine;
        }

        public LabelFormatDocument Open(string fileName)
        {
            return Open(fileName, null, null);
        }

        public LabelFormatDocument Open(string fileName, string password)
        {
            return Open(fileName, password, null);
        }

        /// <summary>
        /// Opens a stand-in document; a given printer replaces the document's own.
        /// </summary>
        public LabelFormatDocument Open(string fileName, string password, string printerName)
        {
            _engine.CheckStarted();
            if (!File.Exists(fileName))
            {
                throw new PrintEngineException($"The document '{fileName}' was not found.");
            }
            XElement root;
            try
            {
                root = XElement.Load(fileName);
            }
            catch (Exception ex)
            {
                throw new PrintEngineException($"'{fileName}' is not a document this engine can open: {ex.Message}");
            }
            var documentPassword = (string)root.Attribute("Password");
            if (!string.IsNullOrEmpty(documentPassword) && documentPassword != password)
            {
                throw new PrintEngineException(string.IsNullOrEmpty(password)
                    ? $"The document '{fileName}' requires a password."
                    : $"The password for the document '{fileName}' is incorrect.");
            }
            var document = new LabelFormatDocument(_engine, fileName, root);
            if (!string.IsNullOrEmpty(printerName))
            {
                document.PrintSetup.PrinterName = printerName;
            }
            return document;
        }
    }

    public class Engine : IDisposable
    {
        private static readonly List<PrintJob> Jobs = new List<PrintJob>();
        private bool _started;

        public Engine(bool start)
        {
            Documents = new Documents(this);
            if (start)
            {
                Start();
            }
        }

        /// <summary>
        /// Every job printed by a stand-in engine of this process, oldest first.
        /// </summary>
        public static IList<PrintJob> PrintedJobs
        {
            get
            {
                lock (Jobs)
                {
                    return Jobs.ToList();
                }
            }
        }

        public Documents Documents { get; }

        /// <summary>
        /// Start only sets a flag that Documents.Open, Print, ExportPrintPreviewToFile and
        /// XMLScript check, and Stop and Dispose only clear it; unlike the real engine, no
        /// BarTender process is launched or shut down.
        /// </summary>
        public void Start()
        {
            _started = true;
        }

        public void Stop()
        {
            _started = false;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Runs a BTXML script (from a string or a file) and returns its XML response. The stand-in
        /// runs Print commands: &lt;Format&gt; names the document, &lt;PrintSetup&gt; may give
        /// Printer and IdenticalCopiesOfLabel, &lt;NamedSubString Name=".."&gt;&lt;Value&gt; sets
        /// substrings, and the Print element's JobName attribute names the job.
        /// </summary>
        public string XMLScript(string script, XMLSourceType sourceType, out Messages messages)
        {
            CheckStarted();
            var allMessages = new Messages();
            var root = sourceType == XMLSourceType.File ? XElement.Load(script) : XElement.Parse(script);
            var response = new XElement("Response");
            foreach (var command in root.Elements("Command"))
            {
                var commandResponse = new XElement("Command", new XAttribute("Name", (string)command.Attribute("Name") ?? string.Empty));
                foreach (var action in command.Elements())
                {
                    // An action other than Print only adds warning 3401 and is skipped in this
                    // stub, whereas BarTender carries out the other BTXML actions as well.
                    if (action.Name != "Print")
                    {
                        allMessages.Add(MessageSeverity.Warning, 3401, "BTXML", $"The command '{action.Name}' is not run by the stand-in engine.");
                        continue;
                    }
                    var format = (string)action.Element("Format");
                    var result = Result.Failure;
                    try
                    {
                        var setup = action.Element("PrintSetup");
                        var document = Documents.Open(format, (string)action.Element("Format")?.Attribute("Password"), (string)setup?.Element("Printer"));
                        foreach (var named in action.Elements("NamedSubString"))
                        {
                            document.SubStrings[(string)named.Attribute("Name")].Value = (string)named.Element("Value") ?? string.Empty;
                        }
                        if (setup?.Element("IdenticalCopiesOfLabel") != null)
                        {
                            document.PrintSetup.IdenticalCopiesOfLabel = (int)setup.Element("IdenticalCopiesOfLabel");
                        }
                        result = document.Print((string)action.Attribute("JobName"), out var printMessages);
                        foreach (var message in printMessages)
                        {
                            allMessages.Add(message.Severity, message.ID, message.Category, message.Text);
                        }
                        document.Close(SaveOptions.DoNotSaveChanges);
                    }
                    catch (PrintEngineException ex)
                    {
                        allMessages.Add(MessageSeverity.Error, 3402, "BTXML", ex.Message);
                    }
                    commandResponse.Add(new XElement("Print", new XElement("Format", format), new XElement("Result", result)));
                }
                response.Add(commandResponse);
            }
            response.Add(new XElement("Messages", allMessages.Select(m => new XElement("Message",
                new XAttribute("Severity", m.Severity), new XAttribute("ID", m.ID), new XAttribute("Category", m.Category), m.Text))));
            messages = allMessages;
            return new XElement("XMLScript", new XAttribute("Version", (string)root.Attribute("Version") ?? "2.0"), response).ToString();
        }

        internal void CheckStarted()
        {
            if (!_started)
            {
                throw new PrintEngineException("The print engine is not started.");
            }
        }

        internal void Record(PrintJob job)
        {
            lock (Jobs)
            {
                Jobs.Add(job);
            }
        }
    }
}

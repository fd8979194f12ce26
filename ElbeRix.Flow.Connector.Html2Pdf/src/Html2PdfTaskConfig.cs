using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ElbeRix.Framework.DotNet;
using HtmlAgilityPack;
using PdfSharp;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
    /// <summary>
    /// The stored settings of one Html2Pdf step. Margins, sizes and page ranges are text because they
    /// may be templates; ParseIntegerSettings turns them into the *AsInt values once they are resolved.
    /// </summary>
    public class Html2PdfTaskConfig
    {
        /// <summary>Version 2 has an operation mode and a prepend PDF; older settings are migrated.</summary>
        [XmlAttribute("version")]
        public int TaskConfigVersion { get; set; } = 2;

        public Html2PdfOperationMode OperationMode { get; set; } = Html2PdfOperationMode.Design;
        public bool IsReversible { get; set; } = true;
        public string FileName { get; set; } = string.Empty;
        public string Html { get; set; } = string.Empty;
        public string Stylesheet { get; set; } = string.Empty;
        public string ImageScript { get; set; } = string.Empty;
        public bool EnableLegacyTags { get; set; }

        public PageSize PageSize { get; set; } = PageSize.A4;
        public PageOrientation PageOrientation { get; set; } = PageOrientation.Portrait;
        public string MarginTop { get; set; } = "72";
        public string MarginLeft { get; set; } = "72";
        public string MarginRight { get; set; } = "72";
        public string MarginBottom { get; set; } = "72";
        public bool ManualPageLayout { get; set; }
        public string ManualXSize { get; set; } = string.Empty;
        public string ManualYSize { get; set; } = string.Empty;

        public bool EnablePrependPdf { get; set; }
        public string PrependRecScript { get; set; } = string.Empty;
        public bool PrependUseAllPages { get; set; } = true;
        public string PrependStartPage { get; set; } = string.Empty;
        public string PrependEndPage { get; set; } = string.Empty;

        public bool EnableAppendPdf { get; set; }
        public string AppendRecScript { get; set; } = string.Empty;
        public bool AppendUseAllPages { get; set; } = true;
        public string AppendStartPage { get; set; } = string.Empty;
        public string AppendEndPage { get; set; } = string.Empty;

        // Values set by ParseIntegerSettings.
        [XmlIgnore] public int MarginTopAsInt { get; private set; }
        [XmlIgnore] public int MarginLeftAsInt { get; private set; }
        [XmlIgnore] public int MarginRightAsInt { get; private set; }
        [XmlIgnore] public int MarginBottomAsInt { get; private set; }
        [XmlIgnore] public int ManualXSizeAsInt { get; private set; }
        [XmlIgnore] public int ManualYSizeAsInt { get; private set; }
        [XmlIgnore] public int PrependStartPageAsInt { get; private set; }
        [XmlIgnore] public int PrependEndPageAsInt { get; private set; }
        [XmlIgnore] public int AppendStartPageAsInt { get; private set; }
        [XmlIgnore] public int AppendEndPageAsInt { get; private set; }

        // Runtime inputs read by the task from its parameters.
        [XmlIgnore] internal List<FileProvider> ImagesData { get; set; }
        [XmlIgnore] internal FileProvider PrependPdfFile { get; set; }
        [XmlIgnore] internal FileProvider AppendPdfFile { get; set; }

        /// <summary>Nothing to produce: no HTML to render and no PDF to merge.</summary>
        [XmlIgnore]
        public bool IsEmpty => string.IsNullOrWhiteSpace(Html) && string.IsNullOrWhiteSpace(PrependRecScript) && string.IsNullOrWhiteSpace(AppendRecScript);

        /// <summary>
        /// Parses the margins, the manual size and the page ranges. Margins must be numbers; the
        /// others may be empty (read as 0: no manual size, first or last page).
        /// </summary>
        public bool ParseIntegerSettings(out string error)
        {
            error = null;
            MarginTopAsInt = Parse(MarginTop, "Top margin", false, ref error);
            MarginLeftAsInt = Parse(MarginLeft, "Left margin", false, ref error);
            MarginRightAsInt = Parse(MarginRight, "Right margin", false, ref error);
            MarginBottomAsInt = Parse(MarginBottom, "Bottom margin", false, ref error);
            ManualXSizeAsInt = Parse(ManualXSize, "Page width", true, ref error);
            ManualYSizeAsInt = Parse(ManualYSize, "Page height", true, ref error);
            PrependStartPageAsInt = Parse(PrependStartPage, "Prepend start page", true, ref error);
            PrependEndPageAsInt = Parse(PrependEndPage, "Prepend end page", true, ref error);
            AppendStartPageAsInt = Parse(AppendStartPage, "Append start page", true, ref error);
            AppendEndPageAsInt = Parse(AppendEndPage, "Append end page", true, ref error);
            return error == null;
        }

        private static int Parse(string text, string name, bool mayBeEmpty, ref string error)
        {
            if (mayBeEmpty && string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            if (int.TryParse(text?.Trim(), out var value))
            {
                return value;
            }
            error = error ?? $"{name} must be a whole number, not '{text}'.";
            return 0;
        }

        public HtmlDocument LoadHtmlDocument()
        {
            var document = new HtmlDocument();
            document.LoadHtml(Html ?? string.Empty);
            return document;
        }

        /// <summary>A copy of the stored settings (runtime inputs are not copied).</summary>
        public Html2PdfTaskConfig Copy()
        {
            var writer = new StringWriter();
            XmlSerializerFactory<Html2PdfTaskConfig>.Serialize(writer, this);
            return XmlSerializerFactory<Html2PdfTaskConfig>.Deserialize(new StringReader(writer.ToString()));
        }
    }
}

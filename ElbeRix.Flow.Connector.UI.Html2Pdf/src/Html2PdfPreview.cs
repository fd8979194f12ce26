using System;
using System.Diagnostics;
using ElbeRix.Flow.Connector.Html2Pdf;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using PdfSharp.Pdf;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf
{
    /// <summary>
    /// Class to create a preview list.
    /// </summary>
    public static class Html2PdfPreview
    {
        #region public static
        /// <summary>
        /// Generates a preview of the PDF defined in the config to teh file path specified in storage.
        /// Opens the file afterwards.
        /// </summary>
        /// <param name="connector">The module.</param>
        /// <param name="taskConfig">The task configuration.</param>
        /// <param name="errorMessage">Out: Error message if the preview could not be created</param>
        /// <returns>
        /// False: The integer settings could not be parsed or an exception occured
        /// </returns>
        public static bool PreviewPdf(Html2PdfConnector connector, Html2PdfTaskConfig taskConfig, out string errorMessage)
        {
            Html2PdfConfig config = connector.Html2PdfConnectorParameters;
            errorMessage = string.Empty;
            PdfDocument doc = new PdfDocument();
            string settingParsingErrorMsg;
            // Any parsing failure is reported as a dynamic margin problem, and the parser's own
            // message is discarded.
            if (!taskConfig.ParseIntegerSettings(out settingParsingErrorMsg))
            {
                errorMessage = "Preview does not work when using dynamic page margins.";
                return false;
            }

            Html2PdfExecutor executor = new Html2PdfExecutor(config, taskConfig);

            // Every preview reuses one fixed file name, so the new preview replaces the previous
            // one.
            string filePath = connector.Storage.GetAbsolutPath("preview.pdf");

            try
            {
                if (connector.Storage.Exists(filePath))
                {
                    connector.Storage.Delete(filePath);
                }
                // No variable values are supplied, so the preview is rendered from the static
                // configuration alone.
                foreach (var page in executor.CreatePdfFromHtml(null).Pages)
                {
                    doc.AddPage(page);
                }
                doc.Save(filePath);
                // The saved file is opened with its default associated application; a failure to
                // launch also counts as a failed preview.
                Process.Start(filePath);
            }
            catch (Exception)
            {
                // The exception detail is dropped and the caller only gets this generic message.
                errorMessage = "Failed to create preview.";
                return false;
            }
            return true;
        }
        #endregion
    }
}

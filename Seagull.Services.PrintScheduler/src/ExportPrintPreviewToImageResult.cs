namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// A Print Scheduler script action request result for exporting a print preview image.
    /// </summary>
    public class ExportPrintPreviewToImageResult : PrintActionResult
    {
        /// <summary>
        /// Gets or sets the number of previews that are exported.
        /// </summary>
        public int NumberOfPreviews { get; set; }
        
    }
}

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Represents the result of a task that exports an image
    /// </summary>
    public class ExportDocumentToImageResult : PrintSchedulerResults
    {
    }
}

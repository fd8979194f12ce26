namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Represents the result of a task that executes a BtXML passed from Print service.
    /// </summary>
    public class BtXmlResult : PrintSchedulerResults
    {
        /// <summary>
        /// XML instruction response retrieved from BarTender after task execution.
        /// </summary>
        public string XmlResponse { get; set; }
    }
}

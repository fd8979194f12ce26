namespace Elberix.Connector.Shared.Execution
{
    /// <summary>Where in which workflow the step runs that a connector service is asked to execute.</summary>
    public class WorkflowDetails
    {
        public string StepIdentifier { get; set; }
        public string StepName { get; set; }
        public string WorkflowId { get; set; }
        public string WorkflowVersion { get; set; }
    }
}

/*
 * Carries a publish message with a serialized workflow, its serialized connector task collection
 * and its designer workflow header as one data contract.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectPublication
    {
        public string PublishMessage { get; set; }
        public string SerializedConnectorTaskCollection { get; set; }
        public string SerializedWorkflow { get; set; }
        public SharedDesignerWorkflowHeader WorkflowHeader { get; set; }
    }
}

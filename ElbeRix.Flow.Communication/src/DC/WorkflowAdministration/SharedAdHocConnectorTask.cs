/*
 * Carries a connector task with its designer label, packed task and packed arguments, plus the
 * workflow Guid and version.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedAdHocConnectorTask
    {
        public string DesignerLabel { get; set; }
        public PackedContent PackedArguments { get; set; }
        public PackedContent PackedConnectorTask { get; set; }
        public Guid WorkflowId { get; set; }
        public Guid WorkflowVersion { get; set; }
    }
}

using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalWorkflow
    {
        public string Name { get; set; }
        public string WorkflowTemplate { get; set; }
        public ServerObjectType WorkflowType { get; set; }
        public string InputTableName { get; set; }
        public List<object> InputVariables { get; set; }
        public string OutputVariable { get; set; }
        public Guid SittingKey { get; set; }
    }
}

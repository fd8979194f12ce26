using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalWorkflow
    {
        public string Name { get; set; }
        public SharedPortalWorkflowTemplate WorkflowTemplate { get; set; }
        public ServerObjectType WorkflowType { get; set; }
        public string InputTableName { get; set; }
        public List<SharedPortalVariable> InputVariables { get; set; }
        public string OutputVariable { get; set; }
        public Guid SittingKey { get; set; }
    }

    /// <summary>The workflow a portal asks the server to create for it.</summary>
    public enum SharedPortalWorkflowTemplate
    {
        CreateReadUpdateDelete,
        DataSource,
        DataSourceWithPagingAndFiltering
    }

    /// <summary>A variable the portal names for a new workflow: a table and its columns (Children).</summary>
    public class SharedPortalVariable
    {
        public string Name { get; set; }
        public List<SharedPortalVariable> Children { get; set; } = new List<SharedPortalVariable>();
    }
}

/*
 * Abstract base that holds the portal workflow model for templates rendering input and output
 * variables as strings; construction rejects a null model.
 */
using System;

namespace ElbeRix.Flow.Server.Services.Portal.Templates
{
    public abstract class BaseWorkflowTemplate
    {
        protected Communication.DC.Portal.SharedPortalWorkflow WorkflowModel;

        public abstract string CreateInputVariables();

        public abstract string CreateOutputVariable();

        protected BaseWorkflowTemplate(Communication.DC.Portal.SharedPortalWorkflow workflowModel)
        {
            WorkflowModel = workflowModel ?? throw new ArgumentNullException(nameof(workflowModel));
        }
    }
}

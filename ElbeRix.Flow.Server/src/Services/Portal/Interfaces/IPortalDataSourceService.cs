/*
 * Lets the portal treat workflows as data sources. It reads a workflow's data source configuration
 * and lists workflows as tree items in a language. It fetches a workflow's output for a sitting
 * key, either as a response object or as a stream, and gives the field names of an output
 * variable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Server.Services.Models;

namespace ElbeRix.Flow.Server.Services.Portal.Interfaces
{
    public interface IPortalDataSourceService
    {
        SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(System.Guid workflowIdentifier);

        IEnumerable<WorkflowTreeItem> GetDataSourceWorkflowItems(string language, bool includeDataSourceItems);

        IEnumerable<WorkflowTreeItem> GetDataSourceWorkflowList(string language);

        Task<SharedDataSourceWorkflowResponse> GetWorkflowDataAsync(System.Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest);

        Task<WorkflowOutputResponse> GetWorkflowDataAsStreamAsync(System.Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest);

        IEnumerable<string> GetWorkflowDataFieldNames(System.Guid workflowIdentifier, string outputVariableName);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>Cached management UI of a connector configuration, as the Studio stores it.</summary>
    /// <summary>A running process: its workflow version, participants and owner.</summary>
    /// <summary>One executed task, counted for the per-task licence.</summary>
    /// <summary>A failed log-in attempt, kept for the lock-out rules.</summary>
    /// <summary>The last number handed out for an application short name.</summary>
    /// <summary>A connector configuration as the server stores it.</summary>
    /// <summary>A queued server event and its processing state.</summary>
    /// <summary>The output variables a workflow needs for its predefined input or output type.</summary>
    /// <summary>Paged and filtered data source workflows report the total row count in "TotalCount".</summary>
    public static class SharedWorkflowTypeExtensions
    {
        public static IEnumerable<string> OutputVariableCollectionErrors(this SharedPredefinedWorkflowInput input, WorkflowVariableCollection outputs)
        {
            if ((input == SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering || input == SharedPredefinedWorkflowInput.DataSourceWithPagingAndFilteringWorkflow)
                && outputs?.ContainsVariable("TotalCount") != true)
                yield return "A data source workflow with paging and filtering needs the output variable 'TotalCount'.";
        }

        /// <summary>A stream output is read from the output variables "Data", "FileType" and "FileName".</summary>
        public static IEnumerable<string> OutputVariableCollectionErrors(this SharedWorkflowOutputType outputType, WorkflowVariableCollection outputs)
        {
            if (outputType != SharedWorkflowOutputType.Stream) yield break;
            foreach (var name in new[] { "Data", "FileType", "FileName" })
            {
                if (outputs?.ContainsVariable(name) != true)
                    yield return $"A workflow with stream output needs the output variable '{name}'.";
            }
        }
    }
}

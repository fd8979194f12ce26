/*
 * Lists the kinds of server object; many names alias an earlier member, so Root, User, Flow and
 * WorkflowPortal all equal Workflow.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>Kind of a server object. Names used by callers for the same kind are aliases.</summary>
    public enum ServerObjectType
    {
        Workflow,
        Root = Workflow,
        User = Workflow,
        Flow = Workflow,
        WorkflowPortal = Workflow,
        /// <summary>
        /// Machine has the value 1 and its aliases share it. Numbering continues from the last
        /// distinct member, so Fragment is 2.
        /// </summary>
        Machine,
        MachineWorkflow = Machine,
        MachineFlow = Machine,
        MachineController = Machine,
        WorkflowIntegration = Machine,
        Fragment,
        FlowFragment = Fragment,
        Subworkflow,
        SubWorkflow = Subworkflow,
        Library,
        MenuFlow,
        Form,
        ConnectorService,
        State,
        Procedure,
        Inclusion,
        Intern,
        System,
        VersionedWorkflow,
        WorkflowMenuItem,
        ProcessCase
    }
}

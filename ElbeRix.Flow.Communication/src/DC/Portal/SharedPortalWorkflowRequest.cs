using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    /// <summary>
    /// Asks for a login's workflow list in a language; each flag selects one kind of entry to
    /// include: user, machine, data source or paged data source workflows, or menus.
    /// </summary>
    public class SharedPortalWorkflowRequest
    {
        public bool DataSourceWithPagingAndFilteringWorkflow { get; set; }
        public bool DataSourceWorkflows { get; set; }
        public string Language { get; set; }
        public string Login { get; set; }
        public bool MachineWorkflow { get; set; }
        public bool Menu { get; set; }
        public bool UserWorkflow { get; set; }
    }
}

/*
 * Node of a workflow tree for the portal, nesting further nodes in Children; its flags mark the
 * node's kind, mirroring the kind flags of a portal workflow request, and whether it is published.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Flow
{
    public class WorkflowTreeItem
    {
        public List<WorkflowTreeItem> Children { get; set; }
        public string Id { get; set; }
        public bool IsDataSourceWithPagingAndFilteringWorkflow { get; set; }
        public bool IsDataSourceWorkflow { get; set; }
        public bool IsMachineWorkflow { get; set; }
        public bool IsMenu { get; set; }
        public bool IsPublished { get; set; }
        public bool IsUserWorkflow { get; set; }
        public string Name { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
    }
}

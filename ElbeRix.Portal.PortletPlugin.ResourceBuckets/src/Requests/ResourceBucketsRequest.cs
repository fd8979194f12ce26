using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Requests
{
    /// <summary>
    /// Property names are the wire contract for this POST route, so renaming one means a client
    /// sending the old name leaves that property at its default.
    /// </summary>
    [Route("/plugins/resourceBuckets", "POST")]
    public class ResourceBucketsRequest
    {
        public Int32 PortletId { get; set; }

        /// <summary>
        /// Type of data source.
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Tasks, resources and assignments each carry their own query id, workflow id and output
        /// variable.
        /// </summary>
        public Guid TasksQueryId { get; set; }

        public Guid ResourcesQueryId { get; set; }

        public Guid AssignmentsQueryId { get; set; }

        public String TasksOutputVariable { get; set; }

        public String ResourcesOutputVariable { get; set; }

        public String AssignmentsOutputVariable { get; set; }

        /// <summary>
        /// The id of the workflow that contains the query.
        /// </summary>
        public Guid TasksWorkflowId { get; set; }

        /// <summary>
        /// The id of the workflow that contains the query.
        /// </summary>
        public Guid ResourcesWorkflowId { get; set; }


        public Guid AssignmentsWorkflowId { get; set; }

        public String BucketsMode { get; set; }

        public String BasicFilter { get; set; }

        /// <summary>
        /// Stays false whenever the client omits it.
        /// </summary>
        public Boolean RefreshWorkflowCache { get; set; }

        /// RowFilter = #Id;0001-0464-1011-0445,#ParentId;0001-0014-5468-6945
        public Dictionary<string, string> RowFilter { get; set; }

        public List<SearchPredicateDto> Search { get; set; }

        public string CurrentUiCulture { get; set; }

        public int ScopeExtension { get; set; }
    }
}

/*
 * POST body for /plugins/overlays. Besides the paged data-source fields, it names the overlay
 * workflow and the output variable to read.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Portal.PortletPlugin.Map.Requests
{
    [Route("/plugins/overlays", "POST")]
    public class OverlaysRequest : PaginableDataSourceExecutionDto
    {
        public string OverlaysOutputVariable { get; set; }

        public Guid OverlaysWorkflowId { get; set; }
    }
}

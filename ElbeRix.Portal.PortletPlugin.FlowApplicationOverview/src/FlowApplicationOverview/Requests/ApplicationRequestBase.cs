/*
 * Request base that adds a target application GUID and a string filter to the paging and
 * data-source fields it inherits.
 */
using ElbeRix.Portal.DTO.DataSource;
using System;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    public class ApplicationRequestBase: PaginableDataSourceExecutionDto
    {
        public Guid ApplicationIdentifier { get; set; }
        public string StringFieldsFilter { get; set; }
    }
}

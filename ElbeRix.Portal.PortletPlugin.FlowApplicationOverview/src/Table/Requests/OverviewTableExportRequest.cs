/*
 * Request type with no members of its own beyond ApplicationRequestBase, bound by NServiceKit to
 * one route.
 */
using NServiceKit.ServiceHost;
using ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests;

namespace ElbeRix.Portal.PortletPlugin.Table.Requests
{
    /// <summary>
    /// Only POST requests to this path bind to this type.
    /// </summary>
    [Route("/plugins/action/overviewTableExport", "POST")]
    public class OverviewTableExportRequest : ApplicationRequestBase
    {
        public OverviewTableExportRequest()
        {
        }
    }

}

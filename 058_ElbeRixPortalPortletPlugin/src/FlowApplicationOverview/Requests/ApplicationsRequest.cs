using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Extensions;
using ElbeRix.Portal.DTO.Portlet;
using ElbeRix.Portal.DTO.Services;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    /// <summary>
    /// Takes no parameters; the sitting and the language come from the base service.
    /// </summary>
    [Route("/plugins/applications", "GET")]
    
    public class ApplicationsRequest
    {
    }
}

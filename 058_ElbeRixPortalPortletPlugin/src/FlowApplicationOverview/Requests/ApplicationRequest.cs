using NServiceKit.ServiceHost;
using ElbeRix.Portal.DTO.Business;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Extensions;
using ElbeRix.Portal.DTO.Services;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    /// <summary>
    /// Data endpoint. Paging, sort and group come from the base DTO.
    /// </summary>
    [Route("/plugins/application", "POST")]
    
    public class ApplicationRequest: ApplicationRequestBase
    {
    }
}

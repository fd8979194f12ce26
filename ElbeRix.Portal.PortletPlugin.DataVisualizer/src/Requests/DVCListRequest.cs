/*
 * Holds no parameters; a GET to /plugins/dvcList binds to this type.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.Requests
{
    [Route("/plugins/dvcList", "GET")]
    public class DVCListRequest
    {
    }
}

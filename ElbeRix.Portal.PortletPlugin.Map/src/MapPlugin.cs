/*
 * Plugin entry point whose Register adds nothing to the Autofac container builder.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.Map.Configuration;
using ElbeRix.Portal.PortletPlugin.Map.Services;

namespace ElbeRix.Portal.PortletPlugin.Map
{
    public class MapPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}

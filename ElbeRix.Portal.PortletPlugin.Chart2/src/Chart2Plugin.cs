/*
 * Plugin entry point whose Register adds nothing to the Autofac container builder.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.Chart2
{
    public class Chart2Plugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}

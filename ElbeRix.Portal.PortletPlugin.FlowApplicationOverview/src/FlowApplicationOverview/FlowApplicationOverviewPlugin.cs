/*
 * Implements IPortletPlugin; Register takes an Autofac ContainerBuilder and adds no registrations
 * to it.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview
{
    public class FlowApplicationOverviewPlugin : IPortletPlugin {
        public void Register(ContainerBuilder builder) {
        }
    }
}

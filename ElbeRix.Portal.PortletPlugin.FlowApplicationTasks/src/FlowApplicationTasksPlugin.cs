/*
 * Plugin entry point whose Register adds nothing to the Autofac container.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks
{
    public class FlowApplicationTasksPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}

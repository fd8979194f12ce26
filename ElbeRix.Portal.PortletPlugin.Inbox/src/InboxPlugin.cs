/*
 * Register is empty, so this plugin adds nothing to the container.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.Inbox
{
    public class InboxPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}

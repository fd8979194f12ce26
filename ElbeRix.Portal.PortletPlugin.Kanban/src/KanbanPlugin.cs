/*
 * Registers nothing with the Autofac container, because Register is empty.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.Kanban
{
    public class KanbanPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}

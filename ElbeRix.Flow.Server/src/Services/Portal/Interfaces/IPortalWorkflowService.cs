/*
 * Lists workflows for the portal as tree items by login and language, in four ways: runnable,
 * machine, all, or matched against a request object. It also returns the portal menus for a
 * language and a login's inbox items.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;

namespace ElbeRix.Flow.Server.Services.Portal.Interfaces
{
    public interface IPortalWorkflowService
    {
        IEnumerable<WorkflowTreeItem> GetRunnableWorkflowItems(string login, string language);

        IEnumerable<PortalMenu> GetMenus(string languageCode);

        IEnumerable<WorkflowTreeItem> GetMachineWorkflowItems(string login, string language);

        IEnumerable<WorkflowTreeItem> GetAllWorkflowItems(string login, string language);

        IEnumerable<SharedPortalInboxItem> GetAllInboxItems(string login, string language);

        IEnumerable<WorkflowTreeItem> GetWorkflowItemsByParameter(SharedPortalWorkflowRequest parameters);
    }
}

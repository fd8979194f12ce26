/*
 * Builds portal lists of workflows, menus and inboxes. User workflows are reached through the
 * portal menus that GetMenuList selects for a login from all menus and role trees. Machine
 * workflows come straight from the machine workflow list. An item is marked published when an
 * active server object version exists for its identity. GetWorkflowItemsByParameter merges machine
 * items and menu groups, keeps the subsets chosen by the request flags, and removes repeated Ids,
 * keeping the first occurrence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.Services.Portal
{
    public class PortalWorkflowService : IPortalWorkflowService
    {
        private readonly IWorkflowService _workflowService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IFlowServerObjectSource _flowServerObjectSource;

        public PortalWorkflowService(IWorkflowService workflowService,
            IBasicAdminService basicAdminService,
            IFlowServerObjectSource flowServerObjectSource)
        {
            _workflowService = workflowService;
            _basicAdminService = basicAdminService;
            _flowServerObjectSource = flowServerObjectSource;
        }
        
        /// <summary>
        /// Produces one leaf item for each menu workflow entry that has a header. Entries without a
        /// header are skipped, so the list can be shorter than the menu.
        /// </summary>
        private List<WorkflowTreeItem> GetWorkflowItemsFromMenu(SharedMenuConfiguration menu, string language)
        {
            var result = new List<WorkflowTreeItem>();
            foreach (var item in menu.AllWorkflowItems())
            {
                if (item.WorkflowHeaderOrNull != null)
                {
                    // Name can be null when the title has no translation for the language. Each
                    // item performs its own active-version lookup to set IsPublished.
                    result.Add(new WorkflowTreeItem
                    {
                        Id = item.WorkflowHeaderOrNull.Identity.ToString(),
                        Name = item.WorkflowHeaderOrNull.Title.GetTranslationOrNull(language),
                        IsPublished = _flowServerObjectSource.GetActiveServerObjectVersionOrNull(item.WorkflowHeaderOrNull.Identity) != null,
                        Children = new List<WorkflowTreeItem>(),
                        IsMachineWorkflow = false,
                        WorkflowHeader = item.WorkflowHeaderOrNull
                    });                        
                }
            }

            return result;
        }

        public IEnumerable<WorkflowTreeItem> GetRunnableWorkflowItems(string login, string language)
        {
            // Menus and role trees are fetched once and handed to GetMenuList, which decides which
            // menus apply to the login.
            var menus = _workflowService.GetAllPortalMenus();
            var trees = _basicAdminService.GetAllRoleTrees();
                
            var result = new List<WorkflowTreeItem>();

            foreach (var menu in _workflowService.GetMenuList(login, menus, trees).ToList())
            {
                var menuItems = GetWorkflowItemsFromMenu(menu, language);

                // Each menu becomes a group node with a freshly generated Guid as its Id. Its Id
                // therefore changes on every call and never matches another node in the
                // deduplication by Id.
                result.Add(new WorkflowTreeItem
                {
                    Name = menu.Title.GetTranslationOrNull(language),
                    Children = menuItems,
                    IsMenu = true,
                    Id = Guid.NewGuid().ToString()
                });
            }

            return result;
        }

        /// <summary>
        /// All portal menus are returned, with no login filtering. The projection runs lazily when
        /// the result is enumerated.
        /// </summary>
        public IEnumerable<PortalMenu> GetMenus(string languageCode)
        {
            return _workflowService.GetAllPortalMenus()
                .Select(m => new PortalMenu
                {
                    Id = m.Identifier.ToString(),
                    Title = m.Title.GetTranslationOrNull(languageCode),
                });
        }

        public IEnumerable<WorkflowTreeItem> GetMachineWorkflowItems(string login, string language)
        {
            var result = new List<WorkflowTreeItem>();

            foreach (var workflow in _workflowService.GetMachineWorkflowList())
            {
                // The title falls back to Metadata.Name when there is no title or when the
                // translated title is null or empty.
                var titleOrNull = workflow.Metadata.GetTitleOrNull()?.GetTranslationOrNull(language);

                // Both data source flags derive from the same PredefinedWorkflowInput value, so at
                // most one of them is true for a workflow.
                result.Add(new WorkflowTreeItem
                {
                    Name = string.IsNullOrEmpty(titleOrNull) ? workflow.Metadata.Name : titleOrNull,
                    Id = workflow.Identifier.ToString(),
                    Children = new List<WorkflowTreeItem>(),
                    IsMachineWorkflow = true,
                    IsDataSourceWorkflow = workflow.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSource,
                    IsDataSourceWithPagingAndFilteringWorkflow = 
                        workflow.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering,
                    IsPublished = _flowServerObjectSource.GetActiveServerObjectVersionOrNull(workflow.Identifier) != null
                });
            }

            return result;
        }

        public IEnumerable<WorkflowTreeItem> GetAllWorkflowItems(string login, string language)
        {
            // Machine items come before menu groups. That order decides which duplicate survives
            // the first-per-Id selection in GetWorkflowItemsByParameter.
            var machineItems = this.GetMachineWorkflowItems(login, language);
            var items = this.GetRunnableWorkflowItems(login, language);

            return machineItems.Concat(items);
        }

        /// <summary>
        /// Yields one entry per inbox menu item across the login's menus. The same inbox reachable
        /// from two menus appears twice, because nothing here deduplicates.
        /// </summary>
        public IEnumerable<SharedPortalInboxItem> GetAllInboxItems(string login, string language)
        {
            var menus = _workflowService.GetAllPortalMenus();
            var trees = _basicAdminService.GetAllRoleTrees();

            var result = new List<SharedPortalInboxItem>();
            
            foreach (var menu in _workflowService.GetMenuList(login, menus, trees))
            {
                var menuItems = menu.AllItems();
                result.AddRange(menuItems.Where(menuItem => menuItem.IsInbox()).Select(menuItem => new SharedPortalInboxItem
                {
                    Id = menuItem.InboxOrNull.Identifier.ToString(),
                    Title = menuItem.InboxOrNull.Title.GetTranslationOrNull(language)
                }));
            }

            return result;
        }

        public IEnumerable<WorkflowTreeItem> GetWorkflowItemsByParameter(SharedPortalWorkflowRequest parameters)
        {
            var workflows = new List<WorkflowTreeItem>();

            // The list is materialised once so that every filter below scans the same snapshot.
            var items = GetAllWorkflowItems(parameters.Login, parameters.Language).ToList();
            
            // The flags are additive. An item matching several of them is added several times
            // until the final grouping removes the repeats.
            if (parameters.DataSourceWorkflows)
            {
                workflows.AddRange(items.Where(x => x.IsDataSourceWorkflow));
            }

            if (parameters.DataSourceWithPagingAndFilteringWorkflow)
            {
                workflows.AddRange(items.Where(x => x.IsDataSourceWithPagingAndFilteringWorkflow));
            }

            if (parameters.MachineWorkflow)
            {
                // Keeps only plain machine workflows by excluding both data source kinds, which
                // have their own flags.
                workflows.AddRange(items.Where(x => x.IsMachineWorkflow && !x.IsDataSourceWorkflow && !x.IsDataSourceWithPagingAndFilteringWorkflow));
            }

            if (parameters.UserWorkflow)
            {
                // With Menu set, menu groups are returned with their children nested. Otherwise
                // the children of each non-empty menu are flattened into the result alongside
                // top-level user workflows.
                if (parameters.Menu)
                {
                    workflows.AddRange(items.Where(x => x.IsMenu || x.IsUserWorkflow));
                }
                else
                {
                    workflows.AddRange(items.Where(x => !x.IsMenu && x.IsUserWorkflow));

                    foreach (var workflowGroup in items.Where(workflow => workflow.IsMenu && workflow.Children.Count > 0))
                    {
                        workflows.AddRange(workflowGroup.Children);
                    }
                }
            }

            // Grouping by Id keeps the first occurrence of each Id in order of first appearance.
            // For example, a workflow listed under two menus shares one header identity, so it is
            // returned once.
            return workflows.GroupBy(workflow => workflow.Id).Select(group => group.First());
        }
    }
}

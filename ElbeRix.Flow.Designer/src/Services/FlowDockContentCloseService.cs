/*
 * Registers with the session handler on construction and keeps the current admin session through
 * ProvideSession and SessionEnded. CloseDockContentsForDeletedObjects runs three passes over the
 * dock panel's contents, one per tab kind. Each pass filters its tabs with an existence lookup and
 * hands the matches to one shared close loop. Workflow and menu lookups go through the stored
 * session, while package lookups go through the presenter this instance creates for itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using WeifenLuo.WinFormsUI.Docking;

namespace ElbeRix.Flow.Designer.Services
{
    /// <summary>
    /// Closes open tabs whose backing workflow, menu or application package no longer exists in the
    /// current session.
    /// </summary>
    public class FlowDockContentCloseService : ISessionDependentObject
    {
        public DockPanel DockPanel { get; }
        public IAdminSession? AdminSession { get; private set; }
        public IApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }

        public FlowDockContentCloseService(DockPanel dockPanel)
        {
            DockPanel = dockPanel;
            // Each instance creates its own presenter rather than sharing one.
            ApplicationPackagePresenter = new ApplicationPackageConfigurationPresenter();
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        public void CloseDockContentsForDeletedObjects()
        {
            // Without a session, every workflow tab with a tag and every menu tab count as deleted
            // and are closed.
            CloseDeletedFlowServerObjects();
            CloseDeletedMenus();
            CloseDeletedApplicationPackages();
        }

        private void CloseDeletedFlowServerObjects()
        {
            var flowCanvasDockableContentsThatNoLongerExist = DockPanel.Contents
                .OfType<FlowCanvasDockable>()
                .Where(canvasDockable =>
                {
                    var tag = (canvasDockable.WorkflowEditor.Tag as WorkflowEditorTag);
                    // Canvases whose editor carries no WorkflowEditorTag are left open.
                    return tag != null && !FlowServerObjectExistInSession(tag.Identifier);
                });

            CloseDockContents(flowCanvasDockableContentsThatNoLongerExist);
        }

        private void CloseDeletedMenus()
        {
            // A menu tab's Tag holds the menu's Guid, which is unboxed here for the lookup.
            var flowMenuConfigurationDockableContentsThatNoLongerExist = DockPanel.Contents
                .OfType<FlowMenuConfigurationDockable>().Where(x =>
                    !MenuExistInSession((Guid)x.Tag));

            CloseDockContents(flowMenuConfigurationDockableContentsThatNoLongerExist);
        }

        private void CloseDeletedApplicationPackages()
        {
            // Package existence is asked of this service's own presenter, not of the AdminSession
            // field.
            var flowApplicationPackageConfigurationDockableNoLongerExist = DockPanel.Contents
                .OfType<FlowApplicationPackageConfigurationDockable>().Where(p =>
                    !ApplicationPackagePresenter.ApplicationPackageExistInSession(p.ApplicationPackageIdentifier));

            CloseDockContents(flowApplicationPackageConfigurationDockableNoLongerExist);
        }

        private static void CloseDockContents(IEnumerable<FlowDockContent> dockContents)
        {
            // The list is materialised before closing, because closing changes DockPanel.Contents
            // while the filtered query is still being read.
            List<FlowDockContent> contentsToClose = dockContents.ToList();

            while (contentsToClose.Any())
            {
                // Each pass closes the head of the snapshot and drops it, so three matching tabs
                // take three passes and the loop ends with an empty list.
                contentsToClose.First().Close();
                contentsToClose.RemoveAt(0);
            }
        }

        private bool FlowServerObjectExistInSession(Guid flowServerObjectIdentifier)
        {
            // With no session or no workflow session, the chain yields null, null != null is
            // false, and the object counts as missing.
            return AdminSession?.WorkflowAdminSession?.GetServerObjectOrNull(flowServerObjectIdentifier) != null;
        }

        private bool MenuExistInSession(Guid menuIdentifier)
        {
            // The same null chain applies: without a menu configuration session, every menu counts
            // as deleted.
            return AdminSession?.MenuConfigurationSession?.GetMenuConfigurationOrNull(menuIdentifier) != null;
        }
        
        /// <summary>
        /// The whole admin session is kept, because workflow and menu lookups each reach a
        /// different sub-session of it.
        /// </summary>
        public void ProvideSession(IAdminSession adminSession)
        {
            AdminSession = adminSession;
        }

        public void SessionEnded(bool hard)
        {
            AdminSession = null;
        }

        public bool TryUnloadSessionDependencies()
        {
            // Always succeeds, because the only session state held here is the reference that
            // SessionEnded clears.
            return true;
        }
    }
}

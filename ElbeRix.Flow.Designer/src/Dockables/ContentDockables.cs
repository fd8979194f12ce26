/*
 * Two dock panels that each wrap one picker control filling the panel and hand their calls and
 * events on to it. The server content panel passes adding and removing handlers straight through
 * to the picker's own events, so handlers end up attached to the control itself. The versions
 * panel remembers which workflow it shows, so selecting the same workflow again does not reload
 * the timeline, while its other reload calls always go to the picker.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Controls;
using Elberix.Flow.Studio.Common;
using WeifenLuo.WinFormsUI.Docking;

using ElbeRix.Flow.Designer.Presenter.Helpers;
namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>The server content panel: the tree of folders, workflows, menus and packages.</summary>
    public class FlowServerContentDockable : FlowDockContent
    {
        /// <summary>
        /// Renaming and drag and drop are switched on only for this picker; the versions picker
        /// below gets neither.
        /// </summary>
        private readonly ServerContentPickerControl picker = new ServerContentPickerControl { Dock = DockStyle.Fill, AllowRename = true, AllowDragAndDrop = true };

        public FlowServerContentDockable()
        {
            Text = "Server Content";
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Float;
            Controls.Add(picker);
        }

        public event Action<OpenObjectEventArgs> OnOpenServerObject { add => picker.OnOpenServerObject += value; remove => picker.OnOpenServerObject -= value; }

        public event Action<Guid> OpenMenuConfiguration { add => picker.OpenMenuConfiguration += value; remove => picker.OpenMenuConfiguration -= value; }

        public event EventHandler<Guid> OpenPackageConfiguration { add => picker.OpenPackageConfiguration += value; remove => picker.OpenPackageConfiguration -= value; }

        public event EventHandler<ObjectItemEventArgs> ServerObjectRenamed { add => picker.ServerObjectRenamed += value; remove => picker.ServerObjectRenamed -= value; }

        /// <summary>A server object was deleted, or locked so that it cannot stay open.</summary>
        public event EventHandler<ObjectItemEventArgs> ServerObjectDeleted { add => picker.ServerObjectDeletedOrLocked += value; remove => picker.ServerObjectDeletedOrLocked -= value; }

        public event Action<Guid, Guid> ShowNewWorkflowForm { add => picker.ShowNewWorkflowForm += value; remove => picker.ShowNewWorkflowForm -= value; }

        public event EventHandler ReloadMenus { add => picker.ReloadMenus += value; remove => picker.ReloadMenus -= value; }

        public bool IsRefreshing => picker.IsRefreshing;

        /// <summary>
        /// Reloads quietly by default, unlike CheckForSubscriptionUpdates, whose default is not
        /// silent; the picker's task is returned so callers can await it.
        /// </summary>
        public Task ReloadContent(bool silent = true) => picker.ReloadContent(silent);

        public Task CheckForSubscriptionUpdates(bool silent = false) => picker.CheckForSubscriptionUpdates(silent);

        public void MarkAsActive(Guid identifier) => picker.MarkAsActive(identifier);

        public void OnServerContentLoadedEnqueue(Action action) => picker.OnServerContentLoadedEnqueue(action);
    }

    /// <summary>The versions panel: the timeline of the versions of the workflow being edited.</summary>
    public class FlowVersionDockable : FlowDockContent
    {
        private readonly VersionPickerControl picker = new VersionPickerControl { Dock = DockStyle.Fill };
        /// <summary>
        /// The workflow last passed in; Guid.Empty before any call and after ClearContent.
        /// </summary>
        private Guid workflowIdentifier;

        public FlowVersionDockable()
        {
            Text = "Versions";
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockBottom | DockAreas.Float;
            Controls.Add(picker);
        }

        public event Action<OpenObjectEventArgs> OnOpenObjectVersion { add => picker.OnOpenObjectVersion += value; remove => picker.OnOpenObjectVersion -= value; }

        /// <summary>The workflow whose versions are shown; they are loaded (quietly) when it changes.</summary>
        public void SetWorkflowIdentifier(Guid identifier)
        {
            // Comparison is by Guid, so a first call with Guid.Empty does nothing, and picking the
            // same workflow twice loads it only once.
            if (identifier == workflowIdentifier)
                return;
            workflowIdentifier = identifier;
            // The reload task is discarded, so this returns before loading ends and nothing here
            // observes an exception from it.
            _ = picker.ReloadContent(identifier, true);
        }

        public Task SilentReloadContent(Guid objectIdentifier)
        {
            // Unlike SetWorkflowIdentifier this reloads even when the workflow is already shown,
            // and returns the task to await.
            workflowIdentifier = objectIdentifier;
            return picker.ReloadContent(objectIdentifier, true);
        }

        public Task ReloadCurrentObject() => picker.ReloadCurrentObject();

        public Task ClearContent()
        {
            // Resetting the field makes the next SetWorkflowIdentifier call with a real workflow
            // reload again.
            workflowIdentifier = Guid.Empty;
            return picker.ClearContent();
        }

        public void MarkAsActive(Guid versionIdentifier) => picker.MarkAsActive(versionIdentifier);
    }
}

/*
 * Two property-grid panels that show server data for what is open. The preview keeps the object
 * and version identifiers it was last given and the admin session handed to it by the session
 * handler. It looks the version up among versions already loaded in that session, or fetches it
 * from the server, and moves every grid update onto the UI thread. Ending the session empties its
 * grid. The metadata panel shows whatever package object its message handler last published.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Presenter;

namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>The preview pane beside the open workflow: what the server knows of the object and version shown.</summary>
    public class FlowPreviewDockable : FlowDockContent, ISessionDependentObject
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
        /// <summary>
        /// Null until ProvideSession and again after SessionEnded; every lookup then shows an empty
        /// grid.
        /// </summary>
        private IAdminSession session;
        private Guid objectIdentifier;
        private Guid versionIdentifier;

        public FlowPreviewDockable()
        {
            Text = "Preview";
            Controls.Add(grid);
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        public void SetIdentifiers(Guid objectIdentifier, Guid versionIdentifier)
        {
            this.objectIdentifier = objectIdentifier;
            this.versionIdentifier = versionIdentifier;
            // Uses only what the session already holds, with no server call; without a session the
            // grid is emptied.
            ShowVersion(session?.WorkflowAdminSession.GetLoadedServerVersionOrNull(versionIdentifier));
        }

        public void ClearContent() => SetIdentifiers(Guid.Empty, Guid.Empty);

        /// <summary>Fetches the version from the server (no message on failure) and shows it.</summary>
        public async Task SilentReloadContent(Guid objectIdentifier, Guid versionIdentifier)
        {
            this.objectIdentifier = objectIdentifier;
            this.versionIdentifier = versionIdentifier;
            // Neither a missing session nor an empty version reaches the server; the grid is
            // cleared instead, while the identifiers are still stored.
            if (session == null || versionIdentifier == Guid.Empty)
            {
                ShowVersion(null);
                return;
            }

            SharedFlowServerObjectVersion version = null;
            try
            {
                version = await session.WorkflowAdminSession.GetServerVersion(versionIdentifier);
            }
            catch (Exception)
            {
                // Any failure of the server call falls back to the version already loaded in the
                // session, so no error reaches the caller.
                version = session.WorkflowAdminSession.GetLoadedServerVersionOrNull(versionIdentifier);
            }

            ShowVersion(version);
        }

        /// <summary>Shows the latest version of the object shown.</summary>
        public Task ReloadCurrentObject()
        {
            var latest = session?.WorkflowAdminSession.GetLatestVersionOrNull(objectIdentifier);
            // When the session knows no latest version for the object, the version already shown
            // is fetched again; without a session this just clears the grid.
            return SilentReloadContent(objectIdentifier, latest?.VersionIdentifier ?? versionIdentifier);
        }

        private void ShowVersion(object shown)
        {
            // BeginInvoke queues the call on the UI thread and returns at once, so code resuming
            // on another thread after an await can call this.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ShowVersion(shown)));
                return;
            }

            grid.SelectedObject = shown;
        }

        public void ProvideSession(IAdminSession adminSession) => session = adminSession;

        public void SessionEnded(bool hard)
        {
            session = null;
            // The grid is cleared whether the end is hard or not; the stored identifiers are kept.
            ShowVersion(null);
        }

        public bool TryUnloadSessionDependencies() => true;
    }

    /// <summary>The metadata of the open application package, as its messages report it.</summary>
    public class FlowApplicationPackageMetadataDockable : FlowDockContent, IMessageListener<SharedApplicationPackageBasic>
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

        public FlowApplicationPackageMetadataDockable(IMessageHandler<SharedApplicationPackageBasic> messageHandler)
        {
            Text = "Application package";
            MessageHandler = messageHandler;
            Controls.Add(grid);
            // With a null handler no messages arrive, so the grid stays empty unless
            // MessageReceived is called directly.
            messageHandler?.Subscribe(this);
        }

        public IMessageHandler<SharedApplicationPackageBasic> MessageHandler { get; }

        public BrandingPresenter BrandingPresenter { get; private set; }

        public void SetBrandingPresenter(BrandingPresenter brandingPresenter) => BrandingPresenter = brandingPresenter;

        /// <summary>
        /// The object is shown whatever the change type, a delete included.
        /// </summary>
        public void MessageReceived(SharedApplicationPackageBasic messageObject, MessageChangeType messageChangeType)
            => grid.SelectedObject = messageObject;
    }
}

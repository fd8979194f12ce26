using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Extensions;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Properties;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    /// <summary>
    /// Class for dependent action menus.
    /// </summary>
    class DependentVersionActionMenuConfiguration : ActionMenuConfiguration, ISessionDependentObject
    {
        /// <summary>
        /// The canvas the menu is for.
        /// </summary>
        private readonly ObjectCanvas canvas;

        /// <summary>
        /// Progress service instance.
        /// </summary>
        private readonly ProgressService progressService;

        /// <summary>
        /// The object into which the menu is for.
        /// </summary>
        private readonly IVersionDependency configuration;

        /// <summary>
        /// The remote operation presenter.
        /// </summary>
        private RemoteOperationPresenter presenter;

        /// <summary>
        /// Occurs when a version should be updated.
        /// </summary>
        public event EventHandler<VersionReplacementEventArgs> UpdateDependency;

        /// <summary>
        /// Occurs when the dependency should be opened.
        /// </summary>
        public event EventHandler<Guid> OpenVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependentVersionActionMenuConfiguration"/> class.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="configuration">The configuration</param>
        public DependentVersionActionMenuConfiguration(ObjectCanvas canvas, IVersionDependency configuration)
        {
            // The progress service is tied to this canvas, so commit progress is shown on the
            // canvas that owns the menu.
            progressService = new ProgressService(canvas, 6);
            this.canvas = canvas;
            this.configuration = configuration;

            // Registering hands this object the current session through ProvideSession; until that
            // happens presenter is null and the menu is built empty.
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        /// <summary>
        /// Especifies the menu buttons.
        /// </summary>
        /// <returns>A sequence of menu buttons.</returns>
        override protected IEnumerable<ActionMenuButton> MenuButtons()
        {
            // A missing dependency yields an empty menu rather than buttons bound to no version.
            if (configuration == null || presenter == null)
            {
                yield break;
            }

            // Buttons are rebuilt on each enumeration with fresh handlers, so their Enabled state
            // reflects the server state at that moment.
            var openMenuButton = new ActionMenuButton()
            {
                Icon = Resources.folder_open,
                Enabled = presenter.IsVersionAccessible(configuration.VersionIdentifier)
            };

            openMenuButton.Clicked += OpenMenuButtonClicked;
            yield return openMenuButton;

            // Relinking stays enabled unless the presenter reports true, so an unknown (null)
            // answer still lets the user try.
            var updateMenuButton = new ActionMenuButton()
            {
                Icon = Resources.subworkflow_relink,
                Enabled = presenter.IsVersionLatest(configuration.VersionIdentifier) != true
            };

            updateMenuButton.Clicked += UpdateMenuButtonClicked;
            yield return updateMenuButton;

            // Committing follows the same rule: only a definite "already committed" disables the
            // button.
            var commitMenuButton = new ActionMenuButton()
            {
                Icon = Resources.action_menu_commit,
                Enabled = presenter.IsVersionCommitted(configuration.VersionIdentifier) != true
            };

            commitMenuButton.Clicked += CommitMenuButtonClicked;
            yield return commitMenuButton;
        }

        /// <summary>
        /// Handles the Clicked event of the OpenMenuButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OpenMenuButtonClicked(object sender, EventArgs e)
        {
            OpenVersion?.Invoke(this, configuration.VersionIdentifier);
        }
        
        /// <summary>
        /// Handles the Clicked event of the CommitMenuButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CommitMenuButtonClicked(object sender, EventArgs e)
        {
            // The sender is the commit button itself; its hit area positions the form under the
            // button.
            var clickedButton = (ActionMenuButton)sender;
            var commitForm = new CommitForm
            {
                ForceCommitMessage = presenter.IsForceCommitMessage(configuration.VersionIdentifier)
            };
            // The handler is async void through the event; the action menu post-action runs
            // whether the commit succeeded or failed.
            commitForm.Commit += async (object o, string s) =>
            {
                if (await progressService.ExecuteWithProgress(presenter.CommitCurrentVersionAsync(configuration.VersionIdentifier, s)))
                {
                    // Hover items are hidden only on success, because a failed commit leaves the
                    // menu state unchanged for another attempt.
                    canvas.HideHoverItems();
                }
                else
                {
                    MessageBox.Show("Could not commit workflow", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                canvas.DoActionMenuPostAction();
            };

            // The hit area is in canvas coordinates, so it is converted to screen coordinates
            // before anchoring the form.
            var anchorPoint = clickedButton.HitArea.BottomCenterPoint().ToPoint();
            commitForm.AnchorPoint = canvas.PointToScreen(anchorPoint);
            commitForm.Show();
        }

        /// <summary>
        /// Handles the Clicked event of the UpdateMenuButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void UpdateMenuButtonClicked(object sender, EventArgs e)
        {
            // This triggers the remote (slow) operation
            var objectIdentifier = presenter.GetServerObjectIdentifierFromVersionFast(configuration.VersionIdentifier);
            // The newest version of the same server object is the replacement target; the event
            // only reports it and leaves the relink to subscribers.
            var newVersionIdentifier = presenter.GetLatestVersionIdentifier(objectIdentifier);

            UpdateDependency?.Invoke(this, new VersionReplacementEventArgs { NewVersionIdentifier = newVersionIdentifier, OldVersionIdentifier = configuration.VersionIdentifier });
        }

        /// <summary>
        /// Provides the session to the session-dependent object.
        /// </summary>
        /// <param name="adminSession">The admin session.</param>
        public void ProvideSession(IAdminSession adminSession)
        {
            // A new presenter is made per session so remote calls always go through the current
            // admin session.
            presenter = new RemoteOperationPresenter(adminSession);
        }

        /// <summary>
        /// Tells the session-dependent object that the session has ended.
        /// </summary>
        /// <param name="hard">True if a hard disconnect was performed</param>
        public void SessionEnded(bool hard)
        {
            // Dropping the presenter after a session ends means the menu cannot be used again
            // until a new session is provided.
            presenter = null;
        }

        /// <summary>
        /// Tries to unload all session-created dependendencies.
        /// </summary>
        /// <returns>True, if the object successfully removed all references to session-specific objects.</returns>
        public bool TryUnloadSessionDependencies()
        {
            // Nothing else is held per session, so unloading always reports success.
            return true;
        }
    }
}

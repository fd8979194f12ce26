using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Presenter;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    /// <summary>
    /// The detail view of one admin entity (a user, a role group, a connector ...): it edits a copy
    /// of the entity and saves it through the admin presenter of the current session, with Save and
    /// Revert buttons.
    /// </summary>
    public abstract class AdminDetailsBase : UserControl
    {
        protected readonly Button buttonSave = new Button { Text = "Save", Size = new Size(75, 26) };
        protected readonly Button buttonRevert = new Button { Text = "Revert", Size = new Size(75, 26) };
        private bool isChanged;

        protected AdminDetailsBase()
        {
            Presenter = new BasicAdminPresenter(SessionHandler.Current.AdminSession);
            ProgressService = new ProgressService(this, 6);
            ButtonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Padding = new Padding(4) };
            ButtonPanel.Controls.Add(buttonRevert);
            ButtonPanel.Controls.Add(buttonSave);
            Controls.Add(ButtonPanel);
            buttonSave.Click += async (s, e) => await SaveChanges();
            buttonRevert.Click += (s, e) => RevertChanges();
            UpdateButtons();
        }

        /// <summary>Raised after the changes were saved.</summary>
        public event Action ChangesSaved;

        /// <summary>Raised after the changes were dropped.</summary>
        public event Action ChangesReverted;

        protected IBasicAdminPresenter Presenter { get; }

        protected IProgressService ProgressService { get; }

        protected FlowLayoutPanel ButtonPanel { get; }

        /// <summary>The entity was edited since it was loaded or saved.</summary>
        public bool IsChanged
        {
            get => isChanged;
            protected set
            {
                isChanged = value;
                UpdateButtons();
            }
        }

        /// <summary>Leaving the view does not ask to save (e.g. for views that save at once).</summary>
        public bool IgnoreChanges { get; set; }

        public async Task SaveChanges()
        {
            if (!await Save())
                return;
            IsChanged = false;
            ChangesSaved?.Invoke();
        }

        public void RevertChanges()
        {
            IsChanged = false;
            ChangesReverted?.Invoke();
        }

        /// <summary>
        /// Writes the entity to the server; false keeps the view open with its changes. A
        /// read-only view has nothing to write.
        /// </summary>
        protected virtual Task<bool> Save() => Task.FromResult(true);

        private void UpdateButtons()
        {
            buttonSave.Enabled = isChanged;
            buttonRevert.Enabled = isChanged;
        }
    }
}

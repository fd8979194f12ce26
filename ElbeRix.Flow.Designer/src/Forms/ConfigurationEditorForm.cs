using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// The frame of a step's settings dialog: the editor works on a copy of the configuration,
    /// which the caller takes from <see cref="Configuration"/> after OK.
    /// </summary>
    public abstract class ConfigurationEditorForm<T> : Form, IRealignableForm where T : class, new()
    {
        protected readonly Panel ContentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
        protected readonly Button OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 26) };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 26) };

        protected ConfigurationEditorForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(520, 380);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(4) };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(OkButton);
            Controls.Add(ContentPanel);
            Controls.Add(buttons);
            AcceptButton = OkButton;
            CancelButton = cancelButton;
        }

        /// <summary>The edited copy.</summary>
        public T Configuration { get; private set; }

        /// <summary>Edits a copy of <paramref name="configuration"/> (a new one for null).</summary>
        public void Bind(T configuration)
        {
            Configuration = DeepClone.Clone(configuration) ?? new T();
            ShowConfiguration(Configuration);
        }

        /// <summary>Read-only mode shows the settings without letting them change.</summary>
        public void SetEditable(bool editable)
        {
            ContentPanel.Enabled = editable;
            OkButton.Enabled = editable;
        }

        /// <summary>Placed in the middle of the working area.</summary>
        public Point FormLocationPoint() => Point.Empty;

        /// <summary>Fills <see cref="ContentPanel"/> with the editors of the configuration.</summary>
        protected abstract void ShowConfiguration(T configuration);
    }
}

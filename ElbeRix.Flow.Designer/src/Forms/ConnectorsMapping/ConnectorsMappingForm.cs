using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping
{
    /// <summary>
    /// The frame of the connector mapping dialogs: one row per connector of the imported
    /// workflow (filled by the derived form) and OK/Cancel.
    /// </summary>
    public class ConnectorsMappingForm : Form
    {
        private readonly Button cancel;
        private readonly Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 26) };
        protected readonly FlowLayoutPanel mappingLayoutPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.LeftToRight, Padding = new Padding(8) };

        public ConnectorsMappingForm()
        {
            Text = "Connector mapping";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(640, 400);
            cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 26) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(4) };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(mappingLayoutPanel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void SetCancelText(string text) => cancel.Text = text;

        /// <summary>Every row maps its connector to an acceptable target.</summary>
        protected bool AllMappingsOk => mappingLayoutPanel.Controls.OfType<Controls.ConnectorMappingControl>().All(c => c.IsAcceptable);

        /// <summary>OK is only offered while every mapping is acceptable.</summary>
        protected void UpdateButtonEnabledness() => ok.Enabled = AllMappingsOk;
    }
}

/*
 * Shows one connector as a clickable tile: its name and, for a connector hosted by a connector
 * service, the service's name, version and online status. The constructor wires hover and click
 * handlers on the tile and every nested child, so a click anywhere raises ItemSelected with the
 * bound connector. Bind must run before Load, because the Load handler reads the connector and
 * session that Bind stores. Load pings the service on a background task and updates the status
 * label on the UI thread.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Admin;
using System.Threading.Tasks;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Controls
{
    internal partial class ConnectorSelectionControl : UserControl
    {
        /// <summary>
        /// Background saved on mouse enter and restored on mouse leave.
        /// </summary>
        Color oldColor = Color.Empty;
        private IBasicAdminSession basicAdminSession;

        public class ItemSelectedEventArgs : EventArgs
        {
            public SharedDesignerConnector Connector { get; }

            public ItemSelectedEventArgs(SharedDesignerConnector connector)
            {
                this.Connector = connector;
            }
        }
        public delegate void ExpandedEventHandler(object sender, ItemSelectedEventArgs e);
        public event ExpandedEventHandler ItemSelected;

        public SharedDesignerConnector SharedDesignerConnector { get; set; } = null;

        public ConnectorSelectionControl() : base()
        {
            InitializeComponent();

            this.MouseEnter += OnMouseEnter;
            this.MouseLeave += OnMouseLeave;
            this.Click += OnClick;

            // Recursive so labels inside nested panels also forward clicks and hover; controls
            // added after the constructor are not wired.
            void SetGlobalEvents(Control.ControlCollection collection)
            {
                if (collection == null)
                {
                    return;
                }

                foreach (Control control in collection)
                {
                    control.Click += OnClick;
                    control.MouseEnter += OnMouseEnter;
                    control.MouseLeave += OnMouseLeave;

                    SetGlobalEvents(control.Controls);
                }
            }

            SetGlobalEvents(this.Controls);
        }

        private void OnMouseLeave(object sender, EventArgs args)
        {
            BackColor = oldColor;
        }

        private void OnMouseEnter(object sender, EventArgs args)
        {
            // Moving between child controls raises MouseEnter while the tile is already light
            // blue; without this check, oldColor would become LightBlue and leaving would not
            // restore the background.
            if (this.BackColor != Color.LightBlue)
            {
                oldColor = this.BackColor;
            }

            BackColor = Color.LightBlue;
        }

        private void OnClick(object sender, EventArgs e)
        {
            // The sender is always the tile, whichever child was clicked.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this.SharedDesignerConnector));
        }

        public async Task Bind(SharedDesignerConnector connectorInformation, IBasicAdminSession basicAdminSession)
        {
            this.SharedDesignerConnector = connectorInformation;
            this.basicAdminSession = basicAdminSession;

            this.labelConnectorName.Text = connectorInformation.Name;

            // A null service id means a local connector with no service details.
            if (connectorInformation.ConnectorService != null)
            {
                global::ElbeRix.Flow.Communication.DC.Administration.SharedConnectorService csInfo = null;
                // The await resumes on the caller's synchronization context, so when Bind is
                // awaited on the UI thread the labels below are set on that thread.
                await Task.Run(async () =>
                {
                    csInfo = await basicAdminSession.GetConnectorService(connectorInformation.ConnectorService.Value);
                });

                // A null result leaves the designer's placeholder name and version.
                if (csInfo != null)
                {
                    this.labelCSName.Text = csInfo.DisplayName;
                    this.labelCSVersion.Text = csInfo.Version;
                }
            }
            else
            {
                // Hides the status, separators and version, leaving only the name row.
                this.panelCSStatusOuter.Visible = false;
                this.panelSep1.Visible = false;
                this.panelSep2.Visible = false;
                this.labelCSVersion.Visible = false;

                this.labelCSName.Text = "local connector";
            }
        }

        private void ConnectorSelectionControl_Load(object sender, EventArgs e)
        {
            // No null check, so the Load handler depends on Bind having set the connector.
            if (SharedDesignerConnector.ConnectorService != null)
            {

                Task.Run(async () =>
                {
                    try
                    {
                        // A null result is shown as OFFLINE.
                        bool? isOnline = await basicAdminSession.PingConnectorService(SharedDesignerConnector.ConnectorService.Value);
                        // The tile may be closed before the ping returns; the check keeps Invoke
                        // off a disposed control. If the ping throws, the exception is swallowed,
                        // the status stays hidden and the progress bar keeps running.
                        if (!this.Disposing && !this.IsDisposed)
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                this.labelCSStatus.Show();
                                this.labelCSStatus.ForeColor = isOnline ?? false ? Color.DarkGreen : Color.Red;
                                this.labelCSStatus.Text = isOnline ?? false ? "ONLINE" : "OFFLINE";
                                this.progressBar1.Hide();
                            }));
                        }
                    }
                    catch { }
                });
            }
        }
    }
}

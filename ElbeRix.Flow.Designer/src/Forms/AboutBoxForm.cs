/*
 * A fixed-size About dialog built in code. It puts the Studio's assembly version and the server's
 * installation name, version, address and help address into one label. A single button both
 * accepts and cancels it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ElbeRix.Flow.Client;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>The Studio's version and the server it is connected to.</summary>
    public class AboutBoxForm : Form
    {
        public AboutBoxForm(FlowServerContact serverContact)
        {
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 150);
            // With no contact or no server info, each server line still appears with nothing after
            // its label. The help line is left out entirely when there is no help address.
            var info = serverContact?.ServerInfo;
            var text = "ElbeRix Flow Studio " + Assembly.GetExecutingAssembly().GetName().Version
                + "\r\n\r\nServer: " + (info?.InstallationName ?? string.Empty)
                + "\r\nServer version: " + (serverContact?.NcAssemblyVersion.VersionInfo ?? string.Empty)
                + "\r\nAddress: " + (info?.ServerAddress ?? string.Empty)
                + (string.IsNullOrEmpty(info?.HelpEmailAddress) ? string.Empty : "\r\nHelp: " + info.HelpEmailAddress);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 114), Size = new Size(75, 26) };
            Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(336, 96) });
            Controls.Add(ok);
            AcceptButton = ok;
            // The same button is the cancel button, so pressing Escape clicks it too and the
            // dialog closes with OK either way.
            CancelButton = ok;
        }
    }
}

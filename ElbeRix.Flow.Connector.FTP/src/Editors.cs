/*
 * Two modal dialogs with OK and Cancel edit FTP connection settings. FTPVersionEditor shows one
 * check box per SecureVersion member, each tagged with its flag, and maps a flags value to and
 * from the checked boxes. ValidationOptionsEditor shows a CertificateValidationOptions in a
 * property grid, working on a copy made by reflection, so the caller must read Options back after
 * OK. Both expect their property to be set before the dialog is shown.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.FTP
{
    /// <summary>Dialog that edits the allowed SSL/TLS versions, one check box per version.</summary>
    public class FTPVersionEditor : Form
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public FTPVersionEditor()
        {
            Text = "FTPS Version";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(260, 230);
            // Enum.GetValues yields each defined member, so a new SecureVersion member gets its
            // own box; Tag keeps the flag for mapping back.
            foreach (SecureVersion version in Enum.GetValues(typeof(SecureVersion)))
            {
                panel.Controls.Add(new CheckBox { Text = version.ToString(), Tag = version, AutoSize = true });
            }

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(panel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The checked versions.</summary>
        public SecureVersion Version
        {
            // ORs the tags of the checked boxes, starting from 0; TLSversion12 (16) and
            // TLSversion13 (32) checked give 48, and no box checked gives 0.
            get => panel.Controls.OfType<CheckBox>().Where(c => c.Checked).Aggregate((SecureVersion)0, (all, c) => all | (SecureVersion)c.Tag);
            set
            {
                foreach (var checkBox in panel.Controls.OfType<CheckBox>())
                {
                    // A box is checked when its bit is set in the value; 20 (4 | 16) checks
                    // TLSversion1 and TLSversion12 and clears the rest.
                    checkBox.Checked = (value & (SecureVersion)checkBox.Tag) != 0;
                }
            }
        }
    }

    /// <summary>Dialog that edits the certificate validation options in a property grid.</summary>
    public class ValidationOptionsEditor : Form
    {
        /// <summary>
        /// No toolbar; properties are listed alphabetically, not by category.
        /// </summary>
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Alphabetical };

        public ValidationOptionsEditor()
        {
            Text = "Validation options";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(420, 480);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The options; the grid edits a copy, so Cancel leaves the given object unchanged.</summary>
        public CertificateValidationOptions Options
        {
            // Returns the copy the grid edited, not the object given to the setter; it is null if
            // the setter was never called.
            get => (CertificateValidationOptions)grid.SelectedObject;
            // Null is replaced by default options, so the grid always has an object to show.
            set => grid.SelectedObject = Copy(value ?? new CertificateValidationOptions());
        }

        private static CertificateValidationOptions Copy(CertificateValidationOptions options)
        {
            var copy = new CertificateValidationOptions();
            // Copies only public properties with both a getter and a setter, assigning each value
            // as it is, so a reference-typed property points at the same object in both.
            foreach (var property in typeof(CertificateValidationOptions).GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                property.SetValue(copy, property.GetValue(options));
            }

            return copy;
        }
    }
}

/*
 * Edits the schedule of one server object as a modal dialog. Bind loads the stored schedule
 * configuration from the workflow admin session, or makes a new one, and copies it into the
 * controls; OK copies the controls back into that same object and saves it. Bind has to complete
 * before OK is pressed, because SaveAsync writes into the configuration that Bind set. When
 * ProgressServiceSet is called before Bind, both the load and the save run through the progress
 * service; otherwise they are simply awaited. The end and repeat inputs are enabled only while
 * their check boxes are ticked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// Schedules a machine workflow: whether it is enabled, the machine user it runs as, its start,
    /// an optional end and a repeat interval. OK saves the schedule on the server.
    /// </summary>
    public class WorkflowSchedulerForm : Form
    {
        private readonly CheckBox enableCheckBox = new CheckBox { Text = "Enabled", Location = new Point(120, 40), AutoSize = true };
        private readonly ComboBox userComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 66), Size = new Size(240, 23) };
        private readonly DateTimePicker startPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Location = new Point(120, 96), Size = new Size(160, 23) };
        private readonly CheckBox endCheckBox = new CheckBox { Text = "End:", Location = new Point(12, 128), AutoSize = true };
        private readonly DateTimePicker endPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Location = new Point(120, 126), Size = new Size(160, 23) };
        private readonly CheckBox repeatCheckBox = new CheckBox { Text = "Repeat every (min):", Location = new Point(12, 158), AutoSize = true };
        /// <summary>
        /// The repeat interval is in whole minutes, from 1 up to 525600 minutes (365 days).
        /// </summary>
        private readonly NumericUpDown repeatUpDown = new NumericUpDown { Location = new Point(160, 156), Size = new Size(80, 23), Minimum = 1, Maximum = 525600, Value = 60 };
        private readonly Label titleLabel = new Label { Location = new Point(12, 12), Size = new Size(348, 20), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private IProgressService progressService;
        private SharedFlowServerObjectScheduleConfiguration configuration;

        public WorkflowSchedulerForm()
        {
            Text = "Schedule";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(372, 232);
            var ok = new Button { Text = "OK", Location = new Point(204, 196), Size = new Size(75, 26) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(285, 196), Size = new Size(75, 26) };
            Controls.AddRange(new Control[] { titleLabel, enableCheckBox, new Label { Text = "Run as:", Location = new Point(12, 69), AutoSize = true }, userComboBox,
                new Label { Text = "Start:", Location = new Point(12, 99), AutoSize = true }, startPicker, endCheckBox, endPicker, repeatCheckBox, repeatUpDown, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // These handlers run only when Checked actually changes, so Bind also sets the Enabled
            // states directly.
            endCheckBox.CheckedChanged += (s, e) => endPicker.Enabled = endCheckBox.Checked;
            repeatCheckBox.CheckedChanged += (s, e) => repeatUpDown.Enabled = repeatCheckBox.Checked;
            // OK has no DialogResult of its own. SaveAsync sets DialogResult and closes the form
            // only after the server confirms the save.
            ok.Click += async (s, e) => await SaveAsync();
        }

        /// <summary>
        /// Read anew on each use from SessionHandler.Current, so it follows whichever session is
        /// current at the time of the call.
        /// </summary>
        private static IWorkflowAdminSession Session => SessionHandler.Current.AdminSession.WorkflowAdminSession;

        public void ProgressServiceSet(IProgressService service) => progressService = service;

        /// <summary>Shows the schedule of the workflow, or a new one starting now, for the given machine users.</summary>
        public async Task Bind(string workflowName, Guid serverObjectIdentifier, IEnumerable<SharedUserProfile> machineUsers)
        {
            titleLabel.Text = workflowName;
            // The list holds logins, and the saved MachineUser is matched against these strings.
            var users = machineUsers.Select(u => u.Login).ToList();
            userComboBox.DataSource = users;
            var load = Session.GetScheduleConfiguration(serverObjectIdentifier);
            // A null result means no schedule is stored yet. The new configuration starts now and
            // ends one day later: opened at 10:00, it shows today 10:00 to tomorrow 10:00.
            configuration = (progressService != null ? await progressService.ExecuteWithProgress(load) : await load)
                ?? new SharedFlowServerObjectScheduleConfiguration { ServerObjectIdentifier = serverObjectIdentifier, Start = DateTime.Now, End = DateTime.Now.AddDays(1) };
            enableCheckBox.Checked = configuration.Enable;
            // A saved machine user that is not in the list falls back to the first login, or to no
            // selection when the list is empty.
            userComboBox.SelectedItem = users.Contains(configuration.MachineUser) ? configuration.MachineUser : users.FirstOrDefault();
            // Clamp stops DateTimePicker from throwing on stored dates outside its range.
            startPicker.Value = Clamp(configuration.Start);
            endPicker.Value = Clamp(configuration.End);
            endCheckBox.Checked = configuration.HasEnd;
            // Set directly, since the CheckedChanged handler does not run when Checked keeps its
            // current value.
            endPicker.Enabled = configuration.HasEnd;
            repeatCheckBox.Checked = configuration.Repeat;
            // Keeps the stored interval inside 1..525600 so that setting Value cannot throw. A
            // zero interval shows 1, 90 minutes shows 90, and 400 days (576000 minutes) shows
            // 525600.
            repeatUpDown.Value = Math.Max(repeatUpDown.Minimum, Math.Min(repeatUpDown.Maximum, (decimal)configuration.RepeatInterval.TotalMinutes));
            repeatUpDown.Enabled = configuration.Repeat;
        }

        /// <summary>
        /// Any value before DateTimePicker.MinimumDateTime or after MaximumDateTime, such as
        /// DateTime.MinValue, is replaced by the current time. Values in range pass through
        /// unchanged.
        /// </summary>
        private static DateTime Clamp(DateTime value) => value < DateTimePicker.MinimumDateTime || value > DateTimePicker.MaximumDateTime ? DateTime.Now : value;

        private async Task SaveAsync()
        {
            // The controls are written into the object loaded by Bind, so any properties the form
            // does not show keep their loaded values when saved.
            configuration.Enable = enableCheckBox.Checked;
            configuration.MachineUser = userComboBox.SelectedItem as string;
            configuration.Start = startPicker.Value;
            // StartTz pairs the picked time with this machine's UTC offset for that moment.
            configuration.StartTz = new DateTimeOffset(startPicker.Value);
            configuration.HasEnd = endCheckBox.Checked;
            // End is copied even when there is no end date; in that case only EndTz is cleared to
            // null.
            configuration.End = endPicker.Value;
            configuration.EndTz = endCheckBox.Checked ? new DateTimeOffset(endPicker.Value) : null;
            configuration.Repeat = repeatCheckBox.Checked;
            configuration.RepeatInterval = TimeSpan.FromMinutes((double)repeatUpDown.Value);
            var save = Session.SaveScheduleConfiguration(configuration);
            var saved = progressService != null ? await progressService.ExecuteWithProgress(save) : await save;
            // On any result other than true, the dialog stays open with its values, so the user
            // can try again or cancel.
            if (saved != true)
            {
                MessageBox.Show("Could not save the schedule.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

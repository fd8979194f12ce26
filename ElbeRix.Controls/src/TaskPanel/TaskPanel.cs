/*
 * Swaps the single docked content control of a panel, with a docked message label standing in
 * whenever there is no content or a content task is still running. The synchronous
 * SetContentControl replaces and shows a control directly. The task overloads hide the current
 * content, show the loading text, await the task and then hand its result to the synchronous
 * overload. The content field and the label's text and visibility are the state all three
 * overloads keep in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Controls.TaskPanel
{
    /// <summary>
    /// Hosts one content control. Until there is one it shows IdleText; while a content task runs
    /// it shows LoadingText. A failed task brings back the previous content (or the idle text) and
    /// shows the error message below it.
    /// </summary>
    public class TaskPanel : Panel
    {
        private readonly Label messageLabel;
        private Control content;

        public TaskPanel()
        {
            // The label and any content control both dock Fill, so only their visibility decides
            // which one shows.
            messageLabel = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = SystemColors.GrayText,
                Font = new Font("Segoe UI", 8.25f)
            };
            Controls.Add(messageLabel);
        }

        [DefaultValue("")]
        public string IdleText { get; set; } = string.Empty;

        [DefaultValue("")]
        public string LoadingText { get; set; } = string.Empty;

        [Browsable(false)]
        public Control ContentControl => content;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // IdleText is usually assigned after construction, and its setter does not touch the
            // label, so the idle text goes in here when the control is created; the empty-text
            // check keeps a loading text that a task has already put up.
            if (content == null && string.IsNullOrEmpty(messageLabel.Text))
            {
                messageLabel.Text = IdleText;
            }
        }

        public void SetContentControl(Control control)
        {
            // The old control is removed only when it differs from the new one, so passing the
            // current control again keeps it in place.
            if (content != null && content != control)
            {
                Controls.Remove(content);
            }
            content = control;
            // Null clears the content and brings the idle text back.
            if (control == null)
            {
                messageLabel.Text = IdleText;
                messageLabel.Visible = true;
                return;
            }
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            messageLabel.Visible = false;
        }

        public Task SetContentControl<T>(Func<Task<T>> contentFactory)
            where T : Control
        {
            return SetContentControl(contentFactory());
        }

        public async Task SetContentControl<T>(Task<T> contentTask)
            where T : Control
        {
            var previous = content;
            if (previous != null)
            {
                previous.Visible = false;
            }
            messageLabel.Text = LoadingText;
            messageLabel.Visible = true;
            try
            {
                var control = await contentTask;
                // On success the earlier control leaves Controls, and content is reset so the
                // synchronous overload does not compare or remove it a second time.
                if (previous != null && previous != control)
                {
                    Controls.Remove(previous);
                }
                content = null;
                SetContentControl(control);
            }
            catch (Exception ex)
            {
                // On failure an earlier control is shown again and the loading text is hidden;
                // with none, the label falls back to the idle text. Either way the exception
                // message appears in a message box.
                if (previous != null)
                {
                    previous.Visible = true;
                    messageLabel.Visible = false;
                }
                else
                {
                    messageLabel.Text = IdleText;
                }
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

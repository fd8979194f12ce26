using System.Collections.Generic;
using System.Drawing;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// Keeps the realignable dialogs inside the screen's working area: a dialog that is announced
    /// is placed at its saved location, moved back inside the working area where it would stick
    /// out, and all open dialogs are checked again when the display settings change.
    /// </summary>
    public class FormRealigner : IMessageListener<DesignerDisplaySettings>, IMessageListener<IRealignableForm>
    {
        private readonly List<IRealignableForm> forms = new List<IRealignableForm>();
        private Rectangle workingArea;

        public FormRealigner(Rectangle workingArea)
        {
            this.workingArea = workingArea;
        }

        public void MessageReceived(DesignerDisplaySettings messageObject, MessageChangeType messageChangeType)
        {
            if (messageObject == null)
                return;
            workingArea = messageObject.workingArea;
            foreach (var form in forms.ToArray())
                Realign(form, form.Location);
        }

        public void MessageReceived(IRealignableForm messageObject, MessageChangeType messageChangeType)
        {
            if (messageObject == null)
                return;
            if (messageChangeType == MessageChangeType.Delete)
            {
                forms.Remove(messageObject);
                return;
            }
            if (!forms.Contains(messageObject))
                forms.Add(messageObject);
            Realign(messageObject, messageObject.FormLocationPoint());
        }

        private void Realign(IRealignableForm form, Point preferred)
        {
            if (workingArea.Width <= 0 || workingArea.Height <= 0)
                return;
            // A form larger than the working area is shrunk to fit it.
            if (form.Width > workingArea.Width)
                form.Width = workingArea.Width;
            if (form.Height > workingArea.Height)
                form.Height = workingArea.Height;
            // An unset saved location (0,0) centres the form in the working area.
            if (preferred.IsEmpty)
                preferred = new Point(workingArea.Left + (workingArea.Width - form.Width) / 2, workingArea.Top + (workingArea.Height - form.Height) / 2);
            var x = System.Math.Max(workingArea.Left, System.Math.Min(preferred.X, workingArea.Right - form.Width));
            var y = System.Math.Max(workingArea.Top, System.Math.Min(preferred.Y, workingArea.Bottom - form.Height));
            form.Location = new Point(x, y);
        }
    }
}

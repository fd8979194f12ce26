/*
 * Event data carrying the Form to show as an overlay.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    internal class ShowOverlayFormEventArgs : EventArgs
    {
        public Form Form { get; set; }
    }
}

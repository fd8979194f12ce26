/*
 * Shows an event step's settings in a property grid filling the content panel, so edits land on
 * the copy that Bind clones and passes in.
 */
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.StepConfiguration;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Edits an event step: the kind of event, its settings, filter and target variable.</summary>
    public class EventEditorForm : ConfigurationEditorForm<EventConfiguration>
    {
        private readonly AmazingPropertyGrid propertyGrid = new AmazingPropertyGrid { Dock = DockStyle.Fill, AutoScroll = true };

        public EventEditorForm()
        {
            ContentPanel.Controls.Add(propertyGrid);
        }

        protected override void ShowConfiguration(EventConfiguration configuration)
        {
            // A new adapter on each call, so a later Bind replaces what the grid shows.
            propertyGrid.PropertyGridAdapter = new ReflectingPropertyGridAdapter(configuration);
        }
    }
}

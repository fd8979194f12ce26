/*
 * Dialog that edits a SessionConfiguration through a property grid. The grid is bound only when
 * the form is first shown, so callers must assign SessionConfiguration before showing it. Save and
 * Cancel close the dialog with the matching result.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public partial class SessionConfigurationEditor : System.Windows.Forms.Form
    {
        public SessionConfigurationEditor()
        {
            InitializeComponent();
        }

        private void InitGrid()
        {
            void GridAdapterOnBeforeDisplayProperty(object sender, ElbeRix.Controls.PropertyGrid.ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
            {

            }

            var adapter = new ElbeRix.Controls.PropertyGrid.SortedReflectingPropertyGridAdapter(SessionConfiguration, new List<string>(), null);
            adapter.BeforeDisplayProperty += GridAdapterOnBeforeDisplayProperty;

            this.amazingPropertyGrid1.PropertyGridAdapter = adapter;
        }

        public SessionConfiguration SessionConfiguration { get; set; }

        /// <summary>
        /// Binding waits for Shown because the constructor runs before SessionConfiguration can be
        /// assigned, so binding there would hand the adapter null.
        /// </summary>
        private void IdentityConfigurationEditor_Shown(object sender, EventArgs e)
        {
            this.InitGrid();
        }
    }
}

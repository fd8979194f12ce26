/*
 * Edits an external provider in the property grid and saves it. Reload binds the provider, or a
 * new one, to a reflecting adapter in which Name and AuthorizationURL are typed controls that
 * write edits straight back into the object. Scopes are shown as a tag cloud in a second grid
 * section. Clicking it opens a scopes editor, and its OK button rebuilds the grid. Save sends the
 * provider and its scopes to the presenter.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.PropertyGrid.Model;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Util;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    public class AdminDetailsExternalProvider : AdminDetailsGridView
    {
        public SharedExternalProvider ExternalProvider { get; set; }

        public void Reload(SharedExternalProvider externalProvider)
        {
            // A null argument gives a new, empty provider, so the same view also serves to create
            // one.
            this.ExternalProvider = externalProvider ?? new SharedExternalProvider();
            this.buttonSave.Visible = true;
            this.buttonSave.Enabled = true;
            buttonRevert.Visible = false;
            ReflectingPropertyGridAdapter template = new ReflectingPropertyGridAdapter(this.ExternalProvider);
            // Scopes are edited through the tag cloud and dialog below rather than as a reflected
            // row, and Id is not shown.
            template.IgnoreProperties.Add(typeof(SharedExternalProvider).GetProperty("Scopes"));
            template.IgnoreProperties.Add(typeof(SharedExternalProvider).GetProperty("Id"));
            template.BeforeDisplayProperty += (object s, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e) =>
            {
                switch (e.PropertyInfo.Name)
                {
                    case "Name":
                        {
                            ElbeRix.Controls.TypeControls.TypeControl textBox = new ElbeRix.Controls.TypeControls.TypeControl();
                            // The callback writes each edit into ExternalProvider; a value that is
                            // not a string is stored as null.
                            textBox.Bind(typeof(string), null, (object val, bool script) => { this.ExternalProvider.Name = val as string; });
                            textBox.SetValue(this.ExternalProvider.Name);
                            e.Control = textBox;
                        }
                        break;
                    case "AuthorizationURL":
                        {
                            ElbeRix.Controls.TypeControls.TypeControl textBox = new ElbeRix.Controls.TypeControls.TypeControl();
                            textBox.Bind(typeof(string), null, (object val, bool script) => { this.ExternalProvider.AuthorizationURL = val as string; });
                            textBox.SetValue(this.ExternalProvider.AuthorizationURL);
                            e.Control = textBox;
                        }
                        break;
                }
            };
            // The editor receives ExternalProvider through the argument variable, so it edits the
            // object that gets saved.
            externalProvider = this.ExternalProvider;
            var rolesForm = new ScopesEditorForm(ref externalProvider) { StartPosition = FormStartPosition.CenterParent, Text = "Scopes" };
            // Each scope becomes one tag labelled with its name, drawn in a partly transparent
            // blue with white text.
            var tagInstances = ExternalProvider.Scopes.Select(r => new TagControl() { Text = r.Name, BackColor = Color.FromArgb(150, 0, 170, 229), ForeColor = Color.White });
            TagCloudControl tagCloud = new TagCloudControl(tagInstances, () => { rolesForm.ShowDialog(); });
            // After the dialog's OK, Reload rebuilds the whole grid from the same provider, so the
            // tag cloud shows the edited scopes and a new dialog is wired up.
            rolesForm._OkButton.Click += (object sender, System.EventArgs args) => { this.Reload(this.ExternalProvider); };
            // Combines the reflected rows with a custom section that holds the tag cloud at a
            // fixed height of 100, spanning the full width and expanded.
            var adapter = new AdapterCollection() {
                template,
                new PropertyGridModel(new IPropertyGridItem[] {
                    new PropertyGridModelItem {
                        Name = "Available Scopes",
                        SubAdapter = new ContentAdapter(tagCloud) { Height = 100, FullWidth = true, IsExpanded = true }
                    }
                })
            };
            amazingPropertyGrid.PropertyGridAdapter = adapter;
            amazingPropertyGrid.SetLabelColumnWidth(AmazingGridColumnWidthHelper.GetLabelColumnWidth(nameof(SharedExternalProvider)));
            AmazingGridColumnWidthHelper.AttachResizeEndedEvents(nameof(SharedExternalProvider), amazingPropertyGrid);
        }

        protected override async Task<bool> Save()
        {
            // Waits for the presenter's save under the progress service, then reports success by
            // returning true.
            await ProgressService.ExecuteWithProgress(Presenter.SaveExternalProvidersAsync(this.ExternalProvider, this.ExternalProvider.Scopes));
            return true;
        }
    }
}

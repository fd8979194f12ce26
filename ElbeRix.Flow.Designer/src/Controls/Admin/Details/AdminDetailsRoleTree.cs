/*
 * Shows an editable copy of a role group in a property grid, with an embedded role-structure
 * editor and an Assigned Users section, and saves it once it passes validation. Reload deep-copies
 * the incoming tree, so every edit touches only RoleTree until Save hands it to the presenter.
 * Renaming the group through the Name editor rewrites the first segment of every role path.
 * ValidateRoles checks name, display name and roles, and for a new group also looks for a name
 * clash among existing groups; on a clash it clears the name and calls Reload again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.PropertyGrid.Model;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    public class AdminDetailsRoleTree : AdminDetailsGridView
    {
        /// <summary>
        /// Set by Reload from whether the incoming tree had a null Name; only then does
        /// ValidateRoles fetch existing groups to check for a duplicate name.
        /// </summary>
        private bool _isNew;
        /// <summary>
        /// Working copy produced by Clone; the grid editors mutate this instance and Save sends it
        /// to the presenter.
        /// </summary>
        protected SharedRoleTree RoleTree { get; set; }

        public void Reload(SharedRoleTree roleTree)
        {
            _isNew = roleTree.Name == null;
            RoleTree = Clone(roleTree);
            
            // The same users control is handed to the role structure editor and also shown as the
            // Assigned Users section, so both parts of the grid share one instance.
            var users = new UsersByRoleControl(new List<string>(), Presenter);
            var adapter = new ReflectingPropertyGridAdapter(RoleTree);
            // Replaces the default editors for two RoleTree properties: Roles gets the embedded
            // structure editor and Name gets a custom text editor.
            adapter.BeforeDisplayProperty += (s, e) =>
            {
                if (e.PropertyInfo.Name.Equals("Roles"))
                {
                    var subTree = new RoleStructureControl(RoleTree, users, Presenter) { Padding = new Padding(20) };
                    e.SubAdapter = new ContentAdapter(subTree) { FullWidth = true, IsExpanded = true, Height = subTree.Height, };

                    // Edits made inside the structure editor do not pass through the adapter, so
                    // the adapter is told explicitly that the property changed.
                    subTree.StructureChanged += (_, __) =>
                    {
                        e.Adapter.OnPropertyChanged();
                    };
                }

                // Just making the name property read only
                if (e.PropertyInfo.Name == "Name")
                {
                    var control = new TypeControl();
                    // A null value sets Name to empty without touching paths or raising a change;
                    // an unchanged value does nothing; otherwise Name is set, role paths are
                    // rewritten and the change is raised, e.g. "Sales" to "Ops" turns path
                    // "Sales/Buyers" into "Ops/Buyers".
                    control.Bind(typeof(string), null, (val, script) =>
                    {
                        if (val == null)
                        {
                            RoleTree.Name = string.Empty;
                            return;
                        }

                        if(RoleTree.Name == val.ToString())
                            return;

                        RoleTree.Name = val as string;
                        UpdateRolePaths(RoleTree.Name, RoleTree.Roles);
                        e.Adapter.OnPropertyChanged(null, val);
                    }, false);
                    control.SetValue(RoleTree.Name, false);
                    control.Padding = new Padding(1, 3, 3, 3);
                    // Editable only while the name is null or empty, that is for a new group or
                    // after a clash cleared it.
                    control.Enabled = string.IsNullOrEmpty(RoleTree.Name);
                    e.Control = control;
                }
            };
            // The grid holds two sections: the reflected RoleTree properties and an expanded
            // Assigned Users section.
            var propertyGridAdapter = new AdapterCollection
            {
                adapter,
                CreatePropertyGridModel("Assigned Users", new ContentAdapter(users) { FullWidth = true, IsExpanded = true, Height = users.Height }, false, true)
            };
            amazingPropertyGrid.PropertyGridAdapter = propertyGridAdapter;
            // The label column width is stored per type name and reapplied whenever the user
            // resizes it.
            amazingPropertyGrid.SetLabelColumnWidth(AmazingGridColumnWidthHelper.GetLabelColumnWidth(nameof(SharedRoleTree)));
            AmazingGridColumnWidthHelper.AttachResizeEndedEvents(nameof(SharedRoleTree), amazingPropertyGrid);
        }

        /// <summary>
        /// Returns false without saving when validation fails; otherwise returns true after the
        /// save finishes under the progress indicator.
        /// </summary>
        protected override async Task<bool> Save()
        {
            // Validate all
            if (!await ValidateRoles())
                return false;

            await ProgressService.ExecuteWithProgress(Presenter.SaveRoleTreeAsync(RoleTree));
            return true;
        }

        protected async Task<bool> ValidateRoles()
        {
            // Both Name and DisplayName are required.
            if (string.IsNullOrEmpty(RoleTree.Name) || string.IsNullOrEmpty(RoleTree.DisplayName))
            {
                MessageBox.Show("You must provide a name and ID for the role group!", "Provide name and ID", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (RoleTree.Roles == null || !RoleTree.Roles.Any())
            {
                MessageBox.Show("Role group does not contain any roles!", "No roles", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (_isNew)
            {
                var roleTrees = await Presenter.GetRoleTreesAsync();
                if (roleTrees.Any(r => r.Name == RoleTree.Name))
                {
                    MessageBox.Show("Role group with name " + RoleTree.Name + " already exists!", "Role already exists", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The clashing name is cleared and pushed into the role paths, then the grid
                    // is rebuilt. Since the name is now null, Reload treats the group as new
                    // again and unlocks the name field.
                    RoleTree.Name = null;
                    UpdateRolePaths(RoleTree.Name, RoleTree.Roles);
                    Reload(RoleTree);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Round-trips the tree through DataContractSerializer to get a deep copy, so the caller's
        /// object and its roles stay untouched by grid edits; the runtime type is used so the
        /// serializer matches the actual object.
        /// </summary>
        private static SharedRoleTree Clone(SharedRoleTree roleTree)
        {
            using (var ms = new MemoryStream())
            {
                var serializer = new DataContractSerializer(roleTree.GetType());
                serializer.WriteObject(ms, roleTree);
                ms.Position = 0;
                return serializer.ReadObject(ms) as SharedRoleTree;
            }
        }

        /// <summary>
        /// Wraps a content adapter as the single named item of its own grid model.
        /// </summary>
        private PropertyGridModel CreatePropertyGridModel(string name, IAmazingPropertyGridAdapter contentAdapter, bool readOnly = false, bool isExpanded = false)
        {
            var model = new PropertyGridModel
            {
                new PropertyGridModelItem
                {
                    Name = name,
                    SubAdapter = contentAdapter,
                }
            };

            model.IsExpanded = isExpanded;
            return model;
        }

        /// <summary>
        /// Replaces the first '/'-separated segment of each role path with the name, recursing into
        /// children. Example: name "HR" and path "Old/Managers/Leads" give "HR/Managers/Leads"; a
        /// path without '/' is replaced entirely. A null name joins as empty, so "Old/X" becomes
        /// "/X".
        /// </summary>
        private void UpdateRolePaths(string name, List<SharedRole> roles)
        {
            foreach (var role in roles)
            {
                var parts = role.Path.Split('/');
                parts[0] = name;  // First path is the name
                role.Path = string.Join("/", parts);
                UpdateRolePaths(name, role.Children);
            }
        }
    }
}

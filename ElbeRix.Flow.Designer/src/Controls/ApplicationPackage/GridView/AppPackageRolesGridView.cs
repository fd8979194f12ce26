/*
 * Lists role trees one per row in a single multi-select "Role" column, showing each DisplayName
 * and keeping the SharedRoleTree in the row's Tag.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Controls.ApplicationPackage.GridView {
    public class AppPackageRolesGridView : AppPackageRolesGridViewWorkAround {
        public AppPackageRolesGridView() {
            MultiSelect = true;
        }

        /// <summary>
        /// Rebuilds the columns and rows from scratch each time, treating null as an empty list.
        /// Selection is cleared so no row starts selected.
        /// </summary>
        public void Reload(List<SharedRoleTree> roleGroups) {
            roleGroups = roleGroups ?? new List<SharedRoleTree>();

            Columns.Clear();
            Rows.Clear();

            Columns.Add(CreateColumn("Role"));

            foreach (SharedRoleTree roleGroup in roleGroups) {
                int index = Rows.Add();
                System.Windows.Forms.DataGridViewRow row = Rows[index];
                row.Tag = roleGroup;
                row.Cells[0].Value = roleGroup.DisplayName;
            }

            ClearSelection();
        }
    }

    public class AppPackageRolesGridViewWorkAround : AppPackageGridView<SharedRoleTree> {
    }
}

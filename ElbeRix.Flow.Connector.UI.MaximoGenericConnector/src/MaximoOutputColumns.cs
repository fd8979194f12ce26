/*
 * Lets the user choose which of a web method's service response columns to include and under what
 * name. Bind fills one row per service column, a click on the Include cell toggles the box and
 * unlocks or clears the name cell, and OK rebuilds UserResponseColumns from the checked rows, so
 * the property stays null until OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.WsRuntime;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector {
	public partial class MaximoOutputColumns : Form {
		public MaximoOutputColumns() {
			InitializeComponent();
			checkBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			serviceNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			userNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// Selection colours match the normal cell colours, so the read-only columns show no
			// selection highlight.
			checkBoxColumn.CellTemplate.Style.SelectionBackColor = SystemColors.Window;
			serviceNameColumn.CellTemplate.Style.SelectionForeColor = outputColumnsGrid.DefaultCellStyle.ForeColor;
			serviceNameColumn.CellTemplate.Style.SelectionBackColor = SystemColors.Control;
			serviceNameColumn.CellTemplate.Style.BackColor = SystemColors.Control;
			userNameColumn.CellTemplate.Style.SelectionBackColor = SystemColors.Control;
			userNameColumn.SetCellTemplate<ElbeRix.Controls.GridControls.CustomColumns.DataGridVariableTextBox>();
		}

		public List<WsResponseColumn> UserResponseColumns { get; private set; }

		public void Bind(WsMethod wsMethod) {
			// For service columns A and B with one user column {A, "Alpha"}, the rows become
			// (true, A, Alpha) and (false, B, empty).
			foreach (string serviceColumn in wsMethod.ServiceResponseColumns) {
				WsResponseColumn responseColumn = wsMethod.UserResponseColumns.FirstOrDefault(p => p.ServiceColumnName == serviceColumn);
				outputColumnsGrid.Rows.Add(responseColumn != null, serviceColumn, responseColumn == null
					? null
					: responseColumn.UserColumnName);
				// Users cannot add rows, so the last row is always the one just added.
				DataGridViewRow row = outputColumnsGrid.Rows[outputColumnsGrid.Rows.Count - 1];
				UpdateUserNameCell(row);
			}
		}

		private void okButton_Click(object sender, EventArgs e) {
			UserResponseColumns = new List<WsResponseColumn>();
			foreach (DataGridViewRow row in outputColumnsGrid.Rows.Cast<DataGridViewRow>().Where(row => (bool)row.Cells[checkBoxColumn.Name].Value)) {
				string serviceColumnName = (string)row.Cells[serviceNameColumn.Name].Value;
				string userName = (string)row.Cells[userNameColumn.Name].Value;
				// A blank name falls back to the service name, so STATUS left empty is saved as
				// STATUS.
				userName = string.IsNullOrEmpty(userName) ? serviceColumnName : userName;
				UserResponseColumns.Add(new WsResponseColumn { ServiceColumnName = serviceColumnName, UserColumnName = userName });
			}
		}

		private void outputColumnsGrid_MouseClick(object sender, MouseEventArgs e) {
			DataGridView.HitTestInfo hit = outputColumnsGrid.HitTest(e.X, e.Y);
			if (outputColumnsGrid.CurrentCell == null || hit.Type != DataGridViewHitTestType.Cell
				|| hit.RowIndex != outputColumnsGrid.CurrentCell.RowIndex
				|| hit.ColumnIndex != outputColumnsGrid.CurrentCell.ColumnIndex) {
				return;
			}
			
			if (outputColumnsGrid.CurrentCell.OwningColumn.Name == checkBoxColumn.Name) {
				// The Include column is read-only, so the check box is flipped here rather than by
				// the grid.
				outputColumnsGrid.CurrentCell.Value = !(bool)outputColumnsGrid.CurrentCell.Value;
			}
			
			UpdateUserNameCell(outputColumnsGrid.CurrentCell.OwningRow);
		}

		/// <summary>
		/// Checked rows get a white, editable name cell; unchecked rows get a grey, read-only one
		/// and lose the typed name, so OK then uses the service name.
		/// </summary>
		private void UpdateUserNameCell(DataGridViewRow row) {
			bool include = (bool)row.Cells[checkBoxColumn.Name].Value;
			DataGridViewCell cell = row.Cells[userNameColumn.Name];
			if (include) {
				cell.Style.BackColor = SystemColors.Window;
				cell.ReadOnly = false;
			} else {
				cell.Style.BackColor = SystemColors.Control;
				cell.ReadOnly = true;
				cell.Value = null;
			}
		}
	}
}

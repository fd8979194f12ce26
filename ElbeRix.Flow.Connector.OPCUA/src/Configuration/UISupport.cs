/*
 * Builds WinForms property-grid editors for a certificate identifier wrapper, plus a generic modal
 * dialog for editing any item. The certificate grid shows a different set of properties, in a
 * different order, depending on the load mode. It does this by changing one shared sortOrder list
 * and the adapter's ignore list in place, then reloading the adapter and assigning it to the grid
 * again. Custom row controls are swapped in through the adapter's BeforeDisplayProperty event.
 * ShowEditItemForm puts a grid in a form and returns whether the validator accepted the item.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
	internal class UISupport
	{
		/// <summary>
		/// Clears and refills the caller's list object instead of returning a new one, so the list
		/// already given to the adapter changes too. Entries are display names, so each listed
		/// property needs a DisplayNameAttribute; a property that isn't found adds a null entry.
		/// </summary>
		private static void AddDefaultSorting(List<string> sortOrder)
		{
			Type objType = typeof(CertificateIdentifierWrapper);
			sortOrder.Clear();
			sortOrder.AddRange(new List<string>()
			{
				objType.GetProperty("CertificationLoadMode")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("StoreType")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("StorePath")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("SubjectName")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("Thumbprint")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("ValidationOptions")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName
			});
		}

		/// <summary>
		/// Order for embedded mode: RawData takes the place of the store type and path, and
		/// ValidationOptions moves ahead of SubjectName and Thumbprint.
		/// </summary>
		private static void AddRawSorting(List<string> sortOrder)
		{
			Type objType = typeof(CertificateIdentifierWrapper);
			sortOrder.Clear();
			sortOrder.AddRange(new List<string>()
			{
				objType.GetProperty("CertificationLoadMode")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("RawData")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("ValidationOptions")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("SubjectName")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
				objType.GetProperty("Thumbprint")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
			});
		}

		public static AmazingPropertyGrid GetPropertyGridForCertificateIdentifierWrapper(CertificateIdentifierWrapper item)
		{
			var propertyGrid = new AmazingPropertyGrid();

			var sortOrder = new List<string>();

			// Used by ReloadPropertyGrid to look up the PropertyInfo objects it adds to the ignore
			// list.
			Type objType = typeof(CertificateIdentifierWrapper);

			// Only a starting value; the call to ReloadPropertyGrid before returning replaces it
			// with the order for the current mode.
			AddDefaultSorting(sortOrder);

			var gridAdapter = new SortedReflectingPropertyGridAdapter(item, sortOrder);

			// Changing the load mode runs ReloadPropertyGrid again, which swaps the hidden
			// properties and the order.
			gridAdapter.RegisterForPropertyChangeNotification("CertificationLoadMode", o1 => ReloadPropertyGrid());
			// A case replaces the default editor only by setting eventArgs.Control; any property
			// not handled here keeps the adapter's own editor.
			gridAdapter.BeforeDisplayProperty += (sender, eventArgs) =>
			{
				switch (eventArgs.PropertyInfo.Name)
				{
					case "RawData":
						{
							Panel panel = GetRowPanel();

							Label label = GetLeftLabel(panel);
							// For example, a 1234-byte file shows "Certificate loaded (1234
							// bytes)".
							label.Text = item.RawData is null ? "No certificate loaded" : $"Certificate loaded ({item.RawData.Length} bytes)";

							var editButton = GetEditButton();

							// Export and clear reuse the edit-button factory and are retitled
							// below; both are enabled only when there is at least one byte of
							// data.
							var exportButton = GetEditButton();
							var clearButton = GetEditButton();
							clearButton.Enabled = item.RawData != null && item.RawData.Length > 0;
							exportButton.Enabled = item.RawData != null && item.RawData.Length > 0;
							editButton.Text = "LOAD";
							editButton.Click += (sender1, args1) =>
							{
								var fileDialog = new OpenFileDialog();

								fileDialog.Filter = "Certificate files (*.der;*.pfx;*.pem)|*.der;*.pfx;*.pem";

								if (DialogResult.OK == fileDialog.ShowDialog())
								{
									// The whole file is stored as raw bytes with no parsing here;
									// then the adapter is reloaded and reassigned, the same
									// refresh step ReloadPropertyGrid uses.
									item.RawData = File.ReadAllBytes(fileDialog.FileName);

									clearButton.Enabled = true;
									exportButton.Enabled = true;

									gridAdapter.ReloadItems();
									propertyGrid.PropertyGridAdapter = gridAdapter;
								}
							};

							exportButton.Text = "EXPORT";
							exportButton.Click += (sender1, args1) =>
							{
								if (item.RawData != null && item.RawData.Length > 0)
								{
									var fileDialog = new SaveFileDialog();

									fileDialog.Filter = "Certificate files (*.der)|*.der";
									fileDialog.AddExtension = true;
									fileDialog.OverwritePrompt = true;

									if (DialogResult.OK == fileDialog.ShowDialog())
									{
										File.WriteAllBytes(fileDialog.FileName, item.RawData);
									}
								}
							};

							clearButton.Text = "CLEAR";
							clearButton.Click += (sender1, args1) =>
							{
								if (item.RawData != null && item.RawData.Length > 0)
								{
									// Button2 (No) is the default, so pressing Enter on the prompt
									// does not clear the data.
									if (DialogResult.Yes == MessageBox.Show("Are you sure you want to remove certificate data? Operation is not possible to undo, certificate has to be reloaded from file system.", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
									{
										// Subject and thumbprint are blanked together with the
										// data, so the embedded-mode labels do not keep showing
										// the removed certificate.
										item.RawData = null;
										item.Thumbprint = string.Empty;
										item.SubjectName = string.Empty;

										clearButton.Enabled = false;
										exportButton.Enabled = false;

										gridAdapter.ReloadItems();
										propertyGrid.PropertyGridAdapter = gridAdapter;
									}
								}
							};

							panel.Controls.Add(clearButton);
							panel.Controls.Add(editButton);
							panel.Controls.Add(exportButton);
							panel.Controls.Add(label);
							eventArgs.Control = panel;
						}
						break;

					case "SubjectName":
						{
							// Only in Embedded mode is the value shown as a plain label; in other
							// modes the default editor stays in place.
							if (item.CertificationLoadMode == CertificationLoadMode.Embedded)
							{
								Panel panel = GetRowPanel();

								Label label = GetLeftLabel(panel);
								label.Text = item.SubjectName;
								panel.Controls.Add(label);
								eventArgs.Control = panel;
							}
						}
						break;

					case "Thumbprint":
						{
							if (item.CertificationLoadMode == CertificationLoadMode.Embedded)
							{
								Panel panel = GetRowPanel();

								Label label = GetLeftLabel(panel);
								label.Text = item.Thumbprint;
								panel.Controls.Add(label);
								eventArgs.Control = panel;
							}
						}
						break;

					case "ValidationOptions":
						{
							Panel panel = GetRowPanel();

							// Uses the fixed small gray bold label font instead of copying the
							// panel's font, as the other rows do.
							Label label = GetLeftLabel();
							label.Text = item.ValidationOptions.ToString();

							var editButton = GetEditButton();

							// The item changes only when the dialog returns OK; the label text is
							// updated in place without reloading the grid.
							editButton.Click += (o, args) =>
							{
								var editor = new ValidationOptionsEditor();

								editor.Options = item.ValidationOptions;

								if (editor.ShowDialog() == DialogResult.OK)
								{
									item.ValidationOptions = editor.Options;
									label.Text = item.ValidationOptions.ToString();
								}
							};

							panel.Controls.Add(label);
							panel.Controls.Add(editButton);

							eventArgs.Control = panel;
						}
						break;

				}
			};

			// Local function that shares item, gridAdapter, sortOrder and propertyGrid with the
			// handlers above. RemoveAll drops every copy of a name, so the repeated Adds from
			// switching modes back and forth cannot leave a property hidden. Any mode other than
			// these two only reloads.
			void ReloadPropertyGrid()
			{
				switch (item.CertificationLoadMode)
				{
					case CertificationLoadMode.Embedded:
						{
							// Embedded mode hides the store fields and shows RawData;
							// PrivateKeyStore does the reverse.
							gridAdapter.IgnoreProperties.Add(objType.GetProperty("StorePath"));
							gridAdapter.IgnoreProperties.Add(objType.GetProperty("StoreType"));

							gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == "RawData");

							AddRawSorting(sortOrder);
						}
						break;

					case CertificationLoadMode.PrivateKeyStore:
						{
							gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == "StorePath");
							gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == "StoreType");
							gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == "Thumbprint");
							gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == "SubjectName");

							gridAdapter.IgnoreProperties.Add(objType.GetProperty("RawData"));
							AddDefaultSorting(sortOrder);
						}
						break;
				}

				gridAdapter.ReloadItems();
				propertyGrid.PropertyGridAdapter = gridAdapter;
			}

			ReloadPropertyGrid();

			return propertyGrid;
		}

		/// <summary>
		/// Fixed 6.75 pt bold gray font, filling its parent and left-centred.
		/// </summary>
		internal static Label GetLeftLabel()
		{
			return new Label
			{
				Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, 0),
				ForeColor = Color.Gray,
				Dock = DockStyle.Fill,
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleLeft
			};
		}

		internal static Label GetLeftLabel(Control fontsAndColorsFrom)
		{
			return new Label
			{
				Font = fontsAndColorsFrom.Font,
				ForeColor = fontsAndColorsFrom.ForeColor,
				Dock = DockStyle.Fill,
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleLeft
			};
		}

		/// <summary>
		/// Every button starts with the text "EDIT" and is docked right, so buttons added later to
		/// a row panel stack to the left of earlier ones.
		/// </summary>
		internal static TextOnlyButton GetEditButton()
		{
			return new TextOnlyButton
			{
				ActiveForeColor = Color.FromArgb(0, 0, 64),
				DisabledForeColor = Color.LightGray,
				DrawLines = false,
				Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, 0),
				ForeColor = Color.Gray,
				HoverForeColor = Color.FromArgb(0, 192, 192),
				Location = new Point(331, 1),
				SelectedTab = false,
				Size = new Size(40, 23),
				Text = "EDIT",
				Dock = DockStyle.Right
			};
		}

		/// <summary>
		/// Fixed 26-pixel row height with no docking; callers fill it with docked labels and
		/// buttons.
		/// </summary>
		internal static Panel GetRowPanel()
		{
			return new Panel
			{
				BackColor = Color.White,
				Height = 26
			};
		}

		/// <summary>
		/// Returns true only when OK (the button or Ctrl+Enter) finds no validator errors and
		/// closes the form; closing the form any other way leaves the result false.
		/// </summary>
		internal static bool ShowEditItemForm<T>(T item, IList<T> allExistingItems, string header, Func<T, IList<T>, IList<string>> validator, AmazingPropertyGrid amazingPropertyGrid = null, Icon icon = null, bool isNewItem = true)
		where T : class
		{
			// With no grid supplied, a plain reflecting adapter over the item is used, with no
			// custom rows or ordering.
			if (amazingPropertyGrid is null)
			{
				amazingPropertyGrid = new AmazingPropertyGrid
				{
					Dock = DockStyle.Fill,
					PropertyGridAdapter = new ReflectingPropertyGridAdapter(item)
				};
			}

			var f = new Form
			{
				Size = new Size(500, 450),
				Icon = icon ?? Form.ActiveForm?.Icon,
				ControlBox = false,
				Font = Form.ActiveForm?.Font ?? new Font("Segoe UI", 8.75F, FontStyle.Regular, GraphicsUnit.Point, 0),
				Padding = new Padding(9),
				StartPosition = FormStartPosition.CenterParent,
				Text = header,
				FormBorderStyle = FormBorderStyle.SizableToolWindow,
				KeyPreview = true
			};

			amazingPropertyGrid.Dock = DockStyle.Fill;

			var okButton = new Button { Text = "OK", Dock = DockStyle.Right };
			Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Right };

			// Stays hidden until the form is shown, when the Shown handler makes it visible and
			// rebuilds the grid.
			var panelMain = new Panel
			{
				Padding = new Padding(0, 0, 0, 9),
				Dock = DockStyle.Fill,
				Visible = false
			};
			panelMain.Controls.Add(amazingPropertyGrid);

			var panelBottom = new Panel
			{
				Height = 32,
				Padding = new Padding(9, 0, 0, 9),
				Dock = DockStyle.Bottom,
			};

            panelBottom.Controls.Add(okButton);
            // Cancel is offered only for new items; an existing item can be closed only through
            // OK, which still has to pass validation.
            if (isNewItem)
            {
                panelBottom.Controls.Add(cancel);
            }

            bool itemOk = false;

			okButton.Click += (sender1, args1) =>
			{
				// The validator gets the item and the whole list; an empty result counts as valid,
				// otherwise the messages are shown one per line and the form stays open.
				var errors = validator(item, allExistingItems);
				if (errors.Any())
				{
					MessageBox.Show(string.Join("\r\n", errors), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				itemOk = true;
				f.Close();
			};

			cancel.Click += (sender1, args1) =>
			{
				itemOk = false;
				f.Close();
			};

			f.Controls.Add(panelMain);
			f.Controls.Add(panelBottom);

			// Reassigning the adapter to itself rebuilds the rows once the panel is visible; the
			// first row's editor then gets focus, if there is one.
			f.Shown += (a, c) =>
			 {
				 panelMain.Show();
				 amazingPropertyGrid.PropertyGridAdapter = amazingPropertyGrid.PropertyGridAdapter;
				 amazingPropertyGrid.Controls.OfType<PropertyGridRowControl>().FirstOrDefault()?.EditorControl?.Focus();
			 };

			// KeyPreview lets the form see Ctrl+Enter even when a child control has focus; the
			// local function repeats the OK button's logic.
			f.KeyUp += (sender, args) =>
			{
				if (args.Control && args.KeyCode == Keys.Enter)
				{
					okButton1_Click(okButton, EventArgs.Empty);
				}

				void okButton1_Click(object sender1, EventArgs args1)
				{
					var errors = validator(item, allExistingItems);
					if (errors.Any())
					{
						MessageBox.Show(string.Join("\r\n", errors), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					itemOk = true;
					f.Close();
				}
			};

			// Blocks until the form closes, so itemOk holds the final result when it is read.
			f.ShowDialog();

			return itemOk;
		}
	}
}

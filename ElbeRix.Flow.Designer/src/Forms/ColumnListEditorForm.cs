/*
 * Provides a dialog for editing a grid's column list. Bind fills a ViewListBox with the given
 * columns, and each row gets a GridColumnEditorControl. Selecting a row builds a property-grid
 * adapter for that column's configuration. Some properties are swapped for code editors. Their
 * tokenizers get either the outer variable space or a row space built from the current columns and
 * the source table's members. A date column is shielded from removal and from moving down, and
 * nothing may move above it while it is first. Call Bind before showing the form, then read the
 * edited rows back through Columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.ViewListBox;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ScintillaNET;

using ElbeRix.Flow.Designer.Controls.UserStepProperties;
namespace ElbeRix.Flow.Designer.Forms
{
    public class ColumnListEditorForm : Form
    {
        /// <summary>
        /// When true, CreateAdapter hides MatchWhenScanningBarcode for value-list, text, numeric
        /// and computed configurations, and hides CellColor for every configuration.
        /// </summary>
        private readonly bool isCalendar;
        /// <summary>
        /// Members of the source table variable resolved in Bind, or an empty collection when there
        /// is no source or it does not resolve to a table. Row editors, row variable spaces and the
        /// map-all action all read it.
        /// </summary>
        private IVariableSpace sourceColumns;
        private string[] languageCodes;
        private string defaultLanguage;
        /// <summary>
        /// Space handed to Bind. Default-value editors tokenize against it directly, and every row
        /// variable space is built on top of it.
        /// </summary>
        private IVariableSpace outerVariableSpace;
        /// <summary>
        /// Button label offered when HasRemovableColumns is false; the click handler decides its
        /// action from HasRemovableColumns, not from this text.
        /// </summary>
        private const string MapAllText = "Add All Columns";
        private const string RemoveAllText = "Remove All Columns";

        private IContainer components;
        private SplitContainer splitContainer1;
        private ViewListBox columnListBox;
        private AmazingPropertyGrid propertyEditor;
        private Button okButton;
        private Button cancelButton;
        private Button addColumnButton;
        private Button removeColumnButton;
        private FlowHelpProvider flowHelpProvider1;
        private Button mapAllColumnsButton;

        /// <summary>
        /// Row-creation and selection handlers are hooked only at run time, so the designer never
        /// builds row editors.
        /// </summary>
        public ColumnListEditorForm(bool isCalendar)
        {
            InitializeComponent();
            if (!DesignMode)
            {
                Icon = Icon.FromHandle(ScriptEditorIcons.TableIcon.GetHicon());
                columnListBox.CreateRow += ColumnListBox_CreateRow;
                columnListBox.SelectionChanged += ColumnListBox_SelectionChanged;
            }
            this.isCalendar = isCalendar;
        }

        private void ColumnListEditorForm_OnLoad(object sender, EventArgs e)
        {
            // Replaces the designer's ClientSize with the size saved when the dialog last closed.
            ClientSize = Properties.Settings.Default.ColumnListWindowSize;
        }

        private void ColumnListEditorForm_OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Settings are written only when the size actually changed, avoiding a save on every
            // close.
            if (Properties.Settings.Default.ColumnListWindowSize == ClientSize)
            {
                return;
            }
            Properties.Settings.Default.ColumnListWindowSize = ClientSize;
            Properties.Settings.Default.Save();
        }

        public void Bind(
              IEnumerable<Column> columns,
              IVariableSpace variableSpace,
              VariableUsage sourceOrNull,
              IEnumerable<string> languageCodes,
              string defaultLanguage)
        {
            // ColumnListBox_CreateRow binds each row editor with sourceColumns, languageCodes and
            // defaultLanguage, so these fields are assigned before any row is added below.
            this.languageCodes = languageCodes.ToArray();
            this.defaultLanguage = defaultLanguage;
            outerVariableSpace = variableSpace;
            // Each null-conditional step falls back to an empty collection: a null source, an
            // unresolved variable, or a non-table all give no source columns.
            sourceColumns = new WorkflowVariableCollection(
                    sourceOrNull
                        ?.TryResolveVariableOrNull<TableVariable>(variableSpace)
                        ?.Members.Values ?? Enumerable.Empty<WorkflowVariable>()
                );
            foreach (var column in columns)
            {
                if (IsDateConfiguration(column))
                {
                    // Set as soon as any bound column is a date column, wherever it sits in the
                    // list.
                    columnListBox.LockFirstRow = true;
                }

                // Rows receive the results of Clone, and Columns returns those rows rather than
                // the objects passed in.
                columnListBox.Rows.Add(column.Clone());
            }

            // Once anything besides a lone date column is present, the button offers removal
            // instead of mapping.
            if (HasRemovableColumns(columns))
            {
                mapAllColumnsButton.Text = RemoveAllText;
            }
        }

        /// <summary>
        /// Returns false for an empty list or a list holding exactly one date column, and true
        /// otherwise. For example, [date] gives false, while [date, text] or a single text column
        /// gives true. The sequence is enumerated up to three times.
        /// </summary>
        private bool HasRemovableColumns(IEnumerable<Column> columns)
        {
            if (!columns.Any())
            {
                return false;
            }

            if (columns.Count() == 1 && IsDateConfiguration(columns.First()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Live view of the list's rows, holding any edits made in the dialog.
        /// </summary>
        public IEnumerable<Column> Columns
        {
            get { return columnListBox.Rows.Cast<Column>(); }
        }

        /// <summary>
        /// Builds the editor for one row and routes its change and move events back to this form.
        /// </summary>
        private void ColumnListBox_CreateRow(object sender, ViewListBox.CreateRowEventArgs e)
        {
            var editor = new GridColumnEditorControl { Dock = DockStyle.Fill };
            editor.Bind((Column)e.Item, sourceColumns, languageCodes, defaultLanguage);
            editor.ConfigurationChanged += RowControl_ConfigurationChanged;
            editor.MoveUp += RowControl_MoveUp;
            editor.MoveDown += RowControl_MoveDown;
            e.Control = editor;
        }

        private async void RowControl_ConfigurationChanged(object sender, EventArgs e)
        {
            // Rebuilds the property grid for the selected column rather than the sender's column,
            // so a row change that replaces the configuration shows the new properties.
            await ShowProperties(columnListBox.SelectedItem as Column);
        }

        private void RowControl_MoveDown(object sender, EventArgs e)
        {
            var column = ((GridColumnEditorControl)sender).Column;
            // A date column never moves down.
            if(IsDateConfiguration(column))
            {
                return;
            }
            columnListBox.MoveDown(column);
        }

        private void RowControl_MoveUp(object sender, EventArgs e)
        {
            var column = ((GridColumnEditorControl)sender).Column;
            var index = columnListBox.Rows.IndexOf(column);
            var firstColumn = columnListBox.Rows[0] as Column;
            // Worked case for rows [date, A, B]: A at index 1 stays put because the first row is a
            // date column, while B at index 2 may move up. When the first row is not a date
            // column, any row may move up.
            if (index > 1 || !IsDateConfiguration(firstColumn))
            {
                columnListBox.MoveUp(((GridColumnEditorControl)sender).Column);
            }
        }

        private async void ColumnListBox_SelectionChanged(object sender, EventArgs e)
        {
            await ShowProperties(columnListBox.SelectedItem as Column);
        }

        private void AddColumnButton_Click(object sender, EventArgs e)
        {
            var column = new Column();
            columnListBox.Rows.Add(column);
            // Selecting the new row raises SelectionChanged, which refreshes the property grid for
            // it.
            columnListBox.SelectedItem = column;
            // A newly added column is a non-date row, so removal becomes the available bulk
            // action.
            mapAllColumnsButton.Text = RemoveAllText;
        }

        private void RemoveColumnButton_Click(object sender, EventArgs e)
        {
            var columnToDelete = columnListBox.SelectedItem as Column;

            // Date columns stay in the list; the remove button leaves them untouched.
            if(!IsDateConfiguration(columnToDelete))
            { 
                columnListBox.Rows.Remove(columnToDelete);
            }

            // Restores the map label once only nothing or a lone date column remains.
            if (!HasRemovableColumns(columnListBox.Rows.Cast<Column>()))
            {
                mapAllColumnsButton.Text = MapAllText;
            }
        }

        /// <summary>
        /// Built fresh from the current rows on every call, so it reflects columns added, removed
        /// or renamed since the last call.
        /// </summary>
        private async ValueTask<IVariableSpace> CreateRowVariableSpace()
        {
            return await GridRowVariableSpace.Create(Columns.ToList(), outerVariableSpace, sourceColumns);
        }

        private async ValueTask ShowProperties(Column column)
        {
            // No selection, or a column without a configuration, clears the grid.
            if (column?.ConfigurationOrNull == null)
            {
                propertyEditor.PropertyGridAdapter = null;
                return;
            }

            var adapter = await CreateAdapter(column.ConfigurationOrNull, isCalendar);
            // The row space is captured once here. Localized-string editors created later for this
            // adapter use this snapshot until the selection changes again.
            var rowSpace = await CreateRowVariableSpace();
            adapter.BeforeDisplayProperty += (_, e) =>
            {
                if (e.PropertyInfo.PropertyType == typeof(DesignerLocalizedString))
                {
                    // Every DesignerLocalizedString property gets a template-string editor that
                    // can reference row values in each language.
                    UserStepPropertyGridAdapterHelper.CreateLocalizedTemplateStringControl(e, rowSpace, languageCodes, defaultLanguage);
                }
            };
            propertyEditor.PropertyGridAdapter = adapter;
        }

        private async ValueTask<ReflectingPropertyGridAdapter> CreateAdapter(ColumnConfiguration configuration, bool isCalendar)
        {
            ReflectingPropertyGridAdapter adapter;
            // Value-list and computed types are tested before text, and only text configurations
            // flagged as date columns take the read-only date adapter. Anything else, including
            // non-date text, gets the default adapter.
            if (configuration is ValueListColumnConfiguration valueList)
            {
                adapter = await CreateValueListAdapter(valueList);
            }
            else if (configuration is ComputedColumnConfiguration computed)
            {
                adapter = await CreateComputedAdapter(computed);
            }
            else if (configuration is TextColumnConfiguration textColumn && textColumn.IsDateColumn)
            {
                adapter = await CreateDateAdapter(textColumn);
            }
            else
            {
                adapter = await CreateDefaultableColumnAdapter(configuration);
            }

            // In calendar mode, at most one of these branches hides the barcode-matching property,
            // chosen by the configuration type.
            if (isCalendar && configuration is ValueListColumnConfiguration)
            {
                adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(ValueListColumnConfiguration.MatchWhenScanningBarcode)));
            }
            else
            if (isCalendar && configuration is TextColumnConfiguration)
            {
                adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(TextColumnConfiguration.MatchWhenScanningBarcode)));
            }
            else
            if (isCalendar && configuration is NumericColumnConfiguration)
            {
                adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(NumericColumnConfiguration.MatchWhenScanningBarcode)));
            }
            else
            if (isCalendar && configuration is ComputedColumnConfiguration)
            {
                adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(ComputedColumnConfiguration.MatchWhenScanningBarcode)));
            }
            var sizePropertyName = nameof(ColumnConfiguration.Size);
            // The callback reads SizeMode when the notification fires. Size is disabled while the
            // mode is Fit and enabled otherwise.
            adapter.RegisterForPropertyChangeNotification(
                nameof(ColumnConfiguration.SizeMode),
                x =>
                {
                    var sizeDropDownItem = adapter.GetItem(configuration.GetType().GetProperty(sizePropertyName));
                    propertyEditor.UpdateEnablednessForItem(
                        sizeDropDownItem,
                        !(configuration.SizeMode == ColumnSizeMode.Fit));
                });
            // IsDateColumn is hidden for every configuration, so the date flag cannot be toggled
            // from the grid.
            adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(TextColumnConfiguration.IsDateColumn)));
            if (isCalendar)
            {
                adapter.IgnoreProperties.Add(configuration.GetType().GetProperty(nameof(TextColumnConfiguration.CellColor)));
            }
            return adapter;
        }

        /// <summary>
        /// The adapter is read-only, and only DefaultValue gets a code editor, tokenized against
        /// the outer space.
        /// </summary>
        private async ValueTask<ReflectingPropertyGridAdapter> CreateDateAdapter(TextColumnConfiguration configuration)
        {
            ReflectingPropertyGridAdapter adapter = new ReflectingPropertyGridAdapter(configuration)
            {
                ReadOnly = true,
            };
            await CreateRowVariableSpace();

            var scalarEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(outerVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(configuration.DefaultValue));

            adapter.Override(nameof(TextColumnConfiguration.DefaultValue), scalarEditor);
            return adapter;
        }

        /// <summary>
        /// DefaultValue is tokenized against the outer space only. CellColor uses the row space so
        /// colour expressions can refer to columns of the same row.
        /// </summary>
        private async ValueTask<ReflectingPropertyGridAdapter> CreateDefaultableColumnAdapter(ColumnConfiguration configuration)
        {
            var adapter = new ReflectingPropertyGridAdapter(configuration);
            var rowVariableSpace = await CreateRowVariableSpace();

            var scalarEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(outerVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(configuration.DefaultValue));

            var cellColorEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(TextColumnConfiguration.CellColor));

            adapter.Override(nameof(ColumnConfiguration.DefaultValue), scalarEditor);
            adapter.Override(nameof(TextColumnConfiguration.CellColor), cellColorEditor);

            return adapter;
        }

        /// <summary>
        /// Both the value expression and the cell colour are tokenized against the row space, since
        /// both are evaluated per row.
        /// </summary>
        private async ValueTask<ReflectingPropertyGridAdapter> CreateComputedAdapter(ComputedColumnConfiguration configuration)
        {
            ReflectingPropertyGridAdapter adapter = new ReflectingPropertyGridAdapter(configuration);

            var rowVariableSpace = await CreateRowVariableSpace();

            var variableEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(ComputedColumnConfiguration.ValueExpression));
            
            var cellColorEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(TextColumnConfiguration.CellColor));

            // The script pop-up is turned off for the value expression editor.
            variableEditor.SupportsFlowScriptPopUp = false;
            adapter.Override(nameof(ComputedColumnConfiguration.ValueExpression), variableEditor);
            adapter.Override(nameof(TextColumnConfiguration.CellColor), cellColorEditor);
            return adapter;
        }

        private async ValueTask<ReflectingPropertyGridAdapter> CreateValueListAdapter(ValueListColumnConfiguration configuration)
        {
            ReflectingPropertyGridAdapter adapter = new ReflectingPropertyGridAdapter(configuration);

            var rowVariableSpace = await CreateRowVariableSpace();
            // Row text and key expressions see the members of the table that SourceExpression
            // evaluates to, not the row columns.
            var rowTextSpace = await CreateValueListRowTextSpace(configuration);

            var rowTextEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowTextSpace)
                .ConfigureTwoWayBinding(configuration, nameof(ValueListColumnConfiguration.RowTextExpression));

            var rowKeyEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowTextSpace)
                .ConfigureTwoWayBinding(configuration, nameof(ValueListColumnConfiguration.KeyExpression));

            var sourceTableEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(ValueListColumnConfiguration.SourceExpression));

            var cellColorEditor = new CodeEditorControl()
                .ConfigureStandardBehaviour()
                .ConfigureTokenizer(rowVariableSpace)
                .ConfigureTwoWayBinding(configuration, nameof(TextColumnConfiguration.CellColor));

            rowTextEditor.SupportsFlowScriptPopUp = false;
            rowKeyEditor.SupportsFlowScriptPopUp = false;
            sourceTableEditor.SupportsFlowScriptPopUp = false;

            adapter.Override(nameof(ValueListColumnConfiguration.SourceExpression), sourceTableEditor);
            adapter.Override(nameof(ValueListColumnConfiguration.RowTextExpression), rowTextEditor);
            adapter.Override(nameof(ValueListColumnConfiguration.KeyExpression), rowKeyEditor);
            adapter.Override(nameof(ValueListColumnConfiguration.CellColor), cellColorEditor);

            // When typing pauses in the source editor, the table members are recomputed and both
            // dependent editors are re-tokenized, so completions follow the newly typed source.
            sourceTableEditor.TypingStopped += async (s, e) =>
            {
                var newTextSpace = await CreateValueListRowTextSpace(configuration);
                rowTextEditor.ConfigureTokenizer(newTextSpace);
                rowKeyEditor.ConfigureTokenizer(newTextSpace);
            };

            return adapter;
        }

        /// <summary>
        /// Parses SourceExpression, evaluates its return variable against a fresh row space, and
        /// exposes that table's members. An expression that does not yield a table gives an empty
        /// space.
        /// </summary>
        private async ValueTask<IVariableSpace> CreateValueListRowTextSpace(ValueListColumnConfiguration configuration)
        {
            var template = TemplateString.Parse(configuration.SourceExpression);
            var rowVariableSpace = await CreateRowVariableSpace();
            var variable = await template.TryGetReturnVariableOrNull(rowVariableSpace);

            return variable.IsTable()
                ? variable.AsTable().ToVariableSubspace()
                : WorkflowVariableCollection.Empty();
        }

        private bool IsDateConfiguration(Column column)
        {
            // A null column, a null configuration, or a non-text configuration all count as
            // not-date.
            return (column?.ConfigurationOrNull as TextColumnConfiguration)?.IsDateColumn ?? false;
        }

        private void mapAllColumnsButton_Click(object sender, EventArgs e)
        {
            // Acts as a toggle: when removable columns exist, it clears everything but date
            // columns; otherwise it appends one column per source member.
            if (HasRemovableColumns(columnListBox.Rows.Cast<Column>()))
            {
                // Date columns are collected before Clear and re-added in their original order.
                var datecolumns = columnListBox.Rows.Cast<Column>().Where(IsDateConfiguration).ToList();
                columnListBox.Rows.Clear();
                foreach (var dateColumn in datecolumns)
                {
                    columnListBox.Rows.Add(dateColumn);
                }

                mapAllColumnsButton.Text = MapAllText;
            }
            else
            {
                var columns = new List<Column>();

                foreach (var c in sourceColumns)
                {
                    // These two member names are skipped when mapping.
                    if (c.Name == "RowState" || c.Name == "IsSelected")
                    {
                        continue;
                    }
                    if (c.IsSimple())
                    {
                        var simple = c.AsSimple();
                        // Simple members get a small, fit-sized text configuration. Its title is
                        // the member name for every language code.
                        columns.Add(new Column()
                        {
                            OutputName = simple.Name,
                            IncludeInOutput = true,
                            SourceColumn = new VariableUsage(c.Type, c.Name),
                            ConfigurationOrNull = new TextColumnConfiguration()
                            {
                                Size = ColumnSize.Small,
                                EditableForNew = false,
                                SizeMode = ColumnSizeMode.Fit,
                                Hidden = false,
                                Title = new DesignerLocalizedString(languageCodes, x => simple.Name),
                            },
                        });
                    }
                    else
                    {
                        // Non-simple members are mapped without a configuration, so selecting them
                        // leaves the property grid empty.
                        columns.Add(new Column()
                        {
                            OutputName = c.Name,
                            IncludeInOutput = true,
                            SourceColumn = new VariableUsage(c.Type, c.Name),
                        });
                    }
                }
                mapAllColumnsButton.Text = RemoveAllText;
                columns.ForEach(col => columnListBox.Rows.Add(col));
                // Selects the first mapped column that has a configuration so its properties show
                // at once.
                if (columns.Any(col => col.ConfigurationOrNull != null))
                {
                    columnListBox.SelectedItem = columns.First(col => col.ConfigurationOrNull != null);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components before the base form cleans up its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. The list sits above the property grid in a horizontal split.
        /// OK and Cancel set DialogResult and are the accept and cancel buttons, and the map button
        /// starts with the map label until Bind changes it.
        /// </summary>
        private void InitializeComponent()
        {
            splitContainer1 = new SplitContainer();
            columnListBox = new ViewListBox();
            propertyEditor = new AmazingPropertyGrid();
            okButton = new Button();
            cancelButton = new Button();
            addColumnButton = new Button();
            removeColumnButton = new Button();
            flowHelpProvider1 = new FlowHelpProvider();
            mapAllColumnsButton = new Button();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer1.Location = new Point(13, 38);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(columnListBox);
            splitContainer1.Panel2.Controls.Add(propertyEditor);
            splitContainer1.Size = new Size(658, 422);
            splitContainer1.SplitterDistance = 183;
            splitContainer1.TabIndex = 0;
            // 
            // columnListBox
            // 
            columnListBox.AutoScroll = true;
            columnListBox.BackColor = Color.White;
            columnListBox.BorderStyle = BorderStyle.FixedSingle;
            columnListBox.Dock = DockStyle.Fill;
            columnListBox.FlowDirection = FlowDirection.TopDown;
            columnListBox.Location = new Point(0, 0);
            columnListBox.LockFirstRow = false;
            columnListBox.Margin = new Padding(0);
            columnListBox.Name = "columnListBox";
            columnListBox.SelectedIndex = -1;
            columnListBox.SelectedItem = null;
            columnListBox.Size = new Size(658, 183);
            columnListBox.TabIndex = 0;
            columnListBox.WrapContents = false;
            // 
            // propertyEditor
            // 
            propertyEditor.AutoScroll = true;
            propertyEditor.BorderStyle = BorderStyle.FixedSingle;
            propertyEditor.CategoryComparer = null;
            propertyEditor.Dock = DockStyle.Fill;
            propertyEditor.FlowDirection = FlowDirection.TopDown;
            propertyEditor.Location = new Point(0, 0);
            propertyEditor.MinLabelWidth = 80;
            propertyEditor.Name = "propertyEditor";
            propertyEditor.PropertyGridAdapter = null;
            propertyEditor.Size = new Size(658, 235);
            propertyEditor.TabIndex = 0;
            propertyEditor.WrapContents = false;
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            okButton.Location = new Point(515, 475);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cancelButton.Location = new Point(596, 475);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // addColumnButton
            // 
            addColumnButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            addColumnButton.FlatAppearance.BorderSize = 0;
            addColumnButton.FlatStyle = FlatStyle.Flat;
            addColumnButton.Image = Properties.Resources.plus;
            addColumnButton.Location = new Point(626, 9);
            addColumnButton.Name = "addColumnButton";
            addColumnButton.Size = new Size(24, 23);
            addColumnButton.TabIndex = 3;
            addColumnButton.UseVisualStyleBackColor = true;
            addColumnButton.Click += AddColumnButton_Click;
            // 
            // removeColumnButton
            // 
            removeColumnButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            removeColumnButton.FlatAppearance.BorderSize = 0;
            removeColumnButton.FlatStyle = FlatStyle.Flat;
            removeColumnButton.Image = Properties.Resources.minus;
            removeColumnButton.Location = new Point(647, 9);
            removeColumnButton.Name = "removeColumnButton";
            removeColumnButton.Size = new Size(24, 23);
            removeColumnButton.TabIndex = 3;
            removeColumnButton.UseVisualStyleBackColor = true;
            removeColumnButton.Click += RemoveColumnButton_Click;
            // 
            // mapAllColumnsButton
            // 
            mapAllColumnsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            mapAllColumnsButton.Font = new Font("Segoe UI", 8.25F);
            mapAllColumnsButton.Location = new Point(499, 9);
            mapAllColumnsButton.Margin = new Padding(2);
            mapAllColumnsButton.Name = "mapAllColumnsButton";
            mapAllColumnsButton.Size = new Size(122, 23);
            mapAllColumnsButton.TabIndex = 4;
            mapAllColumnsButton.Text = MapAllText;
            mapAllColumnsButton.UseVisualStyleBackColor = true;
            mapAllColumnsButton.Click += mapAllColumnsButton_Click;
            // 
            // ColumnListEditorForm
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(683, 510);
            Controls.Add(mapAllColumnsButton);
            Controls.Add(removeColumnButton);
            Controls.Add(addColumnButton);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(splitContainer1);
            flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/workflow/user-step/data-grid");
            MinimizeBox = false;
            MinimumSize = new Size(548, 497);
            Name = "ColumnListEditorForm";
            flowHelpProvider1.SetShowHelp(this, true);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Edit Columns";
            FormClosing += ColumnListEditorForm_OnFormClosing;
            Load += ColumnListEditorForm_OnLoad;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

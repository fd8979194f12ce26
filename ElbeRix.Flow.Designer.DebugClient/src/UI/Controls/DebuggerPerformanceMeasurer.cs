/*
 * Shows the walk log's timing entries from an IDebugWalkLoggerReader in a read-only grid of When,
 * Time (ms) and Info columns, and filters it from a search box. The constructor builds the columns
 * and hooks the events before binding the log list, so the DataBindingComplete check runs for the
 * first bind. Typing in the search box goes through a debounced action to FilterDataGrid, which
 * applies a predicate to the shared _dataSource list or removes it. During painting,
 * CellFormatting compares each row's time with a per-step-type limit taken from the Info text and
 * colors rows that go over it. After binding, a parent TabPage's caption is marked once any row is
 * over its limit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls
{
    public class DebuggerPerformanceMeasurer : UserControl
    {
        /// <summary>
        /// Set to true the first time a binding finds an over-limit row; after that,
        /// MeasurementsView_DataBindingComplete skips the scan.
        /// </summary>
        private bool haveHadWarnings = false;
        /// <summary>
        /// Limit in milliseconds for UserStep rows and for any step type that GetMaxTimeForStepType
        /// does not list.
        /// </summary>
        private const int MaxRecommendedTaskTime = 2000; // 2 seconds
        /// <summary>
        /// The three column names are also the keys used later to find cells by column.
        /// </summary>
        private const string WhenColumnName = "When";
        private const string TimeColumnName = "Time (ms)";
        private const string InfoColumnName = "Info";
        ToolTip toolTip = new ToolTip();

        private IContainer components;
        private TableLayoutPanel layoutPanel;
        private SearchTextBox textBoxSearch;
        private Panel searchMeasurementsPanel;
        private Panel measurementsViewPanel;
        private DataGridView measurementsView;

        public DebuggerPerformanceMeasurer(IDebugWalkLoggerReader loggerReader)
        {
            InitializeComponent();

            // Columns and handlers must exist before PopulateDataGridView sets the DataSource.
            // With AutoGenerateColumns off, only these columns show the bound data, and
            // DataBindingComplete is already hooked for the first bind. Suspending layout groups
            // the resulting layout passes into one.
            measurementsView.SuspendLayout();
            SetupDataGridView();
            PopulateDataGridView(loggerReader);
            measurementsView.ResumeLayout();
        }

        /// <summary>
        /// Initializes the DataGridView appearance, columns, etc.
        /// </summary>
        private void SetupDataGridView()
        {
            // Basic DataGridView styling
            measurementsView.BackColor = Color.White;
            measurementsView.ColumnHeadersDefaultCellStyle.BackColor = Color.Navy;
            measurementsView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            measurementsView.ColumnHeadersDefaultCellStyle.Font = new Font(measurementsView.Font, FontStyle.Bold);
            measurementsView.Name = "measurementsView";

            // Only the displayed rows are auto-sized, so large logs are not measured row by row.
            measurementsView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            measurementsView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            measurementsView.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            measurementsView.GridColor = Color.Black;
            measurementsView.RowHeadersVisible = false;

            // Determines the view of the grid and selection options when a row is selected
            measurementsView.AutoGenerateColumns = false;
            measurementsView.MultiSelect = false;
            measurementsView.ScrollBars = ScrollBars.Both;
            measurementsView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // Attach events
            measurementsView.CellFormatting += MeasurementsView_CellFormatting;
            measurementsView.DataBindingComplete += MeasurementsView_DataBindingComplete;

            // Define columns manually
            var whenColumn = new DataGridViewTextBoxColumn
            {
                DataPropertyName = "DateTime",       // Matches the model's property name
                Name = WhenColumnName,
                SortMode = DataGridViewColumnSortMode.Automatic,
                DefaultCellStyle =
                {
                    Format = "HH:mm:ss.fff",
                }
            };
            measurementsView.Columns.Add(whenColumn);

            var timeMsColumn = new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Time",          // Matches the model's property name
                Name = TimeColumnName,
                SortMode = DataGridViewColumnSortMode.Automatic
            };
            measurementsView.Columns.Add(timeMsColumn);

            var infoColumn = new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Info",          // Matches the model's property name
                Name = InfoColumnName,
                SortMode = DataGridViewColumnSortMode.Automatic,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            };
            measurementsView.Columns.Add(infoColumn);

            // Make it read-only
            measurementsView.ReadOnly = true;

            // Wire up search events
            textBoxSearch.EscapeKeyPressed += TextBoxSearch_EscapeKeyPressed;

            // Control.Invoke runs FilterDataGrid on the control's own thread, even if the
            // debounced action calls back from another thread.
            _filterDebounce = DebounceExtension.Debounce(() =>
                    Invoke(new MethodInvoker(FilterDataGrid)),
                250);

            // The null-conditional call skips filtering if the debounced action has not been set.
            textBoxSearch.TextChanged += (_, __) => _filterDebounce?.Invoke();
        }

        private Action _filterDebounce;

        /// <summary>
        /// These are fields, not locals, so the filter lambda reads whatever values are current
        /// each time it is evaluated.
        /// </summary>
        private string _filteringText;
        private long? _filterAsNumber;
        /// <summary>
        /// Typing "500" keeps rows whose Time is at least 500 and rows whose Info contains "500".
        /// Typing "slow" makes _filterAsNumber null, and a lifted comparison with null is false, so
        /// only the case-insensitive Info match counts. Empty text removes the filter.
        /// </summary>
        private void FilterDataGrid()
        {
            _filteringText = textBoxSearch?.Text;
            _filterAsNumber = long.TryParse(_filteringText, out var numberFilter)
                ? numberFilter
                : null;

            if (string.IsNullOrEmpty(_filteringText))
                _dataSource.RemoveFilter();
            else
                _dataSource.ApplyFilter(log =>
                log.Time >= _filterAsNumber ||
                log.Info.IndexOf(_filteringText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        #region Data Handling

        /// <summary>
        /// Points to the reader's own Logs list, not a copy. Filtering changes what this list
        /// exposes, and the grid sees it through the BindingSource.
        /// </summary>
        private FilterSortableBindingList<WalkLogContext> _dataSource;

        /// <summary>
        /// Populates the DataGridView with the data from the IDebugWalkLoggerReader.
        /// </summary>
        /// <param name="loggerReader"></param>
        private void PopulateDataGridView(IDebugWalkLoggerReader loggerReader)
        {
            _dataSource = loggerReader.Logs;

            measurementsView.DataSource = new BindingSource(_dataSource, null);
        }

        #endregion

        #region Search Events

        /// <summary>
        /// Clearing the text raises TextChanged, so the debounced filter runs with empty text and
        /// removes the filter.
        /// </summary>
        private void TextBoxSearch_EscapeKeyPressed(object sender, EventArgs e)
        {
            textBoxSearch.Text = string.Empty;
        }

        #endregion

        #region Row Formatting

        /// <summary>
        /// Only cells in the Time column and data rows (RowIndex ≥ 0, which excludes the header)
        /// are handled. The check runs each time a cell is formatted, so the highlight follows the
        /// current values after sorting or filtering.
        /// </summary>
        private void MeasurementsView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (measurementsView != null && e.RowIndex >= 0 && e.ColumnIndex == measurementsView.Columns[TimeColumnName].Index)
            {
                // Retrieve the step type from "Info"
                string stepType = ParseStepType(measurementsView.Rows[e.RowIndex].Cells[InfoColumnName].Value?.ToString() ?? string.Empty);
                int maxTime = GetMaxTimeForStepType(stepType);

                // Attempt to parse the cell value as long
                if (e.Value != null && long.TryParse(e.Value.ToString(), out long val))
                {
                    // The test is strictly greater than. For a ScriptStep, 1000 ms is not
                    // highlighted, but 1001 ms is colored orange.
                    if (val > maxTime)
                    {
                        string tooltipMessage = stepType switch
                        {
                            "MachineStep" => $"Execution time of {val} ms is quite long for a machine step." +
                                "\n\nThis may impact overall system performance and user experience." +
                                "\n\nConsider if it is possible to optimize this step to maintain system efficiency and lessen waiting time for users.",
                            "ScriptStep" => $"Execution time of {val} ms exceeds the recommended maximum of {maxTime} ms for script steps." +
                                "\n\nThis may impact overall system performance and user experience." +
                                "\n\nIf possible, optimize this step to maintain system efficiency." +
                                "\n\nSince FlowScript is executed on the client, it may also affect battery life on mobile devices." +
                                "\n\nRefer to the performance guidelines in the Flow Help for more information on how to write performant scripts.",
                            "AssignmentStep" => $"Execution time of {val} ms exceeds the recommended maximum of {maxTime} ms for assignment steps." +
                                "\n\nThis may impact overall system performance and user experience." +
                                "\n\nIf possible, optimize this step to maintain system efficiency and stability." +
                                "\n\nSince FlowScript is executed on the client, it may also affect battery life on mobile devices." +
                                "\n\nRefer to the performance guidelines in the Flow Help for more information on how to write performant scripts.",
                            "UserStep" => $"Execution time of {val} ms exceeds the recommended maximum of {maxTime} ms for user steps." +
                                "\n\nThis may impact overall system performance and user experience." +
                                "\n\nIf possible, optimize this step to maintain system efficiency and stability." +
                                "\n\nSince User Steps are executed on the client, this may also impact battery life on mobile devices." +
                                "\n\nIf using the grid or calendar control, check the underline and coloring expressions. Consider if it is possible to optimize by pre-calculating values prior to the step.",
                            _ => $"Execution time of {val} ms exceeds the recommended maximum of {maxTime} ms." +
                                "\n\nThis may impact overall system performance and user experience." +
                                "\n\nIf possible, optimize this step to maintain system efficiency."
                        };

                        // Apply style and tooltip
                        ApplyRowStyling(e.RowIndex, Color.Orange, Color.DarkOrange, Color.Black, Color.Black, tooltipMessage);
                    }
                    else
                    {
                        // Restores the grid's default colors, so a row that was highlighted before
                        // does not stay orange once its value is within the limit.
                        ResetRowStyling(e.RowIndex);
                    }
                }
                else
                {
                    // If we can't parse or don't exceed the threshold, revert row to normal style
                    ResetRowStyling(e.RowIndex);
                }
            }
        }

        /// <summary>
        /// Expects "Moving forward from: [XX-XX]...".
        /// Returns "XX-XX" (the first bracketed value).
        /// </summary>
        private string ParseStepType(string info)
        {
            // For "Moving forward from: [ScriptStep] to ...", startIndex points just after the "["
            // and endIndex at the first "]", so the result is "ScriptStep". The prefix has no "]",
            // so the first "]" always falls after startIndex. Text without the prefix or without a
            // "]" gives an empty string.
            if (info.StartsWith("Moving forward from: [") && info.Contains("]"))
            {
                int startIndex = info.IndexOf("Moving forward from: [", StringComparison.Ordinal) + "Moving forward from: [".Length;
                int endIndex = info.IndexOf("]", StringComparison.Ordinal);
                return info.Substring(startIndex, endIndex - startIndex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Determines the maximum recommended time for a specific step type
        /// </summary>
        private int GetMaxTimeForStepType(string stepType)
        {
            // Limits are in milliseconds: MachineStep 10000, ScriptStep and AssignmentStep 1000,
            // and UserStep and every other type 2000.
            return stepType switch
            {
                "MachineStep" => 10000, // 10 seconds for MachineStep
                "UserStep" => MaxRecommendedTaskTime,     // 2 seconds for UserStep
                "ScriptStep" => 1000,    // 1 second for ScriptStep
                "AssignmentStep" => 1000, // 1 second for AssignmentStep
                _ => MaxRecommendedTaskTime,                // 2 second for general steps
            };
        }

        /// <summary>
        /// Applies the highlighted style of the specified row.
        /// </summary>
        private void ApplyRowStyling(int rowIndex, Color backColor, Color selectionBackColor, Color foreColor, Color selectionForeColor, string toolTipText)
        {
            // Styles are set on the row's own DefaultCellStyle, so they override the grid's
            // defaults for every cell in that row.
            measurementsView.Rows[rowIndex].DefaultCellStyle.BackColor = backColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.SelectionBackColor = selectionBackColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.ForeColor = foreColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.SelectionForeColor = selectionForeColor;

            // Apply tooltip
            foreach (DataGridViewCell cell in measurementsView.Rows[rowIndex].Cells)
            {
                // The same warning text goes on every cell, so hovering anywhere on the row shows
                // it.
                cell.ToolTipText = toolTipText;
            }
        }

        /// <summary>
        /// Reverts the specified row to its default style.
        /// </summary>
        private void ResetRowStyling(int rowIndex)
        {
            measurementsView.Rows[rowIndex].DefaultCellStyle.BackColor = measurementsView.DefaultCellStyle.BackColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.ForeColor = measurementsView.DefaultCellStyle.ForeColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.SelectionBackColor = measurementsView.DefaultCellStyle.SelectionBackColor;
            measurementsView.Rows[rowIndex].DefaultCellStyle.SelectionForeColor = measurementsView.DefaultCellStyle.SelectionForeColor;
        }

        /// <summary>
        /// Returns at the first row over its limit. Unlike CellFormatting, only cells whose value
        /// is a boxed long are checked; text values are skipped.
        /// </summary>
        private bool HasWarnings()
        {
            foreach (DataGridViewRow row in measurementsView.Rows)
            {
                var cellValue = row.Cells[TimeColumnName]?.Value;
                if (cellValue is long time)
                {

                    string stepType = ParseStepType(row.Cells[InfoColumnName]?.Value?.ToString() ?? string.Empty);
                    int maxTime = GetMaxTimeForStepType(stepType);
                    if (time > maxTime)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void MeasurementsView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (!haveHadWarnings)
            {
                if (HasWarnings())
                {
                    haveHadWarnings = true;
                    SetTabWarningStyle(true);
                }
            }
        }

        private void SetTabWarningStyle(bool warning)
        {
            // Does nothing unless the control sits directly in a TabPage that is itself inside a
            // TabControl.
            if (this.Parent is TabPage tabPage && tabPage.Parent is TabControl tabControl)
            {
                // Mark tab as having warnings    
                tabPage.Text = warning
                    ? "Performance Measurement (!)"
                    : "Performance Measurement";
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            layoutPanel = new TableLayoutPanel();
            textBoxSearch = new SearchTextBox();
            searchMeasurementsPanel = new Panel();
            measurementsViewPanel = new Panel();
            measurementsView = new DataGridView();
            SuspendLayout();

            layoutPanel.Dock = DockStyle.Fill;

            measurementsView = new DataGridView { Dock = DockStyle.Fill };

            searchMeasurementsPanel.Controls.Add(textBoxSearch);
            searchMeasurementsPanel.Dock = DockStyle.Top;
            searchMeasurementsPanel.Height = 33;
            searchMeasurementsPanel.Name = "searchMeasurementsPanel";

            textBoxSearch.Dock = DockStyle.Right;
            textBoxSearch.Name = "textBoxSearch";
            textBoxSearch.PlaceholderText = "Search...";
            textBoxSearch.Size = new Size(272, 23);
            textBoxSearch.TabIndex = 1;

            measurementsViewPanel.Dock = DockStyle.Fill;
            measurementsViewPanel.Name = "measurementsViewPanel";
            measurementsViewPanel.TabIndex = 1;
            measurementsViewPanel.Location = new Point(0, searchMeasurementsPanel.Bottom);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "DebuggerPerformanceMeasurer";
            Dock = DockStyle.Fill;
            Controls.Add(layoutPanel);
            layoutPanel.Controls.Add(searchMeasurementsPanel, 0, 0);
            layoutPanel.Controls.Add(measurementsViewPanel, 0, 1);
            measurementsViewPanel.Controls.Add(measurementsView);
            ResumeLayout(false);
        }
    }
}

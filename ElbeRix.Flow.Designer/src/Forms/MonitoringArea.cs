/*
 * Monitors the environment on three read-only grids, all loaded from a MonitoringPresenter built
 * on the current admin session. Each reload fills only the grid of the selected tab. The Refresh
 * button, a page change, a tab change and the control becoming visible all call ReloadCurrent. For
 * tasks, the request combines the filter text, the two check boxes, the page number, the fixed
 * page size and the primary language. The total count it returns sets how far the page selector
 * can go.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// The monitoring of the environment: the running tasks (paged, filterable, with finished and
    /// archived ones on request), the signed-in sessions and the help requests. Each tab loads when
    /// it is shown or refreshed.
    /// </summary>
    public class MonitoringArea : UserControl
    {
        /// <summary>
        /// Used both as the request's page size and as the divisor when the number of pages is
        /// worked out.
        /// </summary>
        private const int PageSize = 100;
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly DataGridView tasksGrid = NewGrid();
        private readonly DataGridView sessionsGrid = NewGrid();
        private readonly DataGridView helpGrid = NewGrid();
        private readonly TextBox filterTextBox = new TextBox { Width = 200 };
        private readonly CheckBox finishedCheckBox = new CheckBox { Text = "Finished", AutoSize = true };
        private readonly CheckBox archiveCheckBox = new CheckBox { Text = "Archived", AutoSize = true };
        /// <summary>
        /// The maximum starts at 1 and is raised after each task load, once the total is known.
        /// </summary>
        private readonly NumericUpDown pageUpDown = new NumericUpDown { Minimum = 1, Maximum = 1, Width = 60 };
        private readonly Label countLabel = new Label { AutoSize = true };

        public MonitoringArea()
        {
            var refresh = new Button { Text = "Refresh", AutoSize = true };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            bar.Controls.AddRange(new Control[] { new Label { Text = "Filter:", AutoSize = true }, filterTextBox, finishedCheckBox, archiveCheckBox, new Label { Text = "Page:", AutoSize = true }, pageUpDown, countLabel, refresh });
            var tasksPage = new TabPage("Tasks");
            tasksPage.Controls.Add(tasksGrid);
            tasksPage.Controls.Add(bar);
            var sessionsPage = new TabPage("Sessions");
            sessionsPage.Controls.Add(sessionsGrid);
            var helpPage = new TabPage("Help requests");
            helpPage.Controls.Add(helpGrid);
            tabs.TabPages.AddRange(new[] { tasksPage, sessionsPage, helpPage });
            Controls.Add(tabs);
            refresh.Click += async (s, e) => await ReloadCurrent();
            // A new total can lower Maximum below the current page. The control then clamps Value,
            // which raises this event and loads that last page.
            pageUpDown.ValueChanged += async (s, e) => await ReloadCurrent();
            tabs.SelectedIndexChanged += async (s, e) => await ReloadCurrent();
            VisibleChanged += async (s, e) => { if (Visible) await ReloadCurrent(); };
        }

        private static DataGridView NewGrid() => new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        private async Task ReloadCurrent()
        {
            var session = SessionHandler.Current.AdminSession;
            // With no session, or while hidden, nothing loads, so tab or page changes made while
            // hidden wait for the next VisibleChanged.
            if (session == null || !Visible)
                return;
            var presenter = new MonitoringPresenter(session);
            try
            {
                // The indexes follow the order in which the tab pages were added: tasks, sessions,
                // then help requests.
                switch (tabs.SelectedIndex)
                {
                    case 0:
                        var result = await presenter.GetPagedTasks(new SharedMonitoringTasksRequest
                        {
                            PageNumber = (int)pageUpDown.Value,
                            PageSize = PageSize,
                            StringFieldsFilter = filterTextBox.Text.Trim(),
                            WithFinished = finishedCheckBox.Checked,
                            WithArchive = archiveCheckBox.Checked,
                            LanguageCode = UserSettings.Instance.PrimaryLanguageCode
                        });
                        // A null result sets DataSource to null, which empties the grid.
                        tasksGrid.DataSource = result?.QueryResult?.ToList();
                        var total = result?.TotalCount ?? 0;
                        // Ceiling division gives the page count. For example, 250 tasks give (250
                        // + 99) / 100 = 3 pages, and 0 tasks still give 1 page.
                        pageUpDown.Maximum = Math.Max(1, (total + PageSize - 1) / PageSize);
                        countLabel.Text = total + " tasks";
                        break;
                    case 1:
                        sessionsGrid.DataSource = await presenter.GetConcurrentSessions();
                        break;
                    case 2:
                        helpGrid.DataSource = await presenter.GetHelpRequests();
                        break;
                }
            }
            catch (Exception ex)
            {
                // After an error the grids keep the data from the last successful load.
                MessageBox.Show(ex.Message, "Unable to load", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

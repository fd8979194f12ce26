using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// Gantt chart configuration object.
    /// </summary>
    public class GanttConfiguration : PluginConfigurationBase
    {
        /// <summary>
        /// Flag for week data highlight
        /// </summary>
        public bool ShowWorkDays { get; set; }
        /// <summary>
        /// Flag for days data highlight
        /// </summary>
        public bool ShowWorkHours { get; set; }
        /// <summary>
        /// Determines if this gantt has left task grid alongside chart. There are cases when the task grid will be not appliocable when timeline visualization of any kind is required. Note that in order to work this,
        /// tasks datasource should be configured.
        /// </summary>
        public bool ShowTaskSelector { get; set; }
        /// <summary>
        /// Determines if bindings are going to be drawn on the control
        /// </summary>
        public bool ShowDependencies { get; set; }
        /// <summary>
        /// Determines if resources are going to be drawn on the control
        /// </summary>
        public bool ShowResources { get; set; }
        /// <summary>
        /// Determines if server-side logic should take into account and calculate recursively all parents for the tree that tasks are displayed in the gantt.
        /// </summary>
        /// <remarks>May heavily impact performance. Enable this if gantt represents only leafs while tasks overflow mostly outside their summaries.</remarks>
        public bool CalculateSummaryTasks { get; set; }
        /// <summary>
        /// Gantt chart height in pixels
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// Width of the task selector panel in pixels
        /// </summary>
        public int ListWidth { get; set; }
        /// <summary>
        /// Object with datasource that stores information about tasks to be displayed on the gantt chart. Object is required if "ShowTaskSelector" is checked
        /// </summary>
        public TasksDatasource TasksDatasource { get; set; }
        /// <summary>
        /// Object with datasource that stores information about resources that tasks are assigned to. Object is required if "ShowResource" is checked
        /// </summary>
        public ResourcesDatasource ResourcesDatasource { get; set; }
        /// <summary>
        /// Object with datasource that stores information about dependencies between tasks. Object is required if "ShowDependencies" is checked
        /// </summary>
        public DependenciesDatasource DependenciesDatasource { get; set; }
        /// <summary>
        /// Object with datasource that stores information linking between dependencies and resources. Object is required if "ShowResources" is checked.
        /// </summary>
        public AssignmentsDatasource AssignmentsDatasource { get; set; }
        /// <summary>
        /// Object that contains rules of coloring.
        /// </summary>
        public ColorRulesConfiguration ColorRulesConfiguration { get; set; }
        /// <summary>
        /// Object that contains  assignnment of workflows to the grid events: drag-and-drop on tasks, double click on a task, add a dependency between tasks over the drag hold,
        /// delete a dependency over the contet menu.
        /// </summary>
        public FlowConfiguration FlowConfiguration { get; set; }
        /// <summary>
        /// Object that contains icons configuration.
        /// </summary>
        public IconsConfiguration IconsConfiguration { get; set; }
        /// <summary>
        /// Configuration of task grid columns.
        /// </summary>
        public ColumnsConfiguration ColumnsConfiguration { get; set; }
        /// <summary>
        /// Tooltip configuration object.
        /// </summary>
        public TooltipConfiguration TooltipConfiguration { get; set; }
        
        /// <summary>
        /// Gives every nested configuration object a default instance, so code reading the
        /// configuration never meets a null section. Deserialized JSON that omits a section keeps
        /// this empty default. Height defaults to 600 and the list width to 400. Resources and
        /// dependencies are hidden until they are enabled.
        /// </summary>
        public GanttConfiguration()
        {
            TasksDatasource = new TasksDatasource();
            ResourcesDatasource = new ResourcesDatasource();
            DependenciesDatasource = new DependenciesDatasource();
            AssignmentsDatasource = new AssignmentsDatasource();
            ColorRulesConfiguration = new ColorRulesConfiguration();
            FlowConfiguration = new FlowConfiguration();
            ColumnsConfiguration = new ColumnsConfiguration();
            IconsConfiguration = new IconsConfiguration();
            TooltipConfiguration = new TooltipConfiguration();
            Height = 600;
            ListWidth = 400;
            ShowResources = false;
            ShowDependencies = false;
        }
    }
}

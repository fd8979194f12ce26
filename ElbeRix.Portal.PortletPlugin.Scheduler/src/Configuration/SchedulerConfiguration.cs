/*
 * Root settings object for the scheduler plugin, extending the portal's plugin configuration base.
 * It fixes the visible and business time windows, some display defaults, and creates every nested
 * settings object. A freshly constructed instance therefore has no null sub-configuration and an
 * empty view list. Later assignments can still replace any of these with null or other values.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    public class SchedulerConfiguration : PluginConfigurationBase
    {
        /// <summary>
        /// Display defaults used when nothing else is set: a height of 400, a MajorTick of 120 and
        /// the times header shown.
        /// </summary>
        public int Height { get; set; } = 400;
        public int MajorTick { get; set; } = 120;
        public bool ShowTimesHeader { get; set; } = true;

        public SchedulerConfiguration()
        {
            // The local clock is read once, so all four times share the same date even if
            // construction runs across midnight.
            var today = DateTime.Now;

            // Only the time of day is chosen on purpose: an instance built at 15:30 gets StartTime
            // 06:00 and EndTime 22:00 on that same date.
            StartTime = new DateTime(today.Year, today.Month, today.Day, 6, 0, 0);
            EndTime = new DateTime(today.Year, today.Month, today.Day, 22, 0, 0);
            // Business hours 07:00 to 17:00 sit inside the 06:00 to 22:00 window set above;
            // nothing later enforces this nesting.
            BusinessStartTime = new DateTime(today.Year, today.Month, today.Day, 7, 0, 0);
            BusinessEndTime = new DateTime(today.Year, today.Month, today.Day, 17, 0, 0);

            // Each nested settings object starts empty, so code reading, say,
            // TasksDatasource.TaskIdColumnName does not have to check the parent for null first.
            TasksDatasource = new TasksDatasource();
            ResourcesDatasource = new ResourcesDatasource();
            AssignmentsDatasource = new AssignmentsDatasource();
            ColorRulesConfiguration = new ColorRulesConfiguration();
            FlowConfiguration = new FlowConfiguration();
            IconsConfiguration = new IconsConfiguration();
            TooltipConfiguration = new TooltipConfiguration();
            CustomTimeline = new CustomTimeline();
            SchedulerViews = new List<string>();
        }

        public TasksDatasource TasksDatasource { get; set; }
        public ResourcesDatasource ResourcesDatasource { get; set; }
        public AssignmentsDatasource AssignmentsDatasource { get; set; }
        public ColorRulesConfiguration ColorRulesConfiguration { get; set; }
        public FlowConfiguration FlowConfiguration { get; set; }
        public IconsConfiguration IconsConfiguration { get; set; }
        public TooltipConfiguration TooltipConfiguration { get; set; }
        public CustomTimeline CustomTimeline { get; set; }
        public bool HorizontalGrouping { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime BusinessStartTime { get; set; }
        public DateTime BusinessEndTime { get; set; }
        public bool ReadOnly { get; set; }
        public List<string> SchedulerViews { get; set; }
    }
}

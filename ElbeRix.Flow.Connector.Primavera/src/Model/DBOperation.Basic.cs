/*
 * Reads from the Primavera PMDB the activities that carry a given activity code value, then
 * narrows them in memory by project, activity name and day, and builds TaskBasic results.
 * GetProjectsBasic reuses that list and keeps one entry per project. Only the joins and the
 * code-type and code-value test run in the database; the text and date filters run after ToList on
 * the loaded rows, through the case-insensitive Contains helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.Primavera.Model
{
    internal partial class DBOperation
    {
        /// <summary>
        /// Activities to which the responsible person (the activity code value) is assigned under one of the
        /// comma-separated code types. Empty filters are ignored; the date keeps the activities scheduled on that day.
        /// A PMDB that cannot be reached throws, so the step fails with the database's message.
        /// </summary>
        internal List<TaskBasic> GetTasksBasic(string codeTypeObjectIds, int responsiblePersonId, string projectName, string activityName, string date)
        {
            // Every comma-separated part must parse as an integer: an empty string, a trailing
            // comma or a non-number throws FormatException before the database is opened.
            var codeTypeIds = codeTypeObjectIds.Split(',').Select(id => int.Parse(id.Trim())).ToList();
            // The id is compared as text with the code value's short name, so 42 matches "42" but
            // not "042".
            var codeValue = responsiblePersonId.ToString();
            using (var dbContext = new PMDBContextDataContext())
            {
                // Only project-node WBS rows and undeleted tasks and assignments are kept. A task
                // with several matching assignments can appear more than once; the GroupBy below
                // removes the copies.
                var rows = (from t in dbContext.TASKs
                            join a in dbContext.TASKACTVs on t.task_id equals a.task_id
                            join c in dbContext.ACTVCODEs on a.actv_code_id equals c.actv_code_id
                            join p in dbContext.PROJECTs on t.proj_id equals p.proj_id
                            join w in dbContext.PROJWBs on t.proj_id equals w.proj_id
                            where w.proj_node_flag == "Y" && t.delete_session_id == null && a.delete_session_id == null
                                && codeTypeIds.Contains(a.actv_code_type_id) && c.short_name == codeValue
                            select new { Task = t, p.proj_short_name, w.wbs_name }).ToList();

                DateTime day;
                // A date that does not parse, including null or empty, turns the day filter off
                // instead of failing.
                var hasDay = DateTime.TryParse(date, out day);
                // With a day set, an activity is kept if it starts (actual, else early) by the
                // next midnight and ends no earlier than the day's midnight. An activity with no
                // start or end dates is dropped, because the lifted comparison is false. The first
                // row of each task id is kept.
                return rows
                    .Where(r => string.IsNullOrEmpty(projectName) || Contains(r.wbs_name, projectName) || Contains(r.proj_short_name, projectName))
                    .Where(r => string.IsNullOrEmpty(activityName) || Contains(r.Task.task_name, activityName))
                    .Where(r => !hasDay || ((r.Task.act_start_date ?? r.Task.early_start_date) <= day.Date.AddDays(1)
                        && (r.Task.act_end_date ?? r.Task.early_end_date) >= day.Date))
                    .GroupBy(r => r.Task.task_id).Select(g => g.First())
                    .Select(r => new TaskBasic(r.Task.task_id, r.Task.status_code, r.Task.task_code, r.Task.task_name, r.Task.proj_id,
                        r.proj_short_name, r.wbs_name, r.Task.act_start_date ?? r.Task.early_start_date, r.Task.act_end_date ?? r.Task.early_end_date,
                        r.Task.target_start_date, r.Task.target_end_date, r.Task.phys_complete_pct, r.Task.remain_drtn_hr_cnt))
                    .ToList();
            }
        }

        /// <summary>The projects of the activities <see cref="GetTasksBasic"/> finds for the same arguments.</summary>
        internal List<ProjectBasic> GetProjectsBasic(string codeTypeObjectIds, int responsiblePersonId, string projectName, string activityName, string date)
        {
            // Runs the full task query and groups by project id, taking both names from the first
            // task of each group.
            return GetTasksBasic(codeTypeObjectIds, responsiblePersonId, projectName, activityName, date)
                .GroupBy(t => t.ProjectId)
                .Select(g => new ProjectBasic(g.Key, g.First().ProjectName, g.First().ProjectShortName))
                .ToList();
        }

        private static bool Contains(string value, string part)
        {
            // Null values never match; an empty part would match any non-null value.
            return value != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}

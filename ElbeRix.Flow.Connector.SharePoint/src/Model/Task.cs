/*
 * Wraps a SharePoint task list item as an editable model and writes it back. The constructor
 * copies list-item columns into typed properties when the server confirms the item exists.
 * GetPopulatedItem later pushes those properties onto the same wrapped item, formatted for a given
 * culture. Both directions use the internal column names kept in Fields. Lookup columns
 * (assignees, predecessors) travel as small id/value pairs.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public class Task
    {
        /// <summary>
        /// The same item is read in the constructor and mutated by GetPopulatedItem, so edits land
        /// on the loaded object rather than on a new one.
        /// </summary>
        private readonly Microsoft.SharePoint.Client.ListItem task;

        /// <summary>
        /// -1 means no parent, and GetPopulatedItem skips the ParentID column in that case; the
        /// constructor never sets it.
        /// </summary>
        public int ParentID { get; set; } = -1;

        public Task(Microsoft.SharePoint.Client.ListItem task)
        {
            this.task = task;
            // ServerObjectIsNull is bool?, so a null (unknown) result gives null ?? false, which
            // is false. Only an explicit false populates the properties; otherwise ID stays 0 and
            // the strings and arrays stay null.
            if (!task.ServerObjectIsNull ?? false)
            {
                // int.Parse throws if the ID column is absent or not loaded.
                ID = int.Parse(task["ID"].ToString());
                TaskName = task["Title"]?.ToString() ?? string.Empty;
                Description = task["Body"]?.ToString() ?? string.Empty;
                AssignedTo = (task["AssignedTo"] as FieldUserValue[])?.Select(t => new UserLookup
                {
                    UserID = t.LookupId,
                    Value = t.LookupValue
                }).ToArray() ?? new UserLookup[0];
                // A missing or unparsable date leaves the nullable property null instead of
                // failing.
                if (DateTime.TryParse(task["DueDate"]?.ToString(), out DateTime duedate))
                {
                    DueDate = duedate;
                }
                if (DateTime.TryParse(task["StartDate"]?.ToString(), out DateTime startdate))
                {
                    StartDate = startdate;
                }
                Priority = task["Priority"]?.ToString() ?? string.Empty;
                Status = task["Status"]?.ToString() ?? string.Empty;
                // The stored value is a fraction; for example, 0.25 becomes 25. The parse uses the
                // current culture and throws if the column is null.
                PercentComplete = decimal.Parse(task["PercentComplete"].ToString()) * 100;
                Predecessors = (task["Predecessors"] as FieldLookupValue[])?.Select(t => new TaskLookup { TaskID = t.LookupId, Value = t.LookupValue }).ToArray() ?? new TaskLookup[0];
            }
        }
        /// <summary>
        /// The argument is a culture LCID, used so that numbers and dates are written as text the
        /// target site can parse back. The item is only modified here, not saved.
        /// </summary>
        public Microsoft.SharePoint.Client.ListItem GetPopulatedItem(int cultureInfo)
        {
            var culture = new CultureInfo(cultureInfo);
            task.ParseAndSetFieldValue(Fields.Title, TaskName);
            //handle basic percent culture conversion
            if (PercentComplete != 0)
            {
                // With de-DE, for example, 25.5 becomes "25,5".
                var percentComplete = Convert.ToString(PercentComplete, culture);
                task.ParseAndSetFieldValue(Fields.PercentComplete, percentComplete.ToString());
            }

            task.ParseAndSetFieldValue(Fields.Body, Description);
            if (StartDate.HasValue)
            {
                // Uses the short-date pattern "d"; for example, en-US gives 3/7/2024.
                task.ParseAndSetFieldValue(Fields.StartDate, StartDate.Value.ToString("d", culture));
            }
            if (DueDate.HasValue)
            {
                task.ParseAndSetFieldValue(Fields.DueDate, DueDate.Value.ToString("d", culture));
            }            
            task.ParseAndSetFieldValue(Fields.Priority, Priority);            
            task.ParseAndSetFieldValue(Fields.Status, Status);
            if (AssignedTo != null)
            {
                // Only LookupId is sent; the display value in each UserLookup is ignored on write.
                task[Fields.AssignedTo] = AssignedTo.Select(u => new FieldUserValue { LookupId = u.UserID }).ToArray();
            }
            if (Predecessors != null)
            {
                task[Fields.Predecessors] = Predecessors.Select(u => new FieldLookupValue { LookupId = u.TaskID }).ToArray();
            }
            if (ParentID > -1)
            {
                task.ParseAndSetFieldValue(Fields.ParentID, ParentID.ToString());
            }
            return task;
        }

        /// <summary>
        /// Internal SharePoint column names shared by reads, writes and the SharePointField
        /// attributes.
        /// </summary>
        public class Fields
        {
            public const string Title = "Title";
            public const string PercentComplete = "PercentComplete";
            public const string ID = "ID";
            public const string ParentID = "ParentID";
            public const string Attachments = "Attachments";
            public const string Body = "Body";
            public const string StartDate = "StartDate";
            public const string DueDate = "DueDate";
            public const string Priority = "Priority";
            public const string Status = "Status";
            public const string AssignedTo = "AssignedTo";
            public const string Predecessors = "Predecessors";
        }

        public int ID { get; }

        [SharePointField(Task.Fields.Title)]
        public string TaskName { get; set; }

        public DateTime? DueDate { get; set; }

        public DateTime? StartDate { get; set; }

        [SharePointField(typeof(FieldUserValue[]))]
        public UserLookup[] AssignedTo { get; set; }

        [SharePointField(typeof(FieldLookupValue[]))]
        public TaskLookup[] Predecessors { get; set; }
        public string Priority { get; set; }

        public decimal PercentComplete { get; set; }

        [SharePointField(Fields.Body)]
        public string Description { get; set; }
        public string Status { get; set; } 
    }

    public class UserLookup
    {
        public int UserID { get; set; }
        public string Value { get; set; }
    }

    public class TaskLookup
    {
        public int TaskID { get; set; }
        public string Value { get; set; }
    }
}

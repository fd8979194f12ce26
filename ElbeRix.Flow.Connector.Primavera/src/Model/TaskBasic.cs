/*
 * Flattens task data into display-ready values. Status codes become readable labels and dates
 * become short date strings, while ids, names and progress figures pass through unchanged.
 */
using System;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Primavera.Model {
    public class TaskBasic {

        public TaskBasic(int objectId, string status, string code, string name, int projectId, string projectShortName, string projectName, DateTime? startDate, DateTime? endDate, DateTime? plannedStartDate, DateTime? plannedEndDate, decimal percentComplete, decimal? remainingDuration) {
            this.ObjectId = objectId;

            // Only these three codes map to a label. Any other code, including null, leaves Status
            // null; for example, "TK_Active" gives "In Progress".
            switch (status) {
                case "TK_Active": this.Status = "In Progress"; break;
                case "TK_NotStart": this.Status = "Not Started"; break;
                case "TK_Complete": this.Status = "Completed"; break;
            }
            this.Code = code;
            this.Name = name;
            this.ProjectId = projectId;
            this.ProjectShortName = projectShortName;
            this.ProjectName = projectName;
            // ToShortDateString formats by the current culture, so the text differs between
            // cultures. A missing date stays null rather than becoming an empty string.
            this.StartDate = startDate.HasValue ? startDate.Value.ToShortDateString() : null;
            this.EndDate = endDate.HasValue ? endDate.Value.ToShortDateString() : null;
            this.PlannedStartDate = plannedStartDate.HasValue ? plannedStartDate.Value.ToShortDateString() : null;
            this.PlannedEndDate = plannedEndDate.HasValue ? plannedEndDate.Value.ToShortDateString() : null;
            // PercentComplete always has a value, while RemainingDuration keeps a null when none
            // was given.
            this.PercentComplete = percentComplete;
            this.RemainingDuration = remainingDuration;
        }

        public int ObjectId { get; set; }

        public string Status { get; set; }

        public string Code { get; set; }
        public string Name { get; set; }
        public string PlannedStartDate { get; set; }
        public string PlannedEndDate { get; set; }
        public int ProjectId { get; set; }
        public string ProjectShortName { get; set; }
        public string ProjectName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public decimal PercentComplete { get; set; }
        public decimal? RemainingDuration { get; set; }
    }
}

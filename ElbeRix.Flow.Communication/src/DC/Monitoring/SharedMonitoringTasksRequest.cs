/*
 * Request for one page of monitored tasks, filtered by assignee, calculated process identity, a
 * text over string fields and property values by name, sorted by the given fields, optionally with
 * finished and archived ones.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTasksRequest
    {
        public string AssigneeIdentityFilter { get; set; }
        public string CalculatedProcessIdentityFilter { get; set; }
        public string LanguageCode { get; set; }
        public List<SharedOrderByField> OrderByFields { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public Dictionary<string, string> PropertyFilterList { get; set; }
        public string StringFieldsFilter { get; set; }
        public bool WithArchive { get; set; }
        public bool WithFinished { get; set; }
    }
}

/*
 * Request for one page of a monitored application's instances, sorted by the given fields and
 * filtered by a text over string fields; flags add finished and archived instances.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoredApplicationInstancesRequest
    {
        public Guid ApplicationIdentity { get; set; }
        public string LanguageCode { get; set; }
        public List<SharedOrderByField> OrderByFields { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public string StringFieldsFilter { get; set; }
        public bool WithArchive { get; set; }
        public bool WithFinished { get; set; }
    }
}

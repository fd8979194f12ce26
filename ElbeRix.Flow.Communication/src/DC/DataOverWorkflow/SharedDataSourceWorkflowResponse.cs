/*
 * Returns an output table and a total count that is set apart from its rows.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Engine;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowResponse
    {
        /// <summary>
        /// ToSharedTable can build this, putting null for any column a record lacks.
        /// </summary>
        public SharedTable Output { get; set; }
        public int TotalCount { get; set; }
    }
}

/*
 * Holds one execution record keyed by two Guid values, with integer tallies per client kind and an
 * optional language list. Members are plain read-write auto-properties, so nothing checks ranges
 * or ties the tallies to Executions.
 */
using System;
using System.Collections.Generic;

namespace Classic.Upgrade.Companion.Models.Entries
{
    public class ExecutionDto
    {
        public Guid WorkflowId
        {
            get; set;
        }
        public Guid ConnectorKey
        {
            get; set;
        }
        public int Executions
        {
            get; set;
        }
        public int UserCount
        {
            get; set;
        }
        public int NGWebCount
        {
            get; set;
        }
        public int OldWebCount
        {
            get; set;
        }
        public int AndroidCount
        {
            get; set;
        }
        public int IOSCount
        {
            get; set;
        }
        public int PortalCount
        {
            get; set;
        }
        public int MachineCount
        {
            get; set;
        }
        /// <summary>
        /// Stays null unless assigned, so readers must check before iterating.
        /// </summary>
        public List<string>? LanguagesUsed
        {
            get; set;
        }
    }
}

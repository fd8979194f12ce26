/*
 * Summarizes one workflow as a Guid id and name, step counts by kind, size and lane figures,
 * feature flags and an optional list of variable names. All of these are plain auto-properties
 * with no logic.
 */
using System;
using System.Collections.Generic;

namespace Classic.Upgrade.Companion.Models.Entries
{
    public class WorkflowDto
    {
        public Guid Id
        {
            get; set;
        }
        public string? Name
        {
            get; set;
        }
        public int UserSteps
        {
            get; set;
        }
        public int MachineSteps
        {
            get; set;
        }
        public int ScriptSteps
        {
            get; set;
        }
        /// <summary>
        /// Set independently of UserSteps, MachineSteps, ScriptSteps and LogSteps, so nothing here
        /// computes it from them or checks it against them.
        /// </summary>
        public int TotalSteps
        {
            get; set;
        }
        public int LogSteps
        {
            get; set;
        }
        /// <summary>
        /// Stored as a plain int; this class converts nothing and the caller supplies the value as
        /// is.
        /// </summary>
        public int KByteSize
        {
            get; set;
        }
        public int Lanes
        {
            get; set;
        }
        public bool IsOffline
        {
            get; set;
        }
        public bool IsScheduled
        {
            get; set;
        }
        public bool IsHandover
        {
            get; set;
        }
        public bool UsePushNotification
        {
            get; set;
        }
        public bool UseUserPropertyText
        {
            get; set;
        }
        public bool UseUserPropertyTable
        {
            get; set;
        }
        public bool UseGlobalPropertyText
        {
            get; set;
        }
        public bool UseGlobalPropertyTable
        {
            get; set;
        }
        /// <summary>
        /// Stays null unless assigned, so callers must check before iterating.
        /// </summary>
        public List<string>? PredefinedVariables
        {
            get; set;
        }
    }
}

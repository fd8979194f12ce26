/*
 * Summary of one monitored application for display: title, colour and icon, counts of running and
 * overdue instances, and the public properties of its instances with their display names.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringApplication
    {
        public Guid ApplicationIdentifier { get; set; }
        public string ApplicationTitle { get; set; }
        public string BackgroundColor { get; set; }
        public string IconName { get; set; }
        public int OverdueInstances { get; set; }
        public SharedPublicPropertyDescription[] PublicPropertyDescriptions { get; set; }
        public int RunningInstances { get; set; }
    }
}

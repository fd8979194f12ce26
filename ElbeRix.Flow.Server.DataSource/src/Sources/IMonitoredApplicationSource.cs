/*
 * Declares storage of monitored application data keyed by the application Guid, reached through
 * IServerDataSource.MonitoredApplicationSource. Each application has metadata made of public
 * property descriptions and a set of instances that are registered, updated or removed one at a
 * time, or all at once through Clear. Instances are queried with a request plus the property
 * descriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Instances of monitored applications (workflows with public properties) for the monitoring views.
    /// </summary>
    public interface IMonitoredApplicationSource
    {
        void CreateOrUpdateMetadata(Guid applicationIdentifier, IEnumerable<SharedPublicPropertyDescription> publicProperties);
        void RegisterOrUpdateInstance(Guid applicationIdentifier, SharedMonitoringApplicationInstance instance);
        /// <summary>
        /// Instances are removed by a string identifier, not a Guid.
        /// </summary>
        void RemoveInstance(Guid applicationIdentifier, string instanceIdentifier);

        /// <summary>Removes every instance of the application.</summary>
        void Clear(Guid applicationIdentifier);
        /// <summary>
        /// The public property descriptions are passed in beside the request, and results come back
        /// as a SharedExtendedQueryResponse of instances.
        /// </summary>
        SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetInstances(SharedMonitoredApplicationInstancesRequest request, IEnumerable<SharedPublicPropertyDescription> publicProperties);
    }
}

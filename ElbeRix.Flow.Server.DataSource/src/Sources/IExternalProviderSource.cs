/*
 * Declares listing, saving and deleting of external identity providers, reached through
 * IServerDataSource.ExternalProvidersSource; saving reports a bool? while deleting returns
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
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
    /// External identity providers.
    /// </summary>
    public interface IExternalProviderSource
    {
        IEnumerable<SharedExternalProvider> GetExternalProviders();
        bool? SaveExternalProvider(SharedExternalProvider provider);
        /// <summary>
        /// Takes the whole provider object rather than an identifier.
        /// </summary>
        void DeleteExternalProvider(SharedExternalProvider provider);
    }
}

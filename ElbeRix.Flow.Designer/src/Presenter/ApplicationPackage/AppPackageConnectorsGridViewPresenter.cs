/*
 * Backs a connector grid for one application package. It lists the shared connector configurations
 * of a given Species, and it writes a chosen mapped connector name back into the package's
 * connector list. Both methods reach the server only through the configuration presenter passed to
 * the constructor, either through its admin session or through its package load and save methods.
 * The last mapped name that was saved is kept in a field between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.Presenter.ApplicationPackage
{
    public class AppPackageConnectorsGridViewPresenter
    {
        private readonly IApplicationPackageConfigurationPresenter applicationPackagePresenter;

        /// <summary>
        /// Set only at the end of a call that reached the save step, so it holds the name written
        /// by the last such call.
        /// </summary>
        private string currentMappedConnectorName = "";

        public AppPackageConnectorsGridViewPresenter(IApplicationPackageConfigurationPresenter presenter)
        {
            applicationPackagePresenter = presenter;
        }

        /// <summary>
        /// Runs on the thread pool and returns an empty list instead of null when there is no basic
        /// admin session or the server gives no list; Species is compared with ==, so the match is
        /// exact and case-sensitive.
        /// </summary>
        public async Task<List<SharedConnectorConfiguration>> GetAvailableConnectorsByTypeAsync(string species)
        {
            return await Task.Run(async () =>
            {
                if (applicationPackagePresenter?.AdminSession?.BasicAdminSession != null)
                {
                    var connectorsAvailable = await applicationPackagePresenter.AdminSession.BasicAdminSession.GetConnectorConfigurations();

                    return connectorsAvailable?.FindAll(c => c.Species == species);
                }

                return null;
            }) ?? new List<SharedConnectorConfiguration>();
        }

        public async Task NewMappedConnectorNameAsync(Guid applicationPackageID, string newMappedConnectorName, string applicationConnectorName)
        {
            if (!string.IsNullOrEmpty(currentMappedConnectorName) &&
                (newMappedConnectorName == currentMappedConnectorName && string.IsNullOrEmpty(newMappedConnectorName)))
            {
                return;
            }

            // Nothing is changed or saved when the package configuration can't be loaded.
            var applicationPackage = await Task.Run(() => applicationPackagePresenter.GetApplicationPackageConfiguration(applicationPackageID));

            if (applicationPackage == null)
            {
                return;
            }

            // Only the connector whose NewConnectorName equals the application connector name is
            // remapped; if none matches, the unchanged list is still saved.
            if (applicationPackage.ConnectorConfigurations.Find(conn => conn.NewConnectorName == applicationConnectorName) != null)
            {
                applicationPackage.ConnectorConfigurations.Find(
                    conn => conn.NewConnectorName == applicationConnectorName).MappedConnectorName = newMappedConnectorName;
            }

            await Task.Run(() =>
            {
                if (applicationPackagePresenter != null)
                {
                    return applicationPackagePresenter.SaveApplicationPackageConnectors(
                        applicationPackageID,
                        applicationPackage.ConnectorConfigurations);
                }

                return Task.CompletedTask;
            });

            currentMappedConnectorName = newMappedConnectorName;
        }
    }
}

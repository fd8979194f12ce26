/*
 * Exposes the admin session's sub-sessions as Task-returning calls for the designer's
 * administration screens. These cover users, roles, connectors, external login providers, Active
 * Directory sync, languages, devices and branding. Most methods wrap one session call in Task.Run
 * so the work starts on a thread-pool thread, and replace a null collection with an empty one. A
 * few calls skip Task.Run and return or await the session's task directly. SaveUserProfileAsync
 * runs five dependent saves in order, and the language save and remove calls push a fresh language
 * list to the flow server contact after they succeed. Nullable boolean results are either passed
 * through unchanged or turned into false when null.
 */
namespace ElbeRix.Flow.Designer.Presenter
{
    using ElbeRix.Framework;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Communication.DC.Administration.Branding;
    using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
    using ElbeRix.Flow.Communication.DC.Environment;
    using ElbeRix.Flow.Designer.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;


    /// <summary>
    /// Implements the designer admin operations over the session passed to the base presenter.
    /// Opening object versions, inherited from the base, is refused at the end of the class.
    /// </summary>
    public class BasicAdminPresenter : CoreOperationBasePresenter, IBasicAdminPresenter
    {
        /// <summary>
        /// The session goes to the base class, which exposes it as AdminSession; every other member
        /// uses AdminSession to reach the sub-sessions.
        /// </summary>
        public BasicAdminPresenter(ElbeRix.Flow.Client.Admin.IAdminSession session)
            : base(session)
        {
        }

        public Task<bool?> SetRolesAsync(SharedUserProfile profile, IEnumerable<SharedRole> roles)
        {
            // The lambda returns the session's Task<bool?>, and Task.Run unwraps it, so the
            // nullable result reaches the caller unchanged. Callers must tell null apart from
            // false themselves.
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.SetRoles(profile, roles));
        }

        public Task<IEnumerable<SharedUserProfile>> GetUserProfilesAsync()
        {
            // await binds before ??, so only a null result from the session becomes an empty
            // sequence. For example, a null profile list yields zero items, and the caller can
            // enumerate without a null check. The same pattern is used by the other list getters
            // here.
            return Task.Run<IEnumerable<SharedUserProfile>>(async () => await AdminSession.BasicAdminSession.GetUserProfiles() ?? Enumerable.Empty<SharedUserProfile>());
        }

        public Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRolesAsync()
        {
            return Task.Run<IEnumerable<SharedUserProfileWithRoles>>(async () => await AdminSession.BasicAdminSession.GetUserProfilesWithRoles() ?? Enumerable.Empty<SharedUserProfileWithRoles>());
        }

        public Task<bool> SaveUserProfileAsync(SharedUserProfile profile,
                                               IEnumerable<SharedRole> roles,
                                               List<SharedCustomUserProperty> properties,
                                               List<SharedConnectorUserSettings> connectorUserSettings,
                                               SharedApplicationPackageUserDetails packageUserDetails)
        {
            // Saves the user in five steps: profile, roles, custom properties, connector settings,
            // then package user details. Each step runs only if the previous one returned true, so
            // the first null or false result stops the chain and the method returns false.
            return Task.Run<bool>(async () =>
            {
                // The profile is saved first. If this step fails, the roles, properties, settings
                // and package details are not sent at all.
                var saveProfilePromise = await AdminSession.BasicAdminSession.SaveUserProfile(profile);
                if (saveProfilePromise != null && saveProfilePromise.Value)
                {
                    var saveRolesPromise = await AdminSession.BasicAdminSession.SetRoles(profile, roles);
                    if (saveRolesPromise != null && saveRolesPromise.Value)
                    {
                        // Overwrites Login on every entry of the caller's list with the profile's
                        // login, so the caller's objects are changed in place. A null list throws
                        // inside the task, which faults the returned task.
                        properties.ForEach(p => p.Login = profile.Login);
                        var savePropertiesPromise = await AdminSession.BasicAdminSession.SaveCustomUserProperties(properties);
                        if (savePropertiesPromise != null && savePropertiesPromise.Value)
                        {
                            // Stamps the connector settings with the profile's login in the same
                            // way, just before they are saved.
                            connectorUserSettings.ForEach(cus => cus.Login = profile.Login);
                            var saveSettingsPromise = await AdminSession.BasicAdminSession.SaveConnectorUserSettings(connectorUserSettings);
                            if (saveSettingsPromise != null && saveSettingsPromise.Value)
                            {
                                // The last step goes through the application package configuration
                                // session instead of the basic admin session.
                                var savePackageUserDetailsPromise = await AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageUserDetails(packageUserDetails);
                                if (savePackageUserDetailsPromise != null && savePackageUserDetailsPromise.Value)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Reached on the first failed or null step. Steps that already succeeded stay
                // saved, because nothing here undoes them.
                return false;
            });
        }

        public Task<bool> SaveExternalProvidersAsync(SharedExternalProvider sharedExternalProvider, IEnumerable<SharedScope> roles)
        {
            return Task.Run<bool>(async () =>
            {
                var response = await AdminSession.BasicAdminSession.SaveExternalProvider(sharedExternalProvider);
                // GetValueOrDefault turns a null response into false, so the caller only ever sees
                // true or false.
                return response.GetValueOrDefault();
            });
        }

        public Task<bool> SaveOpenIdConfigurationAsync(SharedUltimateOpenIdConfiguration configuration)
        {
            return Task.Run<bool>(async () =>
            {
                var response = await AdminSession.BasicAdminSession.SaveOpenIdConfiguration(configuration);
                return response.GetValueOrDefault();
            });
        }

        public Task<IEnumerable<SharedExternalProvider>> GetExternalProvidersAsync()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetExternalProviders() ?? Enumerable.Empty<SharedExternalProvider>());
        }

        public Task<IEnumerable<SharedRoleTree>> GetRoleTreesAsync()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetRoleTrees() ?? Enumerable.Empty<SharedRoleTree>());
        }

        /// <summary>
        /// Virtual, so a derived presenter can replace how environment role trees are fetched. The
        /// null fallback is the same empty-sequence rule as the other getters.
        /// </summary>
        public virtual Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetEnvironmentRoleTrees() ?? Enumerable.Empty<SharedRoleTree>());
        }

        /// <summary>
        /// Unlike most methods here, this does not use Task.Run. It awaits the session call
        /// directly on the caller's context and still maps null to an empty sequence.
        /// </summary>
        public async Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroupsAsync(SharedSyncSource sharedSyncSource)
        {
            return await AdminSession.BasicAdminSession.GetActiveDirectoryGroups(sharedSyncSource)
                ?? Enumerable.Empty<SharedActiveDirectoryGroups>();
        }

        public Task<bool?> SaveRoleTreeAsync(SharedRoleTree tree)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.SaveRoleTree(tree));
        }

        public Task<List<SharedConnectorConfiguration>> GetConnectorConfigurationsAsync()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetConnectorConfigurations() ?? new List<SharedConnectorConfiguration>());
        }
        public Task<SharedConnectorValidationResults> SaveConnectorConfigurationAsync(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            // The validation results object is passed through as returned, with no null fallback.
            return Task.Run<SharedConnectorValidationResults>(() => AdminSession.BasicAdminSession.SaveConnectorConfiguration(sharedConnectorConfiguration));
        }


        public Task<bool?> DeleteConnectorConfigurationAsync(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.DeleteConnectorConfiguration(sharedConnectorConfiguration));
        }

        public Task UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.UnregisterConnectorService(sharedConnectorConfiguration));
        }

        public Task<bool?> DeleteExternalProviderAsync(SharedExternalProvider sharedExternalProvider)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.DeleteExternalProvider(sharedExternalProvider));
        }

        public Task<bool?> DeleteUserProfileAsync(SharedUserProfile sharedUserProfile)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.DeleteUserProfile(sharedUserProfile));
        }

        public Task<bool?> DeleteRoleTreeAsync(SharedRoleTree sharedRoleTree)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.DeleteRoleTree(sharedRoleTree));
        }

        public Task<IEnumerable<SharedRole>> GetUserRolesAsync(string login)
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetUserRoles(login) ?? Enumerable.Empty<SharedRole>());
        }

        public Task<List<SharedCustomProperty>> GetCustomPropertiesAsync()
        {
            // No null fallback here: if the session yields null, the caller receives null rather
            // than an empty list.
            return Task.Run(() => AdminSession.BasicAdminSession.GetCustomProperties());
        }

        public Task<bool?> SaveCustomPropertyAsync(SharedCustomProperty property)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.SaveCustomProperty(property));
        }

        public Task<List<SharedCustomUserProperty>> GetCustomUserPropertiesAsync(string login)
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetCustomUserProperties(login) ?? new List<SharedCustomUserProperty>());
        }

        public Task<bool?> DeleteCustomPropertyAsync(SharedCustomProperty sharedCustomProperty)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.DeleteCustomProperty(sharedCustomProperty));
        }

        public Task<List<SharedConnectorSpecies>> GetConnectorSpecies()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetConnectorSpecies(false) ?? new List<SharedConnectorSpecies>());
        }

        public Task<SharedConnectorService> GetConnectorServiceAsync(Guid connectorService)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.GetConnectorService(connectorService));
        }

        public Task<bool?> PingConnectorService(Guid connectorService)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.PingConnectorService(connectorService));
        }

        public Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId, Dictionary<Guid, string> configuration)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.TestCredentials(connectorId, configuration));
        }

        public Task<List<SharedLanguage>> GetLanguagesAsync()
        {
            // Reuses the private GetLanguages helper, so a null language list becomes an empty
            // list.
            return Task.Run(async () => await this.GetLanguages());
        }

        public Task<List<SharedDevice>> GetDevicesAsync()
        {
            // The null-conditional ToList copies the devices into a list. A null result becomes a
            // new empty list instead of throwing.
            return Task.Run(async () => (await AdminSession.BasicAdminSession.GetDevices())?.ToList() ?? new List<SharedDevice>());
        }

        public Task<List<SharedDeviceSitting>> GetDevicesAsync(string userId)
        {
            return Task.Run(async () => (await AdminSession.BasicAdminSession.GetDevices(userId))?.ToList() ?? new List<SharedDeviceSitting>());
        }

        public Task<bool> IsLockedOut(string userId)
        {
            // Reads IsLockedOut from the returned info object. A null info object would throw
            // NullReferenceException and fault the returned task.
            return Task.Run(async () => (await AdminSession.BasicAdminSession.GetLockedOutInfo(userId)).IsLockedOut);
        }

        public Task UnlockUser(string userId)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.UnlockUser(userId));
        }

        public Task<List<string>> GetUserGroupsAsync()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetUserGroups() ?? new List<string>());
        }

        public Task<bool?> SaveLanguageAsync(SharedLanguage language)
        {
            return Task.Run(async () =>
            {
                // Only an explicit true result triggers the refresh below. False or null is
                // returned to the caller without touching the cached languages.
                var success = await AdminSession.EnvironmentConfigurationSession.SaveLanguage(language);
                if (success.HasValue && success.Value)
                {
                    // Reloads the full language list after the change and hands it to the flow
                    // server contact, so that contact holds the updated set.
                    AdminSession.FlowSession.FlowServerContact.SetLanguages(await this.GetLanguages());
                }
                return success;
            });
        }

        public Task<bool?> RemoveLanguageAsync(string code)
        {
            return Task.Run(async () =>
            {
                var success = await AdminSession.EnvironmentConfigurationSession.RemoveLanguage(code);
                if (success.HasValue && success.Value)
                {
                    // Same refresh as in SaveLanguageAsync, run only after a removal returns true.
                    AdminSession.FlowSession.FlowServerContact.SetLanguages(await this.GetLanguages());
                }
                return success;
            });
        }

        public Task<List<SharedConnectorUserSettings>> GetConnectorUserSettingsAsync(string login)
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetConnectorUserSettings(login) ?? new List<SharedConnectorUserSettings>());
        }

        public Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettingsAsync()
        {
            return Task.Run(async () => await AdminSession.BasicAdminSession.GetProfileConnectorsUserSettings() ?? new Dictionary<string, SharedProfileConnectorsUserSettings>());
        }

        /// <summary>
        /// Shared by GetLanguagesAsync and both language-changing methods. It turns a null language
        /// list into an empty list, so SetLanguages never receives null from this path.
        /// </summary>
        private async Task<List<SharedLanguage>> GetLanguages()
        {
            return await AdminSession.EnvironmentConfigurationSession.GetLanguages() ?? new List<SharedLanguage>();
        }

        public Task<List<SharedEventConfiguration>> GetEventConfigurations()
        {
            // The event configurations come from the workflow admin session, and a null result
            // passes through unchanged.
            return Task.Run(async () => await this.AdminSession.WorkflowAdminSession.GetEventConfigurations());
        }

        public Task<bool?> SetEventConfiguration(SharedEventConfiguration config)
        {
            return Task.Run(() => this.AdminSession.BasicAdminSession.SetEventConfiguration(config));
        }

        public Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.GetAdSyncConfigs(sharedSyncSource));
        }

        public Task<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs)
        {
            return Task.Run(() => AdminSession.BasicAdminSession.SaveAdSyncConfigs(sharedSyncSource, configs));
        }

        public Task<bool?> SyncAd(SharedSyncSource sharedSyncSource)
        {
            // Returns the session's own task without Task.Run, so the sync call starts on the
            // caller's thread.
            return AdminSession.BasicAdminSession.SyncAd(sharedSyncSource);
        }

        public Task ReloadConnectorsAsync()
        {
            return Task.Run(() => AdminSession.WorkflowAdminSession.ConnectorProvider.ReloadConnectors(false, false));
        }

        public Task<bool> SaveAdLdapConfigAsync(DesignerAdConfiguration config)
        {
            return Task.Run<bool>(async () =>
            {
                // Converts the designer model into the shared LDAP configuration before sending
                // it. A null response counts as failure, so the method returns false.
                var saveProccess = await AdminSession.BasicAdminSession.SaveAdLdapConfig(config.ToSharedAdLdapConfig());
                return saveProccess.HasValue && saveProccess.Value;
            });
        }

        public Task<bool> SaveAdAzureConfigAsync(DesignerAzureAdConfiguration config)
        {
            return Task.Run<bool>(async () =>
            {
                var saveProccess = await AdminSession.BasicAdminSession.SaveAdAzureConfig(config.ToSharedAdAzureConfig());
                return saveProccess.HasValue && saveProccess.Value;
            });
        }

        public Task<DesignerAdConfiguration> GetAdLdapConfig()
        {
            return Task.Run<DesignerAdConfiguration>(async () =>
            {
                var config = await AdminSession.BasicAdminSession.GetAdLdapConfig();
                // A null LDAP configuration throws COMException, which faults the returned task.
                // Callers see that exception when they await it instead of receiving a null
                // configuration.
                if (config == null)
                {
                    throw new System.Runtime.InteropServices.COMException();
                }

                return DesignerAdConfiguration.FromSharedAdLdapConfig(config);
            });
        }

        public Task<DesignerAzureAdConfiguration> GetAdAzureConfig()
        {
            return Task.Run<DesignerAzureAdConfiguration>(async () =>
            {
                var config = await AdminSession.BasicAdminSession.GetAdAzureConfig();

                // No null check here, unlike the LDAP getter. Whatever the session returns,
                // including null, goes straight to FromSharedAdAzureConfig.
                return DesignerAzureAdConfiguration.FromSharedAdAzureConfig(config);
            });
        }

        public Task<bool?> SaveDevice(SharedDevice sharedDevice)
        {
            return Task.Run<bool?>(() => AdminSession.BasicAdminSession.SaveDevice(sharedDevice));
        }

        public Task<bool> ShowDeviceManagementAsync()
        {
            return Task.Run<bool>(async () =>
            {
                var esabled = await AdminSession.BasicAdminSession.IsDeviceManagementEnabled();
                // A null answer is treated as disabled, so device management shows only when the
                // session returns true.
                return esabled.HasValue && esabled.Value;
            });
        }

        public Task<SharedLicenseInfo> ShowBranding()
        {
            // The license info is read from the environment configuration session, not from the
            // branding session used by the logo methods below.
            return Task.Run(() => AdminSession.EnvironmentConfigurationSession.GetLicenceInfo());
        }

        public Task<bool?> SaveLogo(SharedLogo sharedLogo)
        {
            return Task.Run(() => AdminSession.BrandingSession.SaveLogo(sharedLogo));
        }

        public Task<SharedLogo> GetLogo()
        {
            return Task.Run(() => AdminSession.BrandingSession.GetLogo());
        }

        public Task<bool> GetLogoContent(Action<System.IO.Stream> logoContentAction)
        {
            // Forwards the caller's callback unchanged. This method neither opens nor disposes any
            // stream itself.
            return Task.Run(() => AdminSession.BrandingSession.GetLogoContent(logoContentAction));
        }
        public Task<bool?> DeleteLogo(Guid identifier)
        {
            return Task.Run(() => AdminSession.BrandingSession.DeleteLogo(identifier));
        }

        public Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfigurationAsync()
        {
            return Task.Run(() => AdminSession.BasicAdminSession.GetOpenIdConfiguration());
        }

        public Task<IEnumerable<SharedUserProfile>> GetUsersByRoleAsync(string role)
        {
            // The session's result is passed through, with no empty-sequence fallback.
            return Task.Run(() => AdminSession.BasicAdminSession.GetUsersByRole(role));
        }

        /// <summary>
        /// The environment administration has no object versions to open; reaching this always throws.
        /// </summary>
        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name,
            int versionNumber, Task<string> dataLoadTask)
        {
            throw new ProgrammerSanityException("The admin presenter does not open object versions.");
        }
    }
}

/*
 * Wraps the environment, monitoring and branding admin endpoints as thin typed calls over a shared
 * AdminCaller. Each method joins a route string with optional named parameters or a request body,
 * passes them to caller.Get, Post or GetData, and returns that task unchanged. Monitoring and
 * branding routes are built by appending a suffix to a fixed prefix. Only BrandingSession keeps
 * state: CurrentTheme, which GetActiveTheme updates. It stays null until a call returns a theme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using static ElbeRix.Flow.Client.Admin.AdminCaller;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>The licensed customer of the environment.</summary>
    public interface ICustomerExtendedInfoProvider
    {
        /// <summary>
        /// Implemented by EnvironmentConfigurationSession, which answers it with a single Get call.
        /// </summary>
        Task<SharedCustomerExtendedInfo> GetCustomerExtendedInfo();
    }

    /// <summary>
    /// Languages and the licence of the environment (Environment and language handlers).
    /// </summary>
    public class EnvironmentConfigurationSession : ICustomerExtendedInfoProvider
    {
        /// <summary>
        /// The caller is handed in by the constructor and may be shared by other sessions built on
        /// the same instance.
        /// </summary>
        private readonly AdminCaller caller;

        public EnvironmentConfigurationSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        public Task<List<SharedLanguage>> GetLanguages() => caller.Get<List<SharedLanguage>>("api/BasicAdmin/BasicAdminGetLanguages");
        public Task<bool?> SaveLanguage(SharedLanguage language) => caller.Post<bool?>("api/BasicAdmin/BasicAdminSaveLanguage", language);
        /// <summary>
        /// The code goes out as the LANGUAGE_CODE parameter of a Get request, not as a body, while
        /// saving a language posts the whole object.
        /// </summary>
        public Task<bool?> RemoveLanguage(string code) => caller.Get<bool?>("api/BasicAdmin/BasicAdminRemoveLanguage", Param("LANGUAGE_CODE", code));
        public Task<List<SharedLicenseViolation>> CheckLicense() => caller.Get<List<SharedLicenseViolation>>("api/Environment/EnvironmentCheckLicence");
        public Task<SharedFlowHomeInfo> GetFlowHomeInfo() => caller.Get<SharedFlowHomeInfo>("api/Environment/EnvironmentGetFlowHomeInfo");
        public Task<SharedLicenseFilesReadResult> GetLicenceFiles() => caller.Get<SharedLicenseFilesReadResult>("api/Environment/EnvironmentGetLicenceFiles");
        public Task<SharedLicenseInfo> GetLicenceInfo() => caller.Get<SharedLicenseInfo>("api/Environment/EnvironmentGetLicenceInfo");
        /// <summary>
        /// The route name differs from the method name: the call goes to
        /// EnvInfoGetServerLicenseInfo.
        /// </summary>
        public Task<SharedCustomerExtendedInfo> GetCustomerExtendedInfo() => caller.Get<SharedCustomerExtendedInfo>("api/Environment/EnvInfoGetServerLicenseInfo");
        /// <summary>
        /// The signed data is posted as the request body exactly as given; it is not parsed or
        /// checked here.
        /// </summary>
        public Task<bool?> UpdateLicenceFile(string signedLicenceData) => caller.Post<bool?>("api/Environment/EnvironmentUpdateLicenceFile", signedLicenceData);
    }

    /// <summary>
    /// Running applications and their tasks (Monitoring handlers).
    /// </summary>
    public class MonitoringSession
    {
        /// <summary>
        /// Methods append a suffix to this prefix with no separator, so "GetConcurrentSessions"
        /// yields "api/Monitoring/MonitoringGetConcurrentSessions".
        /// </summary>
        private const string Api = "api/Monitoring/Monitoring";
        private readonly AdminCaller caller;

        public MonitoringSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        public Task<List<SharedConcurrentSession>> GetConcurrentSessions() => caller.Get<List<SharedConcurrentSession>>(Api + "GetConcurrentSessions");
        public Task<IEnumerable<SharedMonitoringApplication>> GetMonitoringApplications(string languageCode)
            => caller.Get<IEnumerable<SharedMonitoringApplication>>(Api + "GetMonitoringApplications", Param("LANGUAGE_CODE", languageCode));
        public Task<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>> GetMonitoringApplicationInstances(SharedMonitoredApplicationInstancesRequest request)
            => caller.Post<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>(Api + "GetMonitoringApplicationInstances", request);
        public Task<SharedExtendedQueryResponse<SharedMonitoringTask>> GetPagedTasks(SharedMonitoringTasksRequest request)
            => caller.Post<SharedExtendedQueryResponse<SharedMonitoringTask>>(Api + "GetPagedTasks", request);
        /// <summary>
        /// The route suffix here is the shorter GetTasksFilteredByPublicProps, not the method name.
        /// </summary>
        public Task<IEnumerable<SharedMonitoringTask>> GetTasksFilteredByPublicProperties(SharedMonitoringTasksRequest request)
            => caller.Post<IEnumerable<SharedMonitoringTask>>(Api + "GetTasksFilteredByPublicProps", request);
        /// <summary>
        /// The handover identity is sent under the EXECUTION_ID name, the same name the reassign
        /// and remove calls use.
        /// </summary>
        public Task<SharedMonitoringTaskDetails> GetTaskDetails(Guid handoverIdentity, string languageCode)
            => caller.Get<SharedMonitoringTaskDetails>(Api + "GetTaskDetails", Param("EXECUTION_ID", handoverIdentity), Param("LANGUAGE_CODE", languageCode));
        /// <summary>
        /// Turns the nullable answer into a plain bool: only true gives true, and both null and
        /// false give false.
        /// </summary>
        public async Task<bool> IsUserAllowedForTask(Guid handoverIdentity, string login)
            => await caller.Get<bool?>(Api + "IsUserAllowedForTask", Param("EXECUTION_ID", handoverIdentity), Param("USER_NAME", login)).ConfigureAwait(false) == true;
        public Task<string> ReassignTask(Guid handoverIdentity, string login)
            => caller.Get<string>(Api + "ReassignTask", Param("EXECUTION_ID", handoverIdentity), Param("USER_NAME", login));
        public Task<string> RemoveTask(Guid handoverIdentity, Guid processId)
            => caller.Get<string>(Api + "RemoveTask", Param("EXECUTION_ID", handoverIdentity), Param("PROCESS_ID", processId));
    }

    /// <summary>
    /// Themes and the logo (Branding handlers). <see cref="CurrentTheme"/> is the active theme last read.
    /// </summary>
    public class BrandingSession
    {
        private const string Api = "api/Branding/Branding";
        private readonly AdminCaller caller;

        public BrandingSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        /// <summary>
        /// Null until GetActiveTheme has returned a theme; later calls that return null leave the
        /// previous value in place.
        /// </summary>
        public SharedTheme CurrentTheme { get; private set; }

        public async Task<SharedTheme> GetActiveTheme()
        {
            var theme = await caller.Get<SharedTheme>(Api + "GetActiveTheme").ConfigureAwait(false);
            // A null result is still returned to the caller, but it does not clear the theme that
            // was read before.
            if (theme != null)
            {
                CurrentTheme = theme;
            }

            return theme;
        }

        public Task<List<SharedTheme>> GetThemes() => caller.Get<List<SharedTheme>>(Api + "GetThemes");
        public Task<bool?> SaveTheme(SharedTheme theme) => caller.Post<bool?>(Api + "SaveTheme", theme);
        public Task<bool?> ActivateTheme(Guid themeIdentifier) => caller.Get<bool?>(Api + "ActivateTheme", Param("THEME_IDENTITY", themeIdentifier));
        public Task<bool?> DeleteTheme(Guid themeIdentifier) => caller.Get<bool?>(Api + "DeleteTheme", Param("THEME_IDENTITY", themeIdentifier));
        public Task<SharedLogo> GetLogo() => caller.Get<SharedLogo>(Api + "GetLogo");
        public Task<bool?> SaveLogo(SharedLogo logo) => caller.Post<bool?>(Api + "SaveLogo", logo);
        /// <summary>
        /// The identifier is posted as the body here, while DeleteTheme sends its identifier as a
        /// named parameter.
        /// </summary>
        public Task<bool?> DeleteLogo(Guid logoIdentifier) => caller.Post<bool?>(Api + "DeleteLogo", logoIdentifier);

        /// <summary>Hands the logo's content to <paramref name="logoContentAction"/>; false when there is no logo.</summary>
        public async Task<bool> GetLogoContent(Action<Stream> logoContentAction)
        {
            // Captured by the callback below, so the method can report what the callback saw once
            // GetData has finished.
            var found = false;
            await caller.GetData(Api + "GetLogoContent", stream =>
            {
                // An empty stream counts as no logo, and in that case the action is never invoked.
                found = stream.Length > 0;
                if (found)
                {
                    logoContentAction(stream);
                }

                return Task.CompletedTask;
            }).ConfigureAwait(false);
            // If GetData never invokes the callback, this stays false.
            return found;
        }
    }
}

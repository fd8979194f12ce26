/*
 * Gives the designer async access to server-side workflow objects through the admin session, keyed
 * by a version identifier. Most methods resolve that identifier to its server object and then to a
 * version. When either lookup comes back empty they return a fallback (false, a placeholder name
 * or null), and they run their work through Task.Run so the caller is not blocked. Opening a
 * version yields event arguments that carry an already-started data load. Saving wraps the raw
 * data into a version-data record.
 */
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Client.Admin;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Presenter
{

    public class SubTaskPresenter : CoreOperationBasePresenter
    {
        public SubTaskPresenter(IAdminSession adminSession) : base(adminSession)
        {
        }

        public Task<bool> CheckIfServerObjectExistsAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
                return serverObject != null;
            });
        }

        public Task<string> ConvertToLongVersionDisplayNameAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
                if (serverObject == null)
                {
                    // Returned when the identifier matches no server object, so callers get
                    // display text instead of an exception.
                    return "UNKNOWN SERVER OBJECT";
                }

                var serverVersion = await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier);
                if (serverVersion == null)
                {
                    return serverObject.MetaData.Name;
                }
                // The result is the name, the check-in user and the local check-in day as a day
                // without leading zero plus abbreviated month, with no year; the month text
                // follows the current culture.
                return serverObject.MetaData.Name + ", " + serverVersion.CheckInUser + ", " + serverVersion.CheckInTimeAsLocal().ToString("d MMM");
            });
        }

        public Task<OpenObjectEventArgs> PrepareOpenVersionAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                SharedFlowServerObject? serverObject =
                    await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
                if (serverObject == null)
                {
                    // A missing object or a missing version both yield null instead of event
                    // arguments, so callers must check the result.
                    return null;
                }

                SharedFlowServerObjectVersion? versionObject =
                    await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier);
                if (versionObject == null)
                {
                    return null;
                }
                // The workflow data load starts here on the thread pool but is not awaited; the
                // pending task goes into the event arguments so whoever opens the version awaits
                // the data later.
                Task<string> getDataFunc = Task.Run(() =>
                    AdminSession.WorkflowAdminSession.GetWorkflowData(versionObject));
                return new OpenObjectEventArgs(serverObject.Identifier, versionObject.VersionIdentifier,
                    serverObject.MetaData.Name, versionObject.VersionNumber, getDataFunc);
            });
        }

        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name,
            int versionNumber, Task<string> dataLoadFunc)
        {
            // Not used from the unified editor.
            throw new NotSupportedException();
        }

        public Task ReloadServerObjectsAsync()
        {
            return Task.Run(() => AdminSession.WorkflowAdminSession.ReloadServerObjects());
        }

        public Task SaveServerObjectDataToVersionAsync(Guid id, string data)
        {
            return Task.Run(() =>
            {
                // Dependencies are always sent as an empty collection; only the version identifier
                // and raw data come from the arguments.
                SharedFlowServerVersionData versionData = new()
                {
                    VersionIdentifier = id,
                    Data = data,
                    VersionDependencies = new()
                };

                return AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(versionData);
            });
        }

        public async Task<Guid> GetServerObjectIdentifier(Guid versionIdentifier)
        {
            // Unlike the other methods this awaits directly rather than through Task.Run, so the
            // continuation resumes on the caller's context.
            var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
            return serverObject.Identifier;
        }

    }
}

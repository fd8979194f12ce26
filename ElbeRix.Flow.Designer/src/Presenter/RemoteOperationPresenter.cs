using System;
using System.Linq;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class RemoteOperationPresenter : CoreOperationBasePresenter
    {
        public RemoteOperationPresenter(IAdminSession session) : base(session)
        {
        }

        public bool? IsVersionLatest(Guid versionIdentifier)
        {
            var serverObject = GetServerObjectFromVersionFastOrNull(versionIdentifier); //fast operation
            if (serverObject == null)
                return null;

            // First cannot fail here, because the lookup only returns an object that holds this
            // version.
            var foundVersion = serverObject.Versions.First(v => v.VersionIdentifier == versionIdentifier);
            if (foundVersion.State == ServerObjectVersionState.Committed) //general quick case, open of committed version
                return true;
            // Once any version is committed, only that committed version counts as latest, so an
            // uncommitted one returns false.
            if (serverObject.Versions.Any(v => v.State == ServerObjectVersionState.Committed)) //case when trying to open old version while there's an active committed version
                return false;

            // With no committed version, the highest number wins; for example, versions 1, 2 and 3
            // make only 3 latest.
            return foundVersion.VersionNumber == serverObject.Versions.Max(v => v.VersionNumber); //case when opened version is not committed, only if there's no committed version
        }

        /// <summary>
        /// Quick call to see if a server object can/have been accessed
        /// </summary>
        public bool IsVersionAccessible(Guid versionIdentifier)
        {
            var serverObject = GetServerObjectFromVersionFastOrNull(versionIdentifier); //fast operation
            if (serverObject == null)
                return false;
            return true;
        }

        public bool? IsVersionCommitted(Guid versionIdentifier)
        {
            var serverObject = GetServerObjectFromVersionFastOrNull(versionIdentifier); //fast operation
            if (serverObject == null)
                return null;

            var foundVersion = serverObject.Versions.First(v => v.VersionIdentifier == versionIdentifier);
            // Returns true when the version is in the Committed state; null means the version was
            // not found.
            return foundVersion.State == ServerObjectVersionState.Committed;
        }

        public Guid GetServerObjectIdentifierFromVersionFast(Guid versionIdentifier)
        {
            var serverObject = GetServerObjectFromVersionFastOrNull(versionIdentifier); //fast operation
            // Guid.Empty signals that no loaded server object holds this version.
            return serverObject == null ? Guid.Empty : serverObject.Identifier;
        }

        /// <summary>
        /// Get latest version of an object. If there are no version, an exception is thrown.
        /// </summary>
        public Guid GetLatestVersionIdentifier(Guid objectIdentifier)
        {
            var latestVersion = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(objectIdentifier);
            if(latestVersion == null)
                throw new InvalidOperationException("Missing version!");
            return  latestVersion.VersionIdentifier;
        }

        private SharedFlowServerObject GetServerObjectFromVersionFastOrNull(Guid versionIdentifier)
        {
            // Searches only the server objects already held by the session, with no server call,
            // which is why callers mark it fast.
            return AdminSession.WorkflowAdminSession.ServerObjects.FirstOrDefault(x => x.Versions.Any(v => v.VersionIdentifier == versionIdentifier));
        }

        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber,
            System.Threading.Tasks.Task<string> dataLoadTask)
        {
            // Always throws, since this presenter does not open object versions.
            throw new NotSupportedException();
        }

        public bool IsForceCommitMessage(Guid versionIdentifier)
        {
            // The lookup result is dereferenced without a null check, so a version that is not
            // loaded throws here.
            var identifier = GetServerObjectFromVersionFastOrNull(versionIdentifier).Identifier;

            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifier);
            if (serverObject == null || !serverObject.MetaData.ApplicationMetaData.ContainsKey("ForceCommitMessage"))
                return false;

            // Boolean.Parse throws when the stored value is not "True" or "False", ignoring case
            // and surrounding whitespace.
            return Boolean.Parse(serverObject.MetaData.ApplicationMetaData["ForceCommitMessage"]);
        }
    }
}

/*
 * Manages the versions of server objects kept in the flow server object source: lookups that
 * return null or throw, setting the active flag, and creating, committing and importing versions.
 * Creation runs ValidateVersionSource and then ValidateCreateVersion before inserting a
 * NotCommitted version numbered -1. Commit runs ValidateEditVersionOperation and then numbers the
 * version after the highest committed one. Create, commit and import all hold one static lock, so
 * within a process they do not interleave between reading the existing versions and writing. Rule
 * breaches come back as a FlowServerFailure inside the response; unknown identities and duplicate
 * identities throw.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ServerObjectVersionService : IServerObjectVersionService
    {
        /// <summary>
        /// How many of the highest-numbered committed versions GetLatestVersions keeps when the
        /// active version is among them.
        /// </summary>
        public const int NUMBER_OF_LASTEST_VERSIONS = 5;
        /// <summary>
        /// Number held by a version until it is committed; commit and import replace it with
        /// NextVersionNumber of the last committed version.
        /// </summary>
        public const int VERSION_NUMBER_NOT_SET = -1;
        /// <summary>
        /// Static, so every instance of the service shares it.
        /// </summary>
        private static readonly object LockVersion = new object();
        private readonly ElbeRix.Framework.Diagnostic.Log.INcLogger _ncLogger;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IApplicationMetaDataService _applicationMetaDataService;

        public ServerObjectVersionService(ElbeRix.Framework.Diagnostic.Log.INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource,
            IApplicationMetaDataService applicationMetaDataService)
        {
            _ncLogger = ncLogger;
            _flowServerObjectSource = flowServerObjectSource;
            _applicationMetaDataService = applicationMetaDataService;
        }

        /// <summary>
        /// Throws NotSupportedException naming the short guid when the source has no such version.
        /// </summary>
        public virtual SharedFlowServerObjectVersion GetVersionOrThrow(System.Guid versionIdentity)
        {
            var flowServerObjectVersion = GetVersionOrNull(versionIdentity);
            if (flowServerObjectVersion == null)
            {
                throw new System.NotSupportedException("Unknown server object version " + versionIdentity.ToShortGuid());
            }
            return flowServerObjectVersion;
        }

        public virtual SharedFlowServerObjectVersion GetVersionOrNull(System.Guid versionIdentity)
        {
            return _flowServerObjectSource.GetFlowServerObjectVersionOrNull(versionIdentity); 
        }

        /// <summary>
        /// Create and edit validation call this first, so an unknown object fails with an exception
        /// before any version is examined.
        /// </summary>
        public virtual ServerFlowObject GetServerObjectOrThrow(System.Guid objectIdentity)
        {
            var serverObject = _flowServerObjectSource.GetFlowServerObjectOrNull(objectIdentity);
            if (serverObject == null)
            {
                throw new System.NotSupportedException("Unknown server object " + objectIdentity.ToShortGuid());
            }
            return serverObject;
        }

        /// <summary>
        /// Every version returned for the object gets the same flag value, and all of them are
        /// written back in one update call.
        /// </summary>
        public void SetVersionActiveByObjectIdentity(System.Guid objectIdentity, bool isActive)
        {
            var versions = _flowServerObjectSource.GetFlowServerObjectVersions(objectIdentity, true).QueryResult.ToList();
            versions.ForEach(delegate (SharedFlowServerObjectVersion v) { v.IsActiveVersion = isActive; });
            _flowServerObjectSource.UpdateFlowServerObjectVersions(versions);
        }

        /// <summary>
        /// An unknown version identity is ignored without error.
        /// </summary>
        public void SetVersionActiveByVersionIdentity(System.Guid versionIdentity, bool isActive)
        {
            var version = _flowServerObjectSource.GetFlowServerObjectVersionOrNull(versionIdentity);
            if (version == null)
            {
                return;
            }

            version.IsActiveVersion = isActive;
            _flowServerObjectSource.UpdateFlowServerObjectVersion(version);
        }

        public virtual SharedFlowServerObjectVersion GetActiveVersionOrNull(System.Guid objectIdentity)
        {
            return _flowServerObjectSource.GetActiveServerObjectVersionOrNull(objectIdentity);
        }

        /// <summary>
        /// Validate version source on create new version.
        /// </summary>
        /// <param name="sourceVersionIdentityOrEmpty"></param>
        /// <param name="previousVersions"></param>
        /// <returns></returns>
        public virtual FlowServerFailure ValidateVersionSource(System.Guid sourceVersionIdentityOrEmpty, List<SharedFlowServerObjectVersion> previousVersions)
        {
            // With no source given and no earlier versions, this is the object's first version and
            // needs no source.
            if (sourceVersionIdentityOrEmpty == System.Guid.Empty)
            {
                if (previousVersions == null || !previousVersions.Any())
                {
                    return null;
                }
            }

            // Once versions exist, a new version must name its source.
            if (sourceVersionIdentityOrEmpty == System.Guid.Empty && previousVersions.Any())
            {
                return WorkflowAdminFailure.EmptyVersionSource();
            }

            // The source must be one of this object's own versions.
            var sourceVersion = previousVersions.FirstOrDefault(v=>v.VersionIdentifier == sourceVersionIdentityOrEmpty);
            if (sourceVersion == null)
            {
                return WorkflowAdminFailure.UnableToFindVersionSource();
            }

            // Example: with versions 1 (committed) and a draft, sourcing from 1 passes, while
            // sourcing from the draft gives InvalidStateForVersionSource.
            return sourceVersion.IsCommitted() ? null : WorkflowAdminFailure.InvalidStateForVersionSource();
        }

        /// <summary>
        /// Validate create new version operation.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="previousVersions"></param>
        /// <param name="forceToCreate"></param>
        /// <returns></returns>
        public virtual FlowServerFailure ValidateCreateVersion(ServerSitting sitting, List<SharedFlowServerObjectVersion> previousVersions, bool forceToCreate)
        {
            // Only the first NotCommitted version found is checked, so at most one draft is
            // expected per object.
            var notCommittedVersion =
                    previousVersions.FirstOrDefault(v => v.State == ServerObjectVersionState.NotCommitted);
            if (notCommittedVersion == null)
            {
                return null;
            }

            // The caller already holds a draft, so forcing does not help; the failure names the
            // caller.
            if (notCommittedVersion.CheckInUser == sitting.Session.Login)
            {
                return WorkflowAdminFailure.NotCommittedVersionAlreadyExist(sitting.Session.Login);
            }

            // Another user's draft blocks creation unless the caller forces it; that failure names
            // the draft's owner.
            if (!forceToCreate)
            {
                return WorkflowAdminFailure.NotCommittedVersionAlreadyExist(notCommittedVersion.CheckInUser);
            }

            // Forcing marks the other user's draft as TakenFromUser and stores it before the new
            // version is created. From then on ValidateEditVersionOperation rejects edits to that
            // draft.
            notCommittedVersion.State = ServerObjectVersionState.TakenFromUser;
            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(notCommittedVersion);
            return null;
        }

        /// <summary>
        /// Example: committed versions 1 to 8 with version 2 active keep 8 down to 2, because 2 is
        /// not among the top five (8, 7, 6, 5, 4). If version 6 were active, only 8 down to 4 are
        /// kept. All uncommitted versions are appended after the committed ones.
        /// </summary>
        public virtual List<SharedFlowServerObjectVersion> GetLatestVersions(IReadOnlyCollection<SharedFlowServerObjectVersion> versions)
        {
            //last commited numbered versions
            var activeVersion = versions.FirstOrDefault(v => v.IsActiveVersion);
            var versionsDesc = versions.Where(v => v.IsCommitted()).ToList();
            var last5Versions = versionsDesc.OrderByDescending(v => v.VersionNumber).Take(NUMBER_OF_LASTEST_VERSIONS).ToList();

            var last2commited = activeVersion != null && !last5Versions.Contains(activeVersion) 
                ? versionsDesc.Where(v => v.VersionNumber >= activeVersion.VersionNumber)
                    .OrderByDescending(v => v.VersionNumber).ToList()
                : last5Versions;
            var notCommited = versions.Where(v => !v.IsCommitted()).ToList();
            last2commited.AddRange(notCommited);
            return last2commited;
        }

        /// <summary>
        /// The checks run in a fixed order: the object must exist (otherwise an exception), the
        /// caller must be the check-in user, the version must not be taken, and it must not be
        /// committed. A taken draft of another user therefore reports the other-user failure first.
        /// </summary>
        public virtual FlowServerFailure ValidateEditVersionOperation(ServerSitting sitting, SharedFlowServerObjectVersion serverObjectVersion)
        {
            GetServerObjectOrThrow(serverObjectVersion.ServerObjectIdentifier);

            if (serverObjectVersion.CheckInUser != sitting.Session.Login)
            {
                return WorkflowAdminFailure.UnableToWorkWithOtherUserVersion(serverObjectVersion.CheckInUser);
            }

            if (serverObjectVersion.State == ServerObjectVersionState.TakenFromUser)
            {
                return WorkflowAdminFailure.UnableToWorkWithTakenVersion();
            }

            return serverObjectVersion.IsCommitted()  
                ? WorkflowAdminFailure.UnableToModifyCommittedVersion() 
                : null;
        }

        /// <summary>
        /// Returns the highest-numbered committed version, or null when none is committed. Callers
        /// pass this possibly null result to NextVersionNumber.
        /// </summary>
        private static SharedFlowServerObjectVersion GetLastCommitedVersionOrNull(IEnumerable<SharedFlowServerObjectVersion> previousVersions)
        {
            return previousVersions.Where(v => v.IsCommitted()).OrderByDescending(v => v.VersionNumber).FirstOrDefault();
        }

        /// <summary>
        /// Create new version resource.
        /// </summary>
        public FlowServerResponse<SharedFlowServerObjectVersion> CreateServerObjectVersion(ServerSitting sitting,
            System.Guid objectIdentity, 
            System.Guid versionIdentityOrEmpty, 
            System.Guid sourceVersionIdentityOrEmpty, 
            bool forceToCreate)
        {
            // The versions are read inside the lock, so the duplicate and draft checks see the
            // same data that the insert then changes.
            lock (LockVersion)
            {
                GetServerObjectOrThrow(objectIdentity);
                var previousVersions =
                    _flowServerObjectSource.GetFlowServerObjectVersions(objectIdentity, true).QueryResult.ToList();
                // An empty identity means a new guid is generated further down; an explicit
                // identity that is already used throws.
                if (!versionIdentityOrEmpty.IsEmpty() && previousVersions.Any(v => v.VersionIdentifier == versionIdentityOrEmpty))
                {
                    //version already exists
                    throw new ProgrammerSanityException("Version already exists.");
                }
                // The source is validated before ValidateCreateVersion, so a bad source never
                // marks another user's draft as taken.
                var validateVersionSourceResult = ValidateVersionSource(sourceVersionIdentityOrEmpty, previousVersions);
                if (validateVersionSourceResult != null)
                {
                    return new FlowServerResponse<SharedFlowServerObjectVersion>(validateVersionSourceResult);
                }

                var validateCreateNewVersionResult = ValidateCreateVersion(sitting, previousVersions, forceToCreate);
                if (validateCreateNewVersionResult != null)
                {
                    return new FlowServerResponse<SharedFlowServerObjectVersion>(validateCreateNewVersionResult);
                }

                var newVersion = new SharedFlowServerObjectVersion
                {
                    ServerObjectIdentifier = objectIdentity,
                    VersionIdentifier = versionIdentityOrEmpty.IfEmpty(System.Guid.NewGuid()),
                    VersionNumber = VERSION_NUMBER_NOT_SET,
                    IsActiveVersion = false,
                    CheckInTime = System.DateTime.Now,
                    CheckInUser = sitting.Session.Login,
                    State = ServerObjectVersionState.NotCommitted,
                    SourceVersionIdentityOrEmpty = sourceVersionIdentityOrEmpty,
                };

                // The version is stored first, then metadata is updated with zero elapsed time,
                // since no work has been done on it yet.
                _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(newVersion);
                _applicationMetaDataService.UpdateMetaDataForNewVersion(sitting, newVersion, System.TimeSpan.Zero);

                // The version is returned as the response through a conversion to
                // FlowServerResponse.
                return newVersion;
            }
        }

        /// <summary>
        /// Commit version
        /// </summary>
        public FlowServerResponse<SharedFlowServerObjectVersion> CommitServerObjectVersion(ServerSitting sitting, System.Guid versionIdentity, string commitMessage)
        {
            lock (LockVersion)
            {
                // An unknown identity throws, while edit-rule breaches are returned as failures.
                var versionForCommit = GetVersionOrThrow(versionIdentity);
                var validateEditVersionOperation = ValidateEditVersionOperation(sitting, versionForCommit);
                if (validateEditVersionOperation != null)
                {
                    return new FlowServerResponse<SharedFlowServerObjectVersion>(validateEditVersionOperation);
                }

                // The version being committed is still uncommitted here, so it is not counted as
                // the last committed version.
                var lastCommitedVersion = GetLastCommitedVersionOrNull(_flowServerObjectSource.GetFlowServerObjectVersions(versionForCommit.ServerObjectIdentifier, true).QueryResult);

                // Measures the time from check-in to commit; for example, created at 10:00 and
                // committed at 10:30 gives 30 minutes. The check-in time is then reset to the
                // commit time.
                var enlapsedTime = System.DateTime.Now.Subtract(versionForCommit.CheckInTime);
                
                versionForCommit.CheckInTime = System.DateTime.Now;
                versionForCommit.State = ServerObjectVersionState.Committed;
                versionForCommit.VersionNumber = lastCommitedVersion.NextVersionNumber();
                versionForCommit.CommittMessageOrNull = commitMessage;
                _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(versionForCommit);
                _applicationMetaDataService.UpdateMetaDataForNewVersion(sitting, versionForCommit, enlapsedTime);
                return versionForCommit;
            }
        }

        /// <summary>
        /// Returns true when the version was imported or already existed. Any exception, including
        /// a missing file, is logged and returns false.
        /// </summary>
        public bool ImportServerObjectVersion(ServerSitting sitting, SharedFlowServerObjectVersion importedVersion, string importFolderPath)
        {
            lock (LockVersion)
            {
                try
                {
                    var previousVersions =
                        _flowServerObjectSource.GetFlowServerObjectVersions(importedVersion.ServerObjectIdentifier, true).QueryResult.ToList();

                    //save version data
                    var fileName = importedVersion.VersionIdentifier.FlowServerObjectVersionFileName();
                    var importFilePath = Path.Combine(importFolderPath, fileName);
                    // The data file name is derived from the version identity and must exist in
                    // the import folder.
                    if (!File.Exists(importFilePath))
                    {
                        throw new System.Exception("Unable to find version file: " + fileName);
                    }

                    // Runs the async save on the thread pool and blocks until it finishes. It runs
                    // before the existence check, so data of an already-known version is also
                    // rewritten from the file.
                    Task.Run(() => _flowServerObjectSource.SaveFlowServerObjectData(importedVersion.VersionIdentifier, File.ReadAllText(importFilePath)).AsTask())
                        .GetAwaiter().GetResult();

                    //import version
                    if (previousVersions.Any(v => v.VersionIdentifier.Equals(importedVersion.VersionIdentifier)))
                    { //version already exist
                        return true;
                    }

                    // The imported version is renumbered after the highest committed version and
                    // linked to it as its source, or to an empty guid when none exists.
                    var lastCommitedServerObject = GetLastCommitedVersionOrNull(previousVersions);

                    importedVersion.State = ServerObjectVersionState.Committed;
                    importedVersion.VersionNumber = lastCommitedServerObject.NextVersionNumber();
                    importedVersion.CheckInTime = System.DateTime.Now;
                    importedVersion.CheckInUser = sitting.Session.Login;
                    importedVersion.CommittMessageOrNull = "Imported from application package";
                    // Imported versions are never made active and lose any publish message.
                    importedVersion.IsActiveVersion = false;
                    importedVersion.PublishMessageOrNull = null;
                    importedVersion.SourceVersionIdentityOrEmpty =
                        lastCommitedServerObject?.VersionIdentifier ?? System.Guid.Empty;
                    
                    _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(importedVersion);
                }
                catch (System.Exception e)
                {
                    _ncLogger.LogError(
                        $"Application package version import exception. Version id: {importedVersion?.VersionIdentifier}",
                        e);
                    return false;
                }

                return true;
            }
        }
    }
}

using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Creates, commits, imports and activates versions of server objects.
  /// </summary>
  public interface IServerObjectVersionService
  {
    /// <summary>
    /// //Commit version into its final state by copying file folder into 'src' folder.
    /// </summary>
    FlowServerResponse<SharedFlowServerObjectVersion> CommitServerObjectVersion(ServerSitting sitting, Guid versionIdentity, string commitMessage);

    /// <summary>
    /// New version is commited based on source version with files from source version folder.
    /// Same as server form creation.
    /// </summary>
    FlowServerResponse<SharedFlowServerObjectVersion> CreateServerObjectVersion(ServerSitting sitting, Guid objectIdentity, Guid versionIdentityOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate);

    /// <summary>
    /// Gets Active version or returns null.
    /// </summary>
    SharedFlowServerObjectVersion GetActiveVersionOrNull(Guid objectIdentity);

    /// <summary>
    /// Get all of latest versions of every different object from given list of versions.
    /// </summary>
    List<SharedFlowServerObjectVersion> GetLatestVersions(IReadOnlyCollection<SharedFlowServerObjectVersion> versions);

    /// <summary>
    /// Throws when no object has the given identity.
    /// </summary>
    ServerFlowObject GetServerObjectOrThrow(Guid objectIdentity);

    /// <summary>
    /// Retrieves a version by its identity.
    /// </summary>
    SharedFlowServerObjectVersion GetVersionOrNull(Guid versionIdentity);

    /// <summary>
    /// Retrieves a version by its identity.
    /// </summary>
    SharedFlowServerObjectVersion GetVersionOrThrow(Guid versionIdentity);

    /// <summary>
    /// Imports an exported version from a folder on disk and returns whether the import succeeded.
    /// </summary>
    bool ImportServerObjectVersion(
      ServerSitting sitting,
      SharedFlowServerObjectVersion importedVersion,
      string importFolderPath);

    /// <summary>
    /// All versions for object set to active = false and for given object set version to Active = true
    /// </summary>
    void SetVersionActiveByObjectIdentity(Guid objectIdentity, bool isActive);

    /// <summary>
    /// Version by Identity is set to Active = true and all other versions for it's object is set to Active = false.
    /// </summary>
    void SetVersionActiveByVersionIdentity(Guid versionIdentity, bool isActive);

    /// <summary>
    /// Returns null when creating the version is allowed, and a failure otherwise. forceToCreate
    /// relaxes the check.
    /// </summary>
    FlowServerFailure ValidateCreateVersion(ServerSitting sitting, List<SharedFlowServerObjectVersion> previousVersions, bool forceToCreate);

    /// <summary>
    /// Returns null when the version may be edited in this sitting, and a failure otherwise.
    /// </summary>
    FlowServerFailure ValidateEditVersionOperation(ServerSitting sitting, SharedFlowServerObjectVersion serverObjectVersion);

    /// <summary>
    /// Validate source version of a version that should be created.
    /// </summary>
    /// <param name="previousVersions">Versions of object for which new version is to be created.</param>
    FlowServerFailure ValidateVersionSource(Guid sourceVersionIdentityOrEmpty, List<SharedFlowServerObjectVersion> previousVersions);
  }
}

using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Keeps server object metadata in step with object creation, new versions, publication and
  /// saves.
  /// </summary>
  public interface IApplicationMetaDataService
  {
    /// <summary>
    /// Updates meta data on server flow object metaData.
    /// </summary>
    void UpdateMetaDataForNewServerObject(SharedFlowServerObjectMetaData metadata, ServerSitting serverSitting);

    /// <summary>
    /// Creates new version and updates its metadata.
    /// </summary>
    void UpdateMetaDataForNewVersion(ServerSitting sitting, SharedFlowServerObjectVersion version, TimeSpan designTimeSpan);

    /// <summary>
    /// Updates the FlowServerObjectMetaData with the version.
    /// </summary>
    void UpdateMetaDataForPublication(ServerSitting sitting, SharedFlowServerObjectVersion version);

    /// <summary>
    /// Update Metadata for version
    /// </summary>
    void UpdateVersionMetaDataForSave(SharedFlowServerObjectVersion version);
  }
}

/*
 * Declares storage of server objects, their versions and the data of each version, plus folders,
 * schedule configurations, distributed versions and app short-name counters, reached through
 * IServerDataSource.FlowServerObjectSource. Object and version records are separate from version
 * data, which is read and written as streams keyed by the data version Guid.
 * FlowServerObjectSourceExtensions builds its UTF-8 text save and load on HasFlowServerObjectData,
 * ReadFlowServerObjectData and WriteFlowServerObjectData. Several list queries take a withArchive
 * flag that defaults to false. Data writes take a callback that receives the target stream, so the
 * source supplies the stream and the caller only writes into it.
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
    /// Server objects (workflows and other items in the server's folders), their versions and version
    /// data, folders, schedules, distributed versions and app short-name counters.
    /// </summary>
    public interface IFlowServerObjectSource
    {
        /// <summary>
        /// withArchive defaults to false, so calls that omit it pass false.
        /// </summary>
        List<ServerFlowObject> GetFlowServerObjectsByIds(IEnumerable<Guid> identities, bool withArchive = false);
        ServerFlowObject? GetFlowServerObjectOrNull(Guid objectIdentity);
        List<ServerFlowObject> GetFlowServerObjects(bool withArchive = false);
        void CreateFlowServerObject(ServerFlowObject serverFlowObject);
        void UpdateServerObject(ServerFlowObject serverFlowObject);
        void UpdateServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects);
        string GetFlowServerObjectDataFilePath(Guid dataVersionIdentifier);
        SharedFlowServerObjectScheduleConfiguration? GetScheduleConfiguration(Guid serverObjectIdentifier);
        void SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration config);
        IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations();
        void UpdateWorkflowScheduleStatus(Guid serverObjectIdentifier, string status);
        SharedFlowServerObjectVersion? GetFlowServerObjectVersionOrNull(Guid versionIdentity);
        List<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(bool withArchive = false);
        List<SharedFlowServerObjectVersion> GetFlowServerObjectVersionsByIds(IEnumerable<Guid> identities, bool withArchive = false);
        /// <summary>
        /// Unlike the list overload without an object Guid, this one returns a
        /// SharedArchivableQueryResult and requires withArchive.
        /// </summary>
        SharedArchivableQueryResult<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(Guid objectIdentity, bool withArchive);
        int GetFlowServerObjectVersionsCount(Guid objectIdentity);
        /// <summary>
        /// Takes only the version Guid, while DeleteFlowServerObjectDataAndVersion takes the whole
        /// version object.
        /// </summary>
        void DeleteFlowServerObjectVersion(Guid versionIdentifier);
        void DeleteFlowServerObjectDataAndVersion(SharedFlowServerObjectVersion version);
        SharedFlowServerObjectVersion? GetActiveServerObjectVersionOrNull(Guid objectIdentity);
        void InsertOrReplaceFlowServerObjectVersion(SharedFlowServerObjectVersion sharedFlowServerObjectVersion);
        void UpdateFlowServerObjectVersion(SharedFlowServerObjectVersion version);
        void UpdateFlowServerObjectVersions(IEnumerable<SharedFlowServerObjectVersion> versions);
        List<SharedFlowServerFolder> GetFlowServerFolders(bool withArchive = false);
        void SaveFlowServerFolder(SharedFlowServerFolder serverFlowFolder);
        void DeleteFlowServerFolders(IEnumerable<SharedFlowServerFolder> serverFlowFolders);
        /// <summary>
        /// Looks a folder up by Guid and returns null when the source gives none.
        /// </summary>
        SharedFlowServerFolder? GetFlowServerFolderById(Guid appPackFolderId);
        SharedDistributedVersion? GetDistributedVersionOrNull(Guid distributedVersionId);
        void InsertOrReplaceDistributedVersion(SharedDistributedVersion distributedVersion);
        List<SharedDistributedVersion> GetDistributedVersions();
        List<SharedDistributedVersion> GetDistributedVersions(Guid serverObjectIdentifier);
        /// <summary>
        /// Same callback pattern as WriteFlowServerObjectData: the writer gets the stream to fill.
        /// </summary>
        ValueTask SaveDistributedVersionData(Guid distributedVersionId, Func<Stream, ValueTask> writer);
        Stream ReadDistributedVersionData(Guid distributedVersionId);
        /// <summary>
        /// Counters are looked up by the app short name string, with a nullable result.
        /// </summary>
        ServerAppShortNameCounter? GetServerAppShortNameCounterOrNull(string appShortName);
        void SaveServerAppShortNameCounter(ServerAppShortNameCounter appShortNameCounter);
        IEnumerable<ServerAppShortNameCounter> GetServerAppShortNameCounters();
        void DeleteServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects);
        void DeleteFlowServerObjectScheduleConfiguration(Guid identifier);
        List<SharedFlowServerFolder> GetApplicationPackageFolders(List<Guid> appPackFoldersIds);
        /// <summary>
        /// GetFlowServerObjectData in the extensions calls this first and returns null on false, so
        /// ReadFlowServerObjectData is reached only for versions that report data.
        /// </summary>
        bool HasFlowServerObjectData(Guid dataVersionIdentifier);
        /// <summary>
        /// GetFlowServerObjectData wraps this stream in a StreamReader, decodes it as UTF-8 and
        /// disposes it with the reader.
        /// </summary>
        Stream ReadFlowServerObjectData(Guid dataVersionIdentifier);
        /// <summary>
        /// SaveFlowServerObjectData passes a writer that puts the text's UTF-8 bytes, without a
        /// byte order mark and with null written as empty, into the given stream.
        /// </summary>
        ValueTask WriteFlowServerObjectData(Guid dataVersionIdentifier, Func<Stream, ValueTask> writer);

        /// <summary>Reads the data of each version and lets the writer rewrite it (input, output).</summary>
        ValueTask ProcessFlowServerObjectData(IEnumerable<Guid> versions, Func<Guid, Stream, Stream, ValueTask> writer);
        /// <summary>
        /// Pairs each object with its own list of versions, as key-value entries rather than a
        /// dictionary.
        /// </summary>
        IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>> GetNonDeletedObjectsAndVersions();
        /// <summary>
        /// A read-only map from Guid to an int count; GetFlowServerObjectVersionsCount gives a
        /// count for one object Guid.
        /// </summary>
        IReadOnlyDictionary<Guid, int> GetTotalVersionCounts();
    }
}

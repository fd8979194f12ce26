/*
 * Drives server-side work on workflow objects for the designer, entirely through the admin
 * session's workflow, menu, application-package and subscription sessions. Its main flows are:
 * creating objects and versions; saving, committing and publishing version data; exporting
 * objects, menus and folder trees into zip packages of XML entries; and importing those packages
 * back. Imports run in two phases: every object and its first version is created first, then the
 * old-to-new identifier mappings are used to rewrite and commit the data. Subscriptions download a
 * distributed package from another server and replay its versions with their original identifiers.
 * Most public methods wrap the work in Task.Run, and many steps reload the session's server object
 * cache afterwards so later lookups see the changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;

using Aga.Controls.Tree;

using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Designer.Model;

using ElbeRix.Flow.Designer.Model.Nodes;

using ElbeRix.Flow.Designer.Presenter.Extensions;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

using ElbeRix.Framework;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Presenter
{
  /// <summary>
  /// Shared base for presenters that manipulate server objects. Derived classes supply how an
  /// imported or duplicated version is opened in the editor, and may override the hook that runs
  /// after version content is saved.
  /// </summary>
  public abstract class CoreOperationBasePresenter : ICoreOperationBasePresenter
  {

    /// <summary>
    /// Every server call in this class goes through this session. It is set once in the constructor
    /// and never replaced.
    /// </summary>
    public IAdminSession AdminSession { get; }

    protected CoreOperationBasePresenter(IAdminSession session)
    {
      AdminSession = session;
    }

    public FlowClientContext ClientContext => AdminSession.FlowSession.FlowClient.ClientContext;

    /// <summary>
    /// Called by EndUploadImportedObject only after an import or duplicate has been committed with
    /// openObject set. The data task loads the workflow text of the new version, so implementations
    /// can await it rather than fetch it again.
    /// </summary>
    protected abstract void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber,
      Task<string> dataLoadTask);

    /// <summary>
    /// Hook run after a successful content save in both SaveVersionContentAsync(versionData) and
    /// SaveVersionContent, before the cache reload. The base version does nothing.
    /// </summary>
    public virtual void RemoveFileIfExists(SharedFlowServerVersionData versionData)
    {
    }

    public Guid GetLatestVersionIdentifier(Guid serverObjectIdentifier)
    {
      // Returns Guid.Empty, not null, when the object has no latest version or is unknown. Callers
      // can test the result against Guid.Empty.
      return AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(serverObjectIdentifier)?.VersionIdentifier ?? Guid.Empty;
    }

    public SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid serverObjectIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(serverObjectIdentifier);
    }

    public Task<bool> IsPublishedWorkflowAsync(Guid versionIdentifier)
    {
      // Resolves the owning object from the version id first, because GetVersionObject needs both
      // identifiers. Returns true only when that version's state is exactly Published.
      return Task.Run(async () =>
      {
        var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
        if(serverObject == null)
        {
          return false;
        }

        var workflowVersion = await GetVersionObject(serverObject.Identifier, versionIdentifier);
        if(workflowVersion.State == ServerObjectVersionState.Published)
        {
          return true;
        }

        return false;
      });
    }

    public Task<Guid> GetObjectIdentifierAsync(Guid versionIdentifier)
    {
      return Task.Run(() => { return GetObjectIdentifier(versionIdentifier); });
    }

    /// <summary>
    /// The collection holds the given versions plus their direct dependencies, one level deep, with
    /// duplicates removed. Prerequisites are not filled in here.
    /// </summary>
    public Task<DependencyCollection> GetVersionDependenciesAndPrerequisitesAsync(IEnumerable<Guid> versionDependencies)
    {
      return Task.Run(async () =>
      {
        var collection = new DependencyCollection();

        collection.Dependencies = (await GetAllVersionDependencies(versionDependencies)).ToList();

        return collection;
      });
    }

    public IEnumerable<Guid> GetSuperiorObjectIdentifiers(Guid identifier)
    {
      // This query is deferred: the session's top depending versions are mapped to their owning
      // objects only when the result is enumerated. Versions that no loaded object contains are
      // dropped, so the result can be shorter than the version list.
      var dependentObjects = AdminSession.WorkflowAdminSession.GetTopVersionDependingOnObject(identifier)
                                         .Select(v => AdminSession.WorkflowAdminSession.ServerObjects.FirstOrDefault(x => x.Versions.Contains(v)))
                                         .Where(so => so != null)
                                         .Select(so => so.Identifier);

      return dependentObjects;
    }

    public Task<IEnumerable<KeyValuePair<T, Guid>>> GetAllVersionDependenciesAsync<T>(IEnumerable<KeyValuePair<T, Guid>> versionDependencies)
    {
      return Task.Run(() => { return GetAllVersionDependencies(versionDependencies); });
    }

    public Task<IEnumerable<Guid>> GetAllVersionDependenciesAsync(IEnumerable<Guid> versionDependencies)
    {
      return Task.Run(() => { return GetAllVersionDependencies(versionDependencies); });
    }

    public async Task<IEnumerable<Guid>> GetAllVersionDependencies(IEnumerable<Guid> versionDependencies)
    {
      // Each Guid is paired with its own fresh object key so the generic overload can be reused.
      // Because every key is distinct, that overload's Union does not merge equal Guids; the final
      // Distinct on the values does. For example, versions A and B that both depend on C give A,
      // B, C, C, which becomes A, B, C.
      return (await GetAllVersionDependencies(versionDependencies.Select(g => new KeyValuePair<object, Guid>(new object(), g))))
        .Select(kvp => kvp.Value)
        .Distinct();
    }

    /// <summary>
    /// Expands one level only. For each input pair, the server version's direct dependencies are
    /// added under the same key, so callers can tell which input caused each dependency. Versions
    /// the server does not return add nothing but stay in the result. Dependencies of dependencies
    /// are not followed.
    /// </summary>
    private async Task<IEnumerable<KeyValuePair<T, Guid>>> GetAllVersionDependencies<T>(IEnumerable<KeyValuePair<T, Guid>> versionDependencies)
    {
      var dependencies = new List<KeyValuePair<T, Guid>>();

      foreach(var versionDependency in versionDependencies)
      {
        var v = await AdminSession.WorkflowAdminSession.GetServerVersion(versionDependency.Value);

        if (v != null)
        {
          dependencies.AddRange(v.VersionDependencies.Select(dep => new KeyValuePair<T, Guid>(versionDependency.Key, dep)));
        }
      }

      // Input pairs come first, then the added ones, and equal key-value pairs are collapsed. With
      // the object keys built by the Guid overload, pairs only match when they are the same
      // instance.
      return versionDependencies.Union(dependencies).Distinct().ToList();
    }

    /// <summary>
    /// Same one-level expansion as GetAllVersionDependencies, but it reads only versions already
    /// loaded in the session and never awaits the server. Versions that are not loaded contribute
    /// no dependencies.
    /// </summary>
    public List<Guid> GetAllLoadedVersionDependencies(List<Guid> versionDependencies)
    {
      var dependencies = new List<Guid>();

      foreach(var dependency in versionDependencies)
      {
        var version = AdminSession.WorkflowAdminSession.GetLoadedServerVersionOrNull(dependency);
        if(version != null)
        {
          dependencies.AddRange(version.VersionDependencies);
        }
      }

      return versionDependencies.Union(dependencies).Distinct().ToList();
    }

    public Task<bool> CommitDataAndCurrentVersionAsync(Guid versionIdentifier, string data, string message,
      List<Guid> versionDependencies, SharedFlowServerVersionPrerequisites prerequisites, bool commitDependencies,
      ServerObjectVersionError errors, List<Guid> transitiveDependencies)
    {
      return Task.Run(async () =>
      {
        // When asked, every dependency still in the New state is committed first, without
        // reloading, so the main version never references uncommitted work. The first failing
        // commit stops the whole operation with false, and the main data is then not saved.
        if(commitDependencies)
        {
          foreach(var dependency in versionDependencies)
          {
            var v = await AdminSession.WorkflowAdminSession.GetServerVersion(dependency);
            if(v != null && v.State == ServerObjectVersionState.New)
            {
              if(!await CommitCurrentVersion(v.VersionIdentifier, message, false))
              {
                return false;
              }
            }
          }
        }

        // The caller's transitive dependency list is stored as DirectDependenciesOrNull, and only
        // the final commit reloads the server objects.
        var versionData = new SharedFlowServerVersionData
        {
          Data = data,
          VersionIdentifier = versionIdentifier,
          VersionDependencies = versionDependencies,
          DirectDependenciesOrNull = transitiveDependencies,
          Errors = errors
        };
        return await CommitDataAndCurrentVersion(versionData, message, true);
      });
    }

    public Task<bool> DuplicateNode(Node node, Func<string, Guid, Task<string>> environmentRemap)
    {
      return Task.Run(async () =>
      {
        // The node is turned into server objects the same way an export would be. If the node is a
        // folder, only the first object found is duplicated.
        var exportObjectVersionCollection = GetServerObjectsFromNodes(new List<Node> { node });

        var serverObject = exportObjectVersionCollection.First();
        // Picks the highest-numbered version that is neither New nor Deleted. First requires such
        // a version to exist, so an object with only a draft or deleted versions cannot be
        // duplicated.
        var version = serverObject.Versions.OrderByDescending(x => x.VersionNumber)
                                           .Where(x => x.State != ServerObjectVersionState.New && x.State != ServerObjectVersionState.Deleted)
                                           .First();

        var data = await GetVersionData(version.VersionIdentifier);

        var export = CreateExportInformation(serverObject, version, data);
        // The copy keeps the exported name with "(2)" appended, and is imported as a new object
        // with fresh identifiers. The duplicated flag changes the commit message and makes the
        // copy open in the editor.
        export.Name += "(2)";

        return await ImportSingleServerObjectVersion(export, node, true, environmentRemap);
      });
    }

    public Task<bool> CommitCurrentVersionAsync(Guid versionIdentifier, string message)
    {
      return Task.Run(() => { return CommitCurrentVersion(versionIdentifier, message, true); });
    }

    public Task<bool> CommitCurrentVersionAsync(Guid versionIdentifier, string message, bool reloadServerObjects)
    {
      return Task.Run(() => { return CommitCurrentVersion(versionIdentifier, message, reloadServerObjects); });
    }

    public Task ReloadOnlyServerObjects()
    {
      return Task.Run(() => AdminSession.WorkflowAdminSession.ReloadOnlyServerObjects(false));
    }

    public Task<bool> AddFromSubscriptionLinkAsync(string link, Node targetNodeOrNull, Action<IEnumerable<PublishableObjectInformation>> publishAction)
    {
      return Task.Run(async () =>
      {

        // The callback runs with the downloaded package stream. The archive is opened with
        // leaveOpen so disposing it does not close a stream owned by the subscription session.
        return await DownloadSubscriptionPackage(link, async (stream, distVersion) =>
        {
          using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true))
          {
            var folders = UnpackFolders(archive);
            // A subscription package is expected to contain exactly one folder whose parent is
            // Guid.Empty. That folder becomes the subscription root, and the link is stored on it
            // so later updates can find the source.
            var root = folders.First(f => f.ParentIdentifier == Guid.Empty);
            root.SubscriptionLinkOrNull = link;

            // The folder tree is created only when the root folder's identifier is not already
            // present locally. Re-adding the same subscription therefore reuses the existing
            // folders and only adds missing versions.
            if (AdminSession.WorkflowAdminSession.ServerFolders.All(f => f.Identifier != root.Identifier))
            {
              SaveFolderStructure(folders, targetNodeOrNull);
            }

            var serverObjects = UnpackServerObjects(archive);

            await CreateOrUpdateSubscribedServerObjects(serverObjects, root.Identifier,
              distVersion);
            await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);

            // Fragments are left out of what is offered for publishing. Each entry carries the
            // object identifier taken from the entry's file name and the distributed version
            // identifier.
            publishAction.Invoke(serverObjects.Where(o => o.Value.Type != ServerObjectType.Fragment).Select(o => new PublishableObjectInformation(o.Value.Name, o.Key, o.Value.VersionIdentifier)));
          }
        });
      });
    }

    public Task<bool> UpdateSubscriptionToLatestVersionAsync(SubscriptionTreeNode subscriptionNode, Action publishAction)
    {
      // The link is read from the locally loaded folder before the background task starts. First
      // requires that the subscription node's folder is loaded.
      var folderObject = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == subscriptionNode.Identifier);

      return Task.Run(async () =>
      {
        return await UpdateFromSubscriptionLinkAsync(folderObject.SubscriptionLinkOrNull, subscriptionNode, publishAction);
      });
    }


    public Task<bool> UpdateFromSubscriptionLinkAsync(string link, SubscriptionTreeNode targetNode, Action finishedAction)
    {
      return Task.Run(async () =>
      {
        return await DownloadSubscriptionPackage(link, async (stream, distVersion) =>
        {
          using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true))
          {
            // Objects are written into the existing subscription folder; the package's folder
            // entries are not read, so the local folder structure stays as it is.
            var folder = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == targetNode.Identifier);
            var serverObjects = UnpackServerObjects(archive);

            await CreateOrUpdateSubscribedServerObjects(serverObjects, folder.Identifier, distVersion);

            // Clears the pending-update marker for this folder before the reload, so the refreshed
            // tree no longer shows it as having an update.
            if (AdminSession.WorkflowAdminSession.SubscriptionFolderIdentifiersWithUpdate.Contains(targetNode.Identifier))
            {
              AdminSession.WorkflowAdminSession.SubscriptionFolderIdentifiersWithUpdate.Remove(targetNode.Identifier);
            }

            await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);
            finishedAction();
          }
        });
      });
    }

    public Task<bool> ImportPackageAsync(string filename, Node targetNodeOrNull, Func<List<IdentifierMapping>, ExportInformation, Guid, SharedFlowServerVersionData> remappingFunc, Func<string[], Task<IEnumerable<string>>> environmentRemap)
    {
      return Task.Run(async () =>
      {
        // The file is opened with FileShare.None, so the import fails if another process holds it
        // open.
        using (var fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
        using (var archive = new ZipArchive(fs, ZipArchiveMode.Read, leaveOpen: true))
        {
          var folders = UnpackFolders(archive);
          var applicationPackages = UnpackApplicationPackageFolders(archive);

          // Application package folders are saved before workflow folders, and both before any
          // objects or menus. Objects and menus are placed by folder identifiers that
          // SaveFolderStructure may have rewritten in the shared folder list.
          SaveApplicationPackageFolderStructur(applicationPackages, targetNodeOrNull);
          SaveFolderStructure(folders, targetNodeOrNull);

          var objects = UnpackServerObjects(archive);

          // All workflow data strings go to the remap callback in one call, and results are
          // matched back by position. The callback must return exactly one string per input, in
          // the same order; for example, three objects need three returned strings, with the
          // second replacing the second object's data.
          var edited = (await environmentRemap.Invoke(objects.Select(o => o.Value.WorkflowData).ToArray())).ToList();
          objects.Each((o, i) => o.Value.WorkflowData = edited[i]);

          // Returns the old-to-new object and version identifier pairs. Menus need these pairs so
          // that items pointing at imported workflows are redirected to the new copies.
          var serverObjectIdentifierMappings = await SaveServerObjects(objects, folders, targetNodeOrNull, remappingFunc);

          var menus = UnpackServerMenus(archive);

          await SaveServerMenus(menus, folders, targetNodeOrNull, serverObjectIdentifierMappings);

          return true;
        }
      });
    }

    /// <summary>
    /// Objects are processed one after another, awaiting each before the next. A failure in one
    /// object stops the rest.
    /// </summary>
    private async Task CreateOrUpdateSubscribedServerObjects(IEnumerable<KeyValuePair<Guid, ExportInformation>> serverObjects, Guid folderIdentifier, SharedDistributedVersion version)
    {
      foreach(var serverObject in serverObjects)
      {
        await CreateOrUpdateSubscribedServerObject(serverObject.Key, serverObject.Value, folderIdentifier, version);
      }
    }

    private Task CreateOrUpdateSubscribedServerObject(Guid identifier, ExportInformation exportInformation, Guid folderIdentifier, SharedDistributedVersion version)
    {
      return Task.Run(async () =>
      {
        // Subscribed objects keep the identifier they have on the distributing server, unlike file
        // imports, which always create new identifiers. An object that already exists is reused
        // without touching its metadata.
        var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifier);
        var success = serverObject != null;
        if(!success)
        {
          serverObject = new SharedFlowServerObject
          {
            Identifier = identifier,
            Versions = new List<SharedFlowServerObjectVersion>(),
            MetaData = CreateMetadataForExportInformation(exportInformation, folderIdentifier)
          };

          success = await AdminSession.WorkflowAdminSession.SaveServerObject(serverObject);
        }
        if(!success)
        {
          // Reached only when a missing object could not be created. The exception carries no
          // detail beyond the text "Fail".
          throw new ProgrammerSanityException("Fail");
        }

        var versionGuid = exportInformation.VersionIdentifier;
        var existingVersions = await AdminSession.WorkflowAdminSession.GetAllVersions(identifier);
        // A version is created only if the object has none with this identifier, so repeating a
        // subscription download is harmless. The new version reuses the distributed identifier and
        // is chained after the local version with the highest number, or after Guid.Empty when the
        // object has no versions yet.
        if (existingVersions.All(v => v.VersionIdentifier != versionGuid))
        {
          var latestVersionIdentifier = existingVersions.OrderByDescending(v => v.VersionNumber).FirstOrDefault()?.VersionIdentifier ?? Guid.Empty;

          await AdminSession.WorkflowAdminSession.CreateNewObjectVersion(serverObject, versionGuid, latestVersionIdentifier, true);

          var versionData = new SharedFlowServerVersionData
          {
            VersionDependencies = exportInformation.VersionDependencies,
            DirectDependenciesOrNull = exportInformation.DirectDependenciesOrNull,
            VersionIdentifier = versionGuid,
            Data = exportInformation.WorkflowData
          };

          await AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(versionData);

          // The commit message is the distributed version's comment, so the local history shows
          // the publisher's note rather than a generic import text.
          var comment = version.Comment;
          await AdminSession.WorkflowAdminSession.CommitCurrentVersion(versionGuid, comment);
        }
      });
    }

    private async Task<bool> DownloadSubscriptionPackage(string url, Func<Stream, SharedDistributedVersion, Task> packageFunc)
    {
      // The link must contain "/Subscribe/"; otherwise serverUrl is null here.
      // GetDistributedVersionsForSubscriptionUrl then throws a FlowDesignerException before
      // serverUrl is dereferenced.
      var serverUrl = GetServerUrlFromSubscriptionUrlOrNull(url);
      var distributedVersions = await GetDistributedVersionsForSubscriptionUrl(url, false);

      var subscriptionSession = AdminSession.GetWorkflowSubscriptionSession(serverUrl.ToString());

      // Always applies the most recent distribution, chosen by its When timestamp. First requires
      // at least one distributed version. The chosen version is passed on to the callback so
      // objects can be committed with its comment.
      var selectedDistributionVersion = distributedVersions.OrderByDescending(v => v.When).First();
      var distributionActionSuccess = await subscriptionSession.GetDistributionUpdate(
         selectedDistributionVersion.VersionIdentifier,
         async (s) => await packageFunc(s, selectedDistributionVersion));

      // A null result from the subscription session counts as failure, the same as false.
      if(distributionActionSuccess == null || distributionActionSuccess.Value == false)
      {
        return false;
      }
      return true;
    }

    private async Task<Guid> GetObjectIdentifier(Guid versionIdentifier)
    {
      var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
      if(serverObject == null)
      {
        return Guid.Empty;
      }

      return serverObject.Identifier;
    }

    /// <summary>
    /// Data is saved before the commit. If the save reports null or false, the commit is skipped,
    /// so a failed save never produces an empty committed version.
    /// </summary>
    private async Task<bool> CommitDataAndCurrentVersion(SharedFlowServerVersionData versionData, string message, bool reloadAfter)
    {
      var saveSuccess = await AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(versionData);
      if(saveSuccess == null || saveSuccess.Value == false)
      {
        return false;
      }

      return await CommitCurrentVersion(versionData.VersionIdentifier, message, reloadAfter);
    }

    private async Task<bool> CommitCurrentVersion(Guid versionIdentifier, string message, bool reloadAfter)
    {
      // Success is judged only by whether the session returns a confirmed version object. When
      // reloadAfter is true the cache reload is awaited first, even if the commit failed.
      var confirmedVersion = await AdminSession.WorkflowAdminSession.CommitCurrentVersion(versionIdentifier, message);

      if(reloadAfter)
      {
        await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);
      }

      return confirmedVersion != null;
    }

    private async Task SaveServerMenus(List<ExportMenuInformation> menus, List<ExportFolderInformation> folders, Node targetNodeOrNull,
      List<IdentifierMapping> serverObjectMappings)
    {
      // Menus whose identifier is not listed as a child of any exported folder fall back to the
      // folder resolved from the target node.
      var defaultFolderIdentifier = GetTargetIdentifierFromNode(targetNodeOrNull);
      foreach(var exportMenuInformation in menus)
      {
        var menuFolderId = folders.FirstOrDefault(f => f.ChildObjects.Contains(exportMenuInformation.Menu.Identifier))?.Identifier ?? defaultFolderIdentifier;
        // The extension method on a possibly null node supplies the application package
        // identifier. Imported menus therefore join the same package as the target, or get
        // Guid.Empty when there is none.
        await UploadMenuConfigurationWithNewIdentifiers(menuFolderId, targetNodeOrNull.ApplicationPackageIdOrEmpty(), exportMenuInformation.Menu, serverObjectMappings);
      }
    }

    private async Task<List<IdentifierMapping>> SaveServerObjects(List<KeyValuePair<Guid, ExportInformation>> objects, List<ExportFolderInformation> folders, Node targetNodeOrNull,
      Func<List<IdentifierMapping>, ExportInformation, Guid, SharedFlowServerVersionData> remappingFunc)
    {
      var defaultFolderIdentifier = GetTargetIdentifierFromNode(targetNodeOrNull);

      // Each pending entry pairs the export data with its new (object, version) identifiers, so
      // the second pass can remap and commit without looking them up again.
      var newMappings = new List<Tuple<ExportInformation, Tuple<Guid, Guid>>>();
      var serverObjectIdentifierMappings = new List<IdentifierMapping>();
      foreach(var exportInformation in objects)
      {
        var folderIdentifier = folders.FirstOrDefault(f => f.ChildObjects.Contains(exportInformation.Key))?.Identifier ?? defaultFolderIdentifier;
        // If object creation fails, StartUploadImportedObject returns null and the object is
        // skipped.
        var identifiers = await StartUploadImportedObject(exportInformation.Value, folderIdentifier, targetNodeOrNull.ApplicationPackageIdOrEmpty());
        if (identifiers == null)
          continue;
        
        newMappings.Add(new Tuple<ExportInformation, Tuple<Guid, Guid>>(exportInformation.Value, identifiers));
        serverObjectIdentifierMappings.Add(new IdentifierMapping
        {
          OldObject = exportInformation.Key,
          OldVersion = exportInformation.Value.VersionIdentifier,
          NewObject = identifiers.Item1,
          NewVersion = identifiers.Item2,
        });
      }

      // A single reload runs after all objects exist and before any data is committed. Every new
      // identifier is then known, both to the session and to the mapping list, when data is
      // rewritten.
      await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);

      foreach(var newMapping in newMappings)
      {
        // The remapping function gets the full mapping list, so references between objects in the
        // same package can be pointed at the new copies. It also gets the new version identifier
        // that the returned data must target. Commits here do not reload and do not open editors.
        var versionData = remappingFunc.Invoke(serverObjectIdentifierMappings, newMapping.Item1, newMapping.Item2.Item2);
        await EndUploadImportedObject(newMapping.Item2, versionData, false, false);
      }

      return serverObjectIdentifierMappings;
    }

    public Task<Guid> SaveVersionContentAsync(Guid objectIdentifier, Guid versionIdentifier, string data, IEnumerable<Guid> versionDependencies,
      List<Guid> directDependencies, SharedFlowServerVersionPrerequisites prerequisites)
    {
      // This overload only writes into a draft: an unknown version or any state other than New
      // yields Guid.Empty and nothing is saved. Prerequisites are not used.
      return Task.Run(async () =>
      {
        var version = await GetVersionObject(objectIdentifier, versionIdentifier);
        if(version == null || version.State != ServerObjectVersionState.New)
        {
          return Guid.Empty;
        }

        var versionData = await CreateVersionDataObject(data, versionDependencies, version, versionIdentifier, directDependencies);
        return await SaveVersionContent(versionData);
      });
    }

    public Task<Guid> SaveVersionContentAsync(Guid objectIdentifier, Guid versionIdentifier, string data,
      IEnumerable<Guid> versionDependencies, List<Guid> directDependencies, bool isApplicationPackageInvolved)
    {
      // Unlike the draft-only overload, this one saves content into a version in any state,
      // provided the version is found. The application package flag is not read.
      return Task.Run(async () =>
      {
        var version = await GetVersionObject(objectIdentifier, versionIdentifier);
        if(version == null)
        {
          return Guid.Empty;
        }

        var versionData = await CreateVersionDataObject(data, versionDependencies, version, versionIdentifier, directDependencies);
        return await SaveVersionContent(versionData);
      });
    }

    /// <summary>
    /// The identifier stored in the result is taken from the looked-up version object. The error
    /// state is copied from the server's current copy of the version, so a content save does not
    /// reset recorded errors.
    /// </summary>
    private async Task<SharedFlowServerVersionData> CreateVersionDataObject(string data, IEnumerable<Guid> versionDependencies,
      SharedFlowServerObjectVersion version, Guid versionIdentifier, List<Guid> directDependencies)
    {
      var result = new SharedFlowServerVersionData();
      result.Data = data;
      result.VersionDependencies = versionDependencies.ToList();
      result.VersionIdentifier = version.VersionIdentifier;
      result.DirectDependenciesOrNull = directDependencies;

      result.Errors = (await AdminSession.WorkflowAdminSession.GetServerVersion(versionIdentifier)).Errors;

      return result;
    }

    /// <summary>
    /// Saves already prepared version data. After a successful save it runs the file hook and
    /// refreshes with ReloadOnlyServerObjects, whereas the private SaveVersionContent uses
    /// ReloadServerObjects. Returns the version identifier on success and Guid.Empty otherwise.
    /// </summary>
    public Task<Guid> SaveVersionContentAsync(SharedFlowServerVersionData versionData)
    {
      return Task.Run(async () =>
      {

        var saveSuccess = await AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(versionData);
        if(saveSuccess != null && saveSuccess.Value)
        {
          RemoveFileIfExists(versionData);
          await AdminSession.WorkflowAdminSession.ReloadOnlyServerObjects(false);
          return versionData.VersionIdentifier;
        }

        return Guid.Empty;
      });
    }

    private async Task<Guid> SaveVersionContent(SharedFlowServerVersionData versionData)
    {
      var saveSuccess = await AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(versionData);
      if (saveSuccess != null && saveSuccess.Value)
      {
        RemoveFileIfExists(versionData);
        await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);
        return versionData.VersionIdentifier;
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Decides whether the current object may take a dependency on the given version. It is
    /// rejected when the version cannot be resolved, when it belongs to the current object, or when
    /// any of its direct dependencies is unresolved or belongs to the current object. Only one
    /// level of nesting is checked. The silentFailure flag is passed through to every lookup.
    /// </summary>
    public Task<bool> AcceptableVersionAsync(Guid currentObjectIdentifier, Guid versionIdentifier, bool silentFailure)
    {
      return Task.Run(async () =>
      {
        var dependentServerObject =
          await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier, silentFailure);

        var version = dependentServerObject?.Versions.FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);
        if(version == null)
        {
          return false;
        }

        if(dependentServerObject.Identifier == currentObjectIdentifier)
        {
          return false;
        }

        foreach(var nestedDependencyId in version.VersionDependencies)
        {
          var nestedDependentObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(nestedDependencyId, silentFailure);
          if(nestedDependentObject == null || nestedDependentObject.Identifier == currentObjectIdentifier)
          {
            return false;
          }
        }

        return true;
      });
    }

    private void SaveFolderStructure(List<ExportFolderInformation> folders, Node targetNodeOrNull)
    {
      var targetIdentifier = GetTargetIdentifierFromNode(targetNodeOrNull);
      // First pass: any folder whose identifier already exists locally gets a new Guid. Before the
      // folder's own identifier changes, every child that names it as parent is updated, so links
      // inside the package survive the renaming. For example, if package folder F clashes, F and
      // all children with parent F both move to the same new Guid.
      foreach(var exportFolderInformation in folders)
      {
        var identifier = AdminSession.WorkflowAdminSession.ServerFolders.Any(f => f.Identifier == exportFolderInformation.Identifier)
          ? Guid.NewGuid()
          : exportFolderInformation.Identifier;

        foreach(var child in folders.Where(f => f.ParentIdentifier == exportFolderInformation.Identifier))
        {
          child.ParentIdentifier = identifier;
        }

        exportFolderInformation.Identifier = identifier;
      }

      foreach(var exportFolderInformation in folders)
      {
        // Second pass: folders with no parent inside the package are attached under the resolved
        // target folder, and the rest keep their rewritten parent. Creation follows list order, so
        // the package is assumed to list parents before children.
        var folder = new SharedFlowServerFolder(exportFolderInformation.Identifier, exportFolderInformation.DisplayName,
          exportFolderInformation.ParentIdentifier == Guid.Empty ? targetIdentifier : exportFolderInformation.ParentIdentifier, 
          exportFolderInformation.SubscriptionLinkOrNull);

        AdminSession.WorkflowAdminSession.CreateNewFolder(folder);
        
      }
    }

    private void SaveApplicationPackageFolderStructur(List<ExportApplicationPackageFolderInformation> folders, Node targetNodeOrNull)
    {
      var targetIdentifier = GetTargetIdentifierFromNode(targetNodeOrNull);
      // Same two-pass identifier renaming as SaveFolderStructure, but clashes are checked against
      // application package folders.
      foreach(var exportFolderInformation in folders)
      {
        var identifier = AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageFolders.Any(f => f.Identifier == exportFolderInformation.Identifier)
          ? Guid.NewGuid()
          : exportFolderInformation.Identifier;

        foreach(var child in folders.Where(f => f.ParentIdentifier == exportFolderInformation.Identifier))
        {
          child.ParentIdentifier = identifier;
        }

        exportFolderInformation.Identifier = identifier;
      }

      foreach(var exportFolderInformation in folders)
      {
        // The folder is saved with its lock flag, package identifier and hashed key as read from
        // the package.
        var folder = new SharedApplicationPackageFolder(exportFolderInformation.FolderIdentifier, exportFolderInformation.DisplayName,
          exportFolderInformation.ParentIdentifier == Guid.Empty ? targetIdentifier : exportFolderInformation.ParentIdentifier, exportFolderInformation.Locked,
          exportFolderInformation.ApplicationPackageIdentifier, exportFolderInformation.HashedKey);

        AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageFolder(folder);

      }
    }

    /// <summary>
    /// Resolves where imported content should go: an object or menu node maps to the folder it
    /// lives in, an application package node to that package's folder, and a folder node to itself.
    /// Null, unknown identifiers and other node types give Guid.Empty, which callers use as the top
    /// level.
    /// </summary>
    private Guid GetTargetIdentifierFromNode(Node targetNodeOrNull)
    {
      if(targetNodeOrNull == null)
      {
        return Guid.Empty;
      }
      
      if(targetNodeOrNull is ServerObjectTreeNode treeObject && AdminSession.WorkflowAdminSession.GetServerObjectOrNull(treeObject.Identifier) != null)
      {
        return AdminSession.WorkflowAdminSession.GetServerObjectOrNull(treeObject.Identifier).MetaData.FolderIdentifier;
      }
      
      if(targetNodeOrNull is ServerMenuTreeNode menuObject && AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuObject.Identifier) != null)
      {
        return AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuObject.Identifier).FolderIdentifier;
      }

      if(targetNodeOrNull is ServerApplicationPackageTreeNode treeApplicationPackage && AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations.Any(x => x.Identifier == treeApplicationPackage.Identifier))
      {
        return AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations.First(x => x.Identifier == treeApplicationPackage.Identifier).FolderIdentifier;
      }
      
      if(targetNodeOrNull is ServerApplicationPackageFolderTreeNode applicationPackageFolder)
      {
        return applicationPackageFolder.FolderIdentifier;
      }

      if(targetNodeOrNull is ServerFolderTreeNode treeFolder)
      {
        return treeFolder.Identifier;
      }

      return Guid.Empty;
    }

    private static List<ExportFolderInformation> UnpackFolders(ZipArchive archive)
    {
      // Folder entries are found by the ".folder" suffix. Their entry names are discarded because
      // each folder's identifier is inside the serialized data.
      return UnpackExport<ExportFolderInformation>(archive, ".folder").Select(x => x.Value).ToList();
    }

    private static List<ExportApplicationPackageFolderInformation> UnpackApplicationPackageFolders(ZipArchive archive)
    {
      return UnpackExport<ExportApplicationPackageFolderInformation>(archive, ".appfolder").Select(x => x.Value).ToList();
    }

    private static List<KeyValuePair<Guid, ExportInformation>> UnpackServerObjects(ZipArchive archive)
    {
      // Object entries are named by the object identifier in 32-digit "N" format followed by
      // ".flow", as written by the export methods. The name minus the suffix is parsed as the Guid
      // key, so an entry with any other name makes Guid.Parse throw.
      return UnpackExport<ExportInformation>(archive, ".flow").Select(x => new KeyValuePair<Guid, ExportInformation>(Guid.Parse(x.Key), x.Value)).ToList();
    }

    private static List<ExportMenuInformation> UnpackServerMenus(ZipArchive archive)
    {
      return UnpackExport<ExportMenuInformation>(archive, ".mflow").Select(x => x.Value).ToList();
    }

    /// <summary>
    /// Deserializes every entry whose name ends with the extension, compared case-insensitively,
    /// into T using one XmlSerializer. Each entry is keyed by its name with the extension text
    /// removed. Entries inside sub-paths are matched by their file name only.
    /// </summary>
    private static List<KeyValuePair<string, T>> UnpackExport<T>(ZipArchive archive, string extension)
    {
      var list = new List<KeyValuePair<string, T>>();

      var serializer = new XmlSerializer(typeof(T));
      foreach(var zipEntry in archive.Entries.Where(x => x.Name.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase)))
      {
        using(var stream = zipEntry.Open())
        {
          var fileInformation = (T) serializer.Deserialize(stream);

          list.Add(new KeyValuePair<string, T>(zipEntry.Name.Replace(extension, string.Empty), fileInformation));

          stream.Close();
        }
      }

      return list;
    }

    public Task<bool> PublishAsync(SharedDesignerWorkflowHeader designerWorkflowHeader, string workflowData, string connectorTaskData, bool reloadServerObjects)
    {
      return Task.Run(async () =>
      {
        // Publishing needs a known object and a committed version. Unknown objects and New
        // versions return false before the server is contacted.
        if(AdminSession.WorkflowAdminSession.GetServerObjectOrNull(designerWorkflowHeader.Identity) == null)
        {
          return false;
        }

        var version = await GetVersionObject(designerWorkflowHeader.Identity, designerWorkflowHeader.Version);
        if(version == null || version.State == ServerObjectVersionState.New)
        {
          return false;
        }

        var success = await AdminSession.WorkflowAdminSession.Publish(version, designerWorkflowHeader, workflowData, connectorTaskData);

        // Reloading is optional so batch publishers can refresh once at the end. No reload happens
        // after a failed publish.
        if(success && reloadServerObjects)
        {
          await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);          
        }

        return success;
      });
    }

    public Task<bool> CanBePublishedAsync(Guid objectIdentifier, Guid versionIdentifier)
    {
      return Task.Run(async () =>
      {
        var version = await GetVersionObject(objectIdentifier, versionIdentifier);
        if(version == null)
        {
          return false;
        }

        // Only a committed version that is not yet the active one can be published;
        // CanShareVersionAsync accepts the reverse, a committed version that is already active.
        return version.IsCommitted() && !version.IsActiveVersion;

      });
    }

    public async Task<bool> CanShareVersionAsync(Guid objectIdentifier, Guid versionIdentifier)
    {
      var version = await GetVersionObject(objectIdentifier, versionIdentifier);
      if(version == null)
      {
        return false;
      }
      return version.IsCommitted() && version.IsActiveVersion;
    }

    public bool IsFragment(Guid objectIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
      if (serverObject == null)
      {
        return false;
      }
      return serverObject.MetaData.Type == ServerObjectType.Fragment;
    }

    public async Task<bool> IsWorkflowType(Guid versionIdentifier, ServerObjectType type)
    {
      var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);

      // An unknown version gives a null object, and null never equals a type value, so the result
      // is then false.
      return serverObject?.MetaData.Type == type;
    }

    public Task<string> GetVersionDataAsync(Guid versionIdentifier)
    {
      return Task.Run(() => GetVersionData(versionIdentifier, silentFailure: false));
    }

    protected Task<string> GetVersionData(Guid versionIdentifier)
    {
      return GetVersionData(versionIdentifier, silentFailure: false);
    }

    /// <summary>
    /// Two server round trips: the version is fetched first, then its workflow text. silentFailure
    /// is passed to the data request only.
    /// </summary>
    protected async Task<string> GetVersionData(Guid versionIdentifier, bool silentFailure)
    {
      var version = await AdminSession.WorkflowAdminSession.GetServerVersion(versionIdentifier);

      return await AdminSession.WorkflowAdminSession.GetWorkflowData(version, silentFailure);
    }

    public Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeaderAsync(Guid versionIdentifier)
    {
      return Task.Run(() => { return GetSharedDesignerWorkflowHeader(versionIdentifier); });
    }

    public Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetSharedDesignerWorkflowHeader(versionIdentifier);
    }

    public string GetDisplayName(Guid objectIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier)?.MetaData.Name;
    }

    /// <summary>
    /// Appends the check-in user of the latest version in parentheses, for example "Order Flow
    /// (user1)". With no latest version only the name is returned, and an unknown object gives a
    /// fixed placeholder text.
    /// </summary>
    public string GetDisplayNameWithLockedByInfo(Guid objectIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
      if(serverObject == null)
      {
        return "Unknwon server object";
      }

      var activeServerObjectVersion = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(objectIdentifier);
      if(activeServerObjectVersion == null)
      {
        return serverObject.MetaData.Name;
      }

      return serverObject.MetaData.Name + " (" + activeServerObjectVersion.CheckInUser + ")";
    }

    public Task<bool> ExportServerObjectVersionToFileAsync(string fileName, Guid objectIdentifier, Guid versionIdentifier, string data)
    {
      return Task.Run(async () =>
      {
        var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
        if(serverObject == null)
        {
          return false;
        }

        var version = await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier);

        return WriteToFile(fileName, data, serverObject, version);
      });
    }

    /// <summary>
    /// Exports the newest version that is neither New nor Deleted. Returns false when the node's
    /// object is unknown or has only drafts and deleted versions.
    /// </summary>
    public Task<bool> ExportLatestServerObjectVersionToFileAsync(string fileName, ServerObjectTreeNode node)
    {
      return Task.Run(async () =>
      {
        var treeObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(node.Identifier);

        var version = treeObject?.Versions.OrderByDescending(x => x.VersionNumber).Where(x => x.State != ServerObjectVersionState.New && x.State != ServerObjectVersionState.Deleted).FirstOrDefault();
        if(version != null)
        {
          var data = await GetVersionData(version.VersionIdentifier);
          return WriteToFile(fileName, data, treeObject, version);
        }

        return false;
      });
    }

    public Task<bool> ExportServerNodesToPackageAsync(string fileName, List<Node> nodes)
    {
      return Task.Run(async () =>
      {
        // Package layout read back by UnpackExport: one "{id}.flow" entry per object, holding its
        // latest committed version; one "{id}.mflow" entry per menu; and one "{id}.folder" entry
        // per folder in each selected folder tree.
        using (var fs = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var archive = new ZipArchive(fs, ZipArchiveMode.Create, leaveOpen: true))
        {

          var list = GetServerObjectsFromNodes(nodes);

          foreach(var serverObject in list)
          {
            // Objects without a committed, non-deleted version are left out of the package
            // silently.
            var version = serverObject.Versions.OrderByDescending(x => x.VersionNumber)
                                               .Where(x => x.State != ServerObjectVersionState.New && x.State != ServerObjectVersionState.Deleted)
                                               .FirstOrDefault();

            if(version != null)
            {
              var entry = archive.CreateEntry(string.Format("{0:N}.flow", serverObject.Identifier));
              using(var writer = new StreamWriter(entry.Open()))
              {
                var data = await GetVersionData(version.VersionIdentifier);
                XmlSerializerFactory<ExportInformation>.Serialize(writer, CreateExportInformation(serverObject, version, data));
                writer.Close();
              }
            }
          }

          foreach (var menu in GetServerMenusFromNodes(nodes))
          {
            var entry = archive.CreateEntry(string.Format("{0:N}.mflow", menu.Identifier));
            using (var writer = new StreamWriter(entry.Open()))
            {
              XmlSerializerFactory<ExportMenuInformation>.Serialize(writer, new ExportMenuInformation
              {
                Menu = menu
              });
              writer.Close();
            }
          }

          // Folder entries are written from each selected folder node downward. Each records its
          // direct child object and menu identifiers, which the importer uses to put items back
          // into the matching folder.
          foreach (var treeFolder in nodes.OfType<ServerFolderTreeNode>())
          {
            var serverFolderObject = AdminSession.WorkflowAdminSession.ServerFolders.FirstOrDefault(x => x.Identifier == treeFolder.Identifier);

            AddFolderStructureToArchive(archive, serverFolderObject, true);
          }


          archive.Dispose();
          return true;
        }
      });
    }

    public Task<bool> ExportVersionsToPackageAsync(Stream fs, IEnumerable<Guid> versions, string subscriptionLinkOrNull)
    {
      return Task.Run(async () =>
      {
        using (var archive = new ZipArchive(fs, ZipArchiveMode.Create, leaveOpen: true))
        {
          // The first version's object supplies the display name for the synthetic root folder
          // written when a subscription link is given. versions must therefore be non-empty.
          var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versions.First());

          // Starts an object lookup for every version at once. Each task is awaited later inside
          // the export loop in input order, and versions whose object cannot be found are skipped
          // there.
          var exportObjects = versions.ToDictionary(x => x, async x => await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(x));

          // Subscription packages get a single root folder with a fresh identifier and the link
          // stored on it. AddFromSubscriptionLinkAsync looks for that parentless root.
          if (!String.IsNullOrEmpty(subscriptionLinkOrNull))
          {
            AddRootDistributionFolderToArchive(archive,
              new SharedFlowServerFolder(Guid.NewGuid(), serverObject.MetaData.Name, Guid.Empty, subscriptionLinkOrNull), exportObjects.Values.OfType<SharedFlowServerObject>().Select(x => x.Identifier).ToList());
          }


          foreach (var c in versions)
          {
            var treeObject = await exportObjects[c];
            if (treeObject == null)
            {
              continue;
            }

            var entry = archive.CreateEntry(string.Format("{0:N}.flow", treeObject.Identifier));
            using (var writer = new StreamWriter(entry.Open()))
            {
              var version = await AdminSession.WorkflowAdminSession.GetServerVersion(c);

              var data = await GetVersionData(c);
              XmlSerializerFactory<ExportInformation>.Serialize(writer, CreateExportInformation(treeObject, version, data));
              writer.Close();
            }
          }
        }

        return true;

      });
    }

    public Task<bool> ContainsUncommittedVersionsAsync(List<Guid> versionIdentifiers)
    {
      return Task.Run(async () =>
      {
        // Versions the server does not return are ignored rather than counted as uncommitted.
        return (await AdminSession.WorkflowAdminSession.GetServerVersions(versionIdentifiers)).Any(y => y != null && y.State == ServerObjectVersionState.New);
      });
    }

    public bool ContainsUncommittedVersions(List<Node> nodes)
    {
      // Checks only the loaded version lists of the objects reached from the nodes, including
      // objects inside selected folders, and reports whether any of them has a version in the New
      // state.
      return GetServerObjectsFromNodes(nodes).Any(x => x.Versions.Any(y => y.State == ServerObjectVersionState.New));
    }

    /// <summary>
    /// Collects every workflow object a menu points at, both through workflow items and through
    /// inbox sieves, without duplicates across all given menus.
    /// </summary>
    public IEnumerable<Guid> GetMenuObjectDependencies(IEnumerable<SharedFlowMenuConfiguration> serverMenus)
    {
      var list = new List<Guid>();
      foreach(var menu in serverMenus)
      {
        var items = AdminSession.MenuConfigurationSession.GetAllItems(menu.Identifier).ToList();
        list.AddRange(items.Where(x => x.WorkflowItemOrNull != null).Select(x => x.WorkflowItemOrNull.ServerObjectIdentifier));
        list.AddRange(items.Where(x => x.InboxConfigurationOrNull != null).SelectMany(x => x.InboxConfigurationOrNull.Sieves.Select(z => z.WorkflowIdentity)));
      }
      return list.Distinct();
    }

    public List<SharedFlowMenuConfiguration> GetServerMenusFromNodes(List<Node> nodes)
    {
      // Menus come from explicitly selected menu nodes plus every menu stored in a selected folder
      // or any of its subfolders. Distinct removes menus reached both ways.
      var serverMenus = nodes.OfType<ServerMenuTreeNode>().Select(treeObject => AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(treeObject.Identifier)).ToList();
      foreach (var treeFolder in nodes.OfType<ServerFolderTreeNode>())
      {
        serverMenus.AddRange(SearchInFolders(AdminSession.WorkflowAdminSession.ServerFolders.FirstOrDefault(x => x.Identifier == treeFolder.Identifier),
          folderIdentifier => AdminSession.MenuConfigurationSession.MenuConfigurations.Where(o => o.FolderIdentifier == folderIdentifier)));
      }

      return serverMenus.Distinct().ToList();
    }

    public List<SharedFlowServerObject> GetServerObjectsFromNodes(List<Node> nodes)
    {
      // Objects come from selected object nodes plus every object stored anywhere below a selected
      // folder. Distinct keeps an object selected both directly and through its folder only once.
      var serverObjects = nodes.OfType<ServerObjectTreeNode>().Select(treeObject => AdminSession.WorkflowAdminSession.GetServerObjectOrNull(treeObject.Identifier)).ToList();
      foreach (var treeFolder in nodes.OfType<ServerFolderTreeNode>())
      {
        serverObjects.AddRange(SearchInFolders(AdminSession.WorkflowAdminSession.ServerFolders.FirstOrDefault(x => x.Identifier == treeFolder.Identifier),
          folderIdentifier => AdminSession.WorkflowAdminSession.ServerObjects.Where(o => o.MetaData.FolderIdentifier == folderIdentifier)));
      }

      return serverObjects.Distinct().ToList();
    }

    public IEnumerable<PublishableObjectInformation> GetPublishableObjectVersionIdentifiers(List<Node> nodes)
    {
      var serverObjects = GetServerObjectsFromNodes(nodes);

      foreach(var treeObject in serverObjects.Distinct())
      {
        if(treeObject.MetaData.Type == ServerObjectType.Fragment)
        {
          continue; // do not try to publish fragments.
        }
        var version = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(treeObject.Identifier);
        if(version == null)
        {
          continue;
        }

        // An object is offered when its latest version is not both published and active. A latest
        // version still in New is offered with Guid.Empty as version identifier, marking that
        // nothing committed can be published yet.
        if(version.State != ServerObjectVersionState.Published || !version.IsActiveVersion)
        {
          if (version.State == ServerObjectVersionState.New)
          {
            yield return new PublishableObjectInformation(treeObject.MetaData.Name, treeObject.Identifier, Guid.Empty);
          }
            else
          {
            yield return new PublishableObjectInformation(treeObject.MetaData.Name, treeObject.Identifier, version.VersionIdentifier);
          }
        }
      }
    }

    /// <summary>
    /// Returns, for each distinct object reached from the nodes, the identifier of its newest
    /// version that is neither New nor Deleted. Objects without such a version add nothing.
    /// </summary>
    public List<Guid> GetExportableObjectVersionIdentifiers(List<Node> nodes)
    {
      var serverObjects = GetServerObjectsFromNodes(nodes);

      var versionIdentifiers = new List<Guid>();

      foreach(var serverObject in serverObjects.Distinct())
      {
        var version = serverObject.Versions.OrderByDescending(x => x.VersionNumber)
                                           .Where(x => x.State != ServerObjectVersionState.New && x.State != ServerObjectVersionState.Deleted)
                                           .FirstOrDefault();

        if (version != null)
          versionIdentifiers.Add(version.VersionIdentifier);
      }

      return versionIdentifiers;
    }

    public Task<bool> ImportSingleServerMenuAsync(string fileName, Node targetNodeOrNull, Func<Guid, Guid, Task> mapRoles)
    {
      return Task.Run(async () =>
      {
        var json = File.ReadAllText(fileName);

        ExportMenuInformation exportObject;
        using (var reader = new StringReader(json))
        {
          exportObject = XmlSerializerFactory<ExportMenuInformation>.Deserialize(reader);
        }

        if (exportObject == null)
        {
          return false;
        }

        var applicationPackageId = targetNodeOrNull.ApplicationPackageIdOrEmpty();

        // The menu always receives a new identifier. An empty mapping list means its workflow
        // references are left pointing at the original objects.
        var result = await UploadMenuConfigurationWithNewIdentifiers(GetTargetIdentifierFromNode(targetNodeOrNull), applicationPackageId, exportObject.Menu, new List<IdentifierMapping>());
        // Runs after the upload, and the identifier passed is the menu's new one, because
        // UploadMenuConfigurationWithNewIdentifiers writes it into the deserialized menu.
        await mapRoles.Invoke(exportObject.Menu.Identifier, applicationPackageId);
        return result;
      });
    }

    protected async Task<bool> ImportSingleServerObjectVersion(ExportInformation exportObject, Node targetNodeOrNull, bool duplicated,
      Func<string, Guid, Task<string>> environmentRemap)
    {
      var applicationPackageId = targetNodeOrNull.ApplicationPackageIdOrEmpty();

      // Creates the object and an empty first version before the data is rewritten, so the
      // environment remap can target the application package of the destination.
      var identifiers = await StartUploadImportedObject(exportObject,GetTargetIdentifierFromNode(targetNodeOrNull), applicationPackageId);

      if (identifiers == null || environmentRemap == null)
      {
        return false;
      }

      exportObject.WorkflowData = await environmentRemap(exportObject.WorkflowData, applicationPackageId);
      // Error state is taken from the newly created server version when it can be fetched,
      // otherwise NoError. The getter runs twice when the version exists.
      var versionData = new SharedFlowServerVersionData
      {
        Data = exportObject.WorkflowData,
        VersionDependencies = exportObject.VersionDependencies,
        DirectDependenciesOrNull = exportObject.DirectDependenciesOrNull,
        VersionIdentifier = identifiers.Item2,
        Errors = await AdminSession.WorkflowAdminSession.GetServerVersion(identifiers.Item2) != null ? (await AdminSession.WorkflowAdminSession.GetServerVersion(identifiers.Item2)).Errors : ServerObjectVersionError.NoError
      };
      // Passing true for openObject makes the commit reload the cache and open the new version in
      // the editor on success.
      return await EndUploadImportedObject(identifiers, versionData, true, duplicated);
    }

    public async Task<bool> ImportSingleServerObjectVersionAsync(string fileName, Node targetNodeOrNull,  Func<string, Guid, Task<string>> environmentRemap)
    {
      return await Task.Run(async () =>
      {
        var language = AdminSession.FlowSession.FlowServerContact.LanguageCodes.FirstOrDefault();
        var fileContents = File.ReadAllText(fileName);
        ExportInformation exportObject;
        // Files in the older Flow5 format are converted, using the server's first language code
        // and the file name without its extension as input. Anything else is read as a serialized
        // ExportInformation XML document.
        if (Flow5WorkflowImporter.IsFlow5Workflow(fileContents))
        {
          exportObject = Flow5WorkflowImporter.ImportFlow5Workflow(language, fileContents, Path.GetFileNameWithoutExtension(fileName));
        }
        else
        {
          using (var reader = new StringReader(fileContents))
          {
            exportObject = XmlSerializerFactory<ExportInformation>.Deserialize(reader);
          }
        }

        if (exportObject == null)
        {
          return false;
        }

        return await ImportSingleServerObjectVersion(exportObject, targetNodeOrNull, duplicated: false, environmentRemap: environmentRemap);
      });
    }

    public Task<string> GetVersionInformationAsync(Guid versionIdentifier)
    {
      return Task.Run(async () =>
      {
        var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
        if(serverObject == null)
        {
          return string.Empty;
        }

        var version = await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier);
        if(version == null)
        {
          return string.Empty;
        }

        // Three lines: object name, check-in user, and check-in time converted to local time in
        // "H:mm, d MMM yyyy" form. Unknown versions give an empty string.
        return serverObject.MetaData.Name + Environment.NewLine + version.CheckInUser + Environment.NewLine + version.CheckInTimeAsLocal().ToString("H:mm, d MMM yyyy");
      });
    }

    public Task<Guid> CreateServerObjectFromTemplateAsync(string name, ServerObjectType type, SharedPredefinedWorkflowInput
        predefinedWorkflowInput, SharedWorkflowOutputType workflowOutputType,
      Guid folder, int backgroundColorIndex, string iconString, string userDefaultLanguageName, bool isOfflineResource,
      string templateContent, Guid applicationPackageId)
    {
      return Task.Run(() =>
      {
        var metaData = CreateServerObjectMetaData(name, type, predefinedWorkflowInput, workflowOutputType, folder,
          backgroundColorIndex, iconString, userDefaultLanguageName, isOfflineResource);

        // The template path asks the server to create object and content in one call and returns
        // only the object identifier, or Guid.Empty on failure.
        return CreateServerObjectWithTemplate(metaData, templateContent, applicationPackageId);
      });
    }

    public Task<Tuple<Guid, Guid>> CreateNewServerObjectAsync(string name, ServerObjectType type, Guid folder, int backgroundColorIndex,
      string iconString, string userDefaultLanguageName, bool isOfflineResource)
    {
      return Task.Run(() =>
      {
        var metaData = CreateServerObjectMetaData(name, type, SharedPredefinedWorkflowInput.None,
          SharedWorkflowOutputType.None, folder, backgroundColorIndex, iconString, userDefaultLanguageName, isOfflineResource);

        // Creates the object with no predefined input or output type, plus an empty first version,
        // then reloads. The result is null when the server refuses the object.
        return CreateServerObjectAndFirstVersion(metaData, true);
      });
    }

    public Guid GetCreatedVersionIdentifier(Guid objectIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);

      // Returns the first version still in the New state, which is the draft a freshly created
      // object starts with, or Guid.Empty.
      var createdVersion = serverObject?.Versions.FirstOrDefault(v => v.State == ServerObjectVersionState.New);
      return createdVersion?.VersionIdentifier ?? Guid.Empty;
    }

    public async Task<bool> ExportServerMenuToFile(string fileName, SharedFlowMenuConfiguration serverMenu)
    {
      return await Task.Run(() =>
      {
        using (var stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        {
          XmlSerializerFactory<ExportMenuInformation>.Serialize(stream, new ExportMenuInformation()
          {
            Menu = serverMenu
          });

          stream.Close();
          return true;
        }
      });
    }

    public bool IsSeedWorkflow(Guid serverObjectIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectIdentifier);
      if (serverObject == null)
      {
        return false;
      }
      // The flag is read from application metadata and must hold text that Boolean.Parse accepts,
      // such as "true" or "False". A missing key means not a seed workflow.
      return serverObject.MetaData.ApplicationMetaData.ContainsKey("isSeedWorkflow") &&
             Boolean.Parse(serverObject.MetaData.ApplicationMetaData["isSeedWorkflow"]);
    }

    public IEnumerable<SharedLanguage> GetLanguages()
    {
      return AdminSession.FlowSession.FlowServerContact.Languages;
    }

    public bool HasVersion(Guid versionIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetLoadedServerVersionOrNull(versionIdentifier) != null;
    }

    public Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
    }

    public string GetAccessUrlForDistribution(Guid identifier)
    {
      // Builds the link that GetServerUrlFromSubscriptionUrlOrNull and
      // GetServerObjectIdFromSubscriptionUrlOrNull take apart: the server address without a
      // trailing slash, then "/Subscribe/", then the identifier in short form.
      return AdminSession.FlowSession.FlowServerContact.ServerInfo.ServerAddress.TrimEnd('/') + "/Subscribe/" + identifier.ToShortGuid();
    }

    public bool IsValidSubscriptionUrl(string subscriptionLink)
    {
      return GetServerUrlFromSubscriptionUrlOrNull(subscriptionLink) != null;
    }
    
    public Uri GetServerUrlFromSubscriptionUrlOrNull(string subscriptionLink)
    {
      // The server part is everything before the first "/Subscribe/", matched case-insensitively.
      // It must form an absolute URI, so a link that starts with "/Subscribe/" or has a relative
      // prefix gives null.
      var serverUrlIndex = subscriptionLink.IndexOf(@"/Subscribe/", StringComparison.InvariantCultureIgnoreCase);
      if (serverUrlIndex == -1)
      {
        return null;
      }
      Uri result;
      if (!Uri.TryCreate(subscriptionLink.Substring(0, serverUrlIndex), UriKind.Absolute, out result))
      {
        return null;
      }
      return result;
    }

    public Guid GetServerObjectIdFromSubscriptionUrlOrNull(string subscriptionLink)
    {
      // The identifier is the last path segment after trailing slashes are removed, read as a
      // short Guid. Unlike the Try variant, a bad segment is not caught here.
      return subscriptionLink.TrimEnd('/').Split('/').Last().ParseShortGuid();
    }

    public bool TryGetServerObjectIdFromSubscriptionUrlOrNull(string link, out Guid value)
    {
      Guid serverObjectId;
      if (link.TrimEnd('/').Split('/').Last().TryParseShortGuid(out serverObjectId))
      {
        value = serverObjectId;
        return true;
      }

      value = Guid.Empty;
      return false;
    }

    public Task<bool> IsVersionsAvailableForSubscriptionUrlAsync(string subscriptionLink)
    {
      return Task.Run(async() =>
      {
        // Exceptions from the lookup, including unparsable links, are not caught here and fault
        // the returned task.
        var distributionVersions = await GetDistributedVersionsForSubscriptionUrl(subscriptionLink, false);
        if(distributionVersions.Any())
        {
          return true;
        }
        return false;
      });
    }

    /// <summary>
    /// A link counts as coming from this server when its object identifier matches a locally loaded
    /// object; the host part of the link is not compared.
    /// </summary>
    public bool IsDistributedFromMyOwnServer(string subscriptionLink)
    {
      var serverObjectId = GetServerObjectIdFromSubscriptionUrlOrNull(subscriptionLink);

      return AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectId) != null;
    }
    
    public Task<bool> IsVersionForSubscriptionSupportedAsync(string subscriptionLink, NcAssemblyVersion version)
    {
      return Task.Run(async () =>
      {
        var serverUrl = GetServerUrlFromSubscriptionUrlOrNull(subscriptionLink);
        var serverObjectId = GetServerObjectIdFromSubscriptionUrlOrNull(subscriptionLink);

        var result = await AdminSession.GetWorkflowSubscriptionSession(serverUrl.ToString()).CheckFlowVersionCompatibility(serverObjectId, version);
        return result != null && result.Value;
      });
    }

    public SharedFlowServerObject GetServerObject(Guid serverObjectIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectIdentifier);
    }

    public IEnumerable<SharedFlowServerObjectVersion> GetSuperiorVersions(Guid serverObjectIdentifier)
    {
      return AdminSession.WorkflowAdminSession.GetTopVersionDependingOnObject(serverObjectIdentifier);
    }

    protected async Task<bool> IsUpdateAvailable(SharedFlowServerFolder subscriptionFolder, bool silent)
    {
      List<SharedDistributedVersion> availableVersions;
      try
      {
        availableVersions = await GetDistributedVersionsForSubscriptionUrl(subscriptionFolder.SubscriptionLinkOrNull, silent);
        // The subscribed copy is the object in the subscription folder that holds any version also
        // listed in the distribution. Without such an object no update is reported.
        var subscribedSubscriptionObject =
          AdminSession.WorkflowAdminSession.ServerObjects.FirstOrDefault(s => s.MetaData.FolderIdentifier == subscriptionFolder.Identifier && s.Versions.Any(v => availableVersions.Any(sv => sv.VersionIdentifier == v.VersionIdentifier)));
        if (subscribedSubscriptionObject == null)
        {
          return false;
        }
        // An update exists when the copy's highest-numbered version differs from the most recently
        // distributed version by When. For example, a local latest v3 that matches the newest
        // distribution means no update.
        return subscribedSubscriptionObject.Versions.OrderByDescending(v => v.VersionNumber).First().VersionIdentifier !=
               availableVersions.OrderByDescending(sv => sv.When).First().VersionIdentifier;
      }
      catch (FlowDesignerException ex)
      {
        // Connection and parsing failures are reported in a message box and treated as no update,
        // so a check over many subscriptions continues.
        MessageBox.Show("Failed finding updates for: " + subscriptionFolder.Name + Environment.NewLine + "Error: " + ex.Message,
          "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

    }

    /// <summary>
    /// Returns a completed null task for unknown objects instead of calling the session, so callers
    /// can always await the result.
    /// </summary>
    protected Task<SharedFlowServerObjectVersion> GetVersionObject(Guid objectIdentifier, Guid versionIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
      if(serverObject == null)
      {
        return Task.FromResult<SharedFlowServerObjectVersion>(null);
      }

      return AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier);
    }

    /// <summary>
    /// Looks only in the object's loaded version list and never contacts the server.
    /// </summary>
    protected SharedFlowServerObjectVersion GetLoadedVersionObjectOrNull(Guid objectIdentifier, Guid versionIdentifier)
    {
      var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
      if (serverObject == null)
      {
        return null;
      }

      return serverObject.Versions.FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);
    }



    protected ExportInformation CreateExportInformation(SharedFlowServerObject serverObject, SharedFlowServerObjectVersion version, string data)
    {
      // Export metadata merges the object's own entries with installation name, assembly version
      // and the stored "LatestVersion" value ("N/A" when absent). If the object has no metadata
      // dictionary, the export carries null.
      var appMetaData = serverObject.MetaData.ApplicationMetaData?.Union(ApplicationMetaDataModel.GetExportMetaDataInformation(
        AdminSession.FlowSession.FlowServerContact.InstallationName,
        AdminSession.FlowSession.FlowServerContact.NcAssemblyVersion.VersionInfo,
        serverObject.MetaData.ApplicationMetaData.TryGetValue("LatestVersion", out var latestVersion) ? latestVersion : "N/A"))
                              .Select(x => new ExportInformation.ApplicationMetaDataEntry {Key = x.Key, Value = x.Value })
                              .ToList();

      return new ExportInformation
      {
        Name = serverObject.MetaData.Name,
        Type = serverObject.MetaData.Type,
        PredefinedWorkflowInput = serverObject.MetaData.PredefinedWorkflowInput,
        WorkflowOutputType = serverObject.MetaData.WorkflowOutputType,
        PublicProperties = serverObject.MetaData.PublicProperties ?? new List<SharedPublicPropertyDescription>(),
        VersionIdentifier = version.VersionIdentifier,
        VersionDependencies = version.VersionDependencies,
        DirectDependenciesOrNull = version.DirectDependenciesOrNull,
        ApplicationMetaData = appMetaData,
        WorkflowData = data
      };
    }

    /// <summary>
    /// Returns null when the server refuses the object. StartUploadImportedObject then returns null
    /// as well.
    /// </summary>
    protected async Task<Tuple<Guid, Guid>> CreateServerObjectAndFirstVersion(SharedFlowServerObjectMetaData metaData, bool reloadAfter, Guid appPackageId = default(Guid))
    {
      // The object identifier is generated here. The first version is requested with Guid.Empty
      // for both its own identifier and its predecessor, and the session supplies the real version
      // identifier in the returned object.
      var identifier = Guid.NewGuid();
      var serverObject = new SharedFlowServerObject
      {
        Identifier = identifier,
        Versions = new List<SharedFlowServerObjectVersion>(),
        MetaData = metaData,
        ApplicationPackageId = appPackageId
      };

      var success = await AdminSession.WorkflowAdminSession.SaveServerObject(serverObject);

      var versionGuid = Guid.Empty;
      if(success)
      {
        versionGuid = (await AdminSession.WorkflowAdminSession.CreateNewObjectVersion(serverObject, Guid.Empty, Guid.Empty, false)).VersionIdentifier;

        if(reloadAfter)
        {
          await AdminSession.WorkflowAdminSession.ReloadServerObjects(false);
        }
      }

      // A failed save means no version is created and no reload happens.
      return success ? new Tuple<Guid, Guid>(identifier, versionGuid) : null;
    }

    protected async Task<Guid> CreateServerObjectWithTemplate(SharedFlowServerObjectMetaData metaData, string template, Guid applicationPackageId)
    {
      var identifier = Guid.NewGuid();
      var serverObject = new SharedFlowServerObject
      {
        Identifier = identifier,
        Versions = new List<SharedFlowServerObjectVersion>(),
        MetaData = metaData,
        ApplicationPackageId = applicationPackageId
      };

      var success = await AdminSession.WorkflowAdminSession.CreateServerObjectWithTemplate(serverObject, template);

      return success ? identifier : Guid.Empty;
    }


    private async Task<List<SharedDistributedVersion>> GetDistributedVersionsForSubscriptionUrl(string subscriptionLink, bool silent)
    {
      var serverUrl = GetServerUrlFromSubscriptionUrlOrNull(subscriptionLink);
      Guid serverObjectId;
      // Both the server part and the object identifier must parse, otherwise a
      // FlowDesignerException is thrown before any network call.
      if (serverUrl == null || !this.TryGetServerObjectIdFromSubscriptionUrlOrNull(subscriptionLink, out serverObjectId))
      {
        throw new FlowDesignerException("Unable parse the subscription url.");
      }

      var subscriptionSession = AdminSession.GetWorkflowSubscriptionSession(serverUrl.ToString());

      // Any failure while fetching is rethrown as a FlowDesignerException with a fixed connection
      // message. IsUpdateAvailable catches that type to show it to the user.
      try
      {
        return (await subscriptionSession.GetDistributedVersions(serverObjectId, silent)).ToList();
      }
      catch
      {
        throw new FlowDesignerException("Failed to fetch updates for subscription, ensure connection to the subscribed flow server is available.");
      }
    }

    private bool WriteToFile(string fileName, string data, SharedFlowServerObject serverObject, SharedFlowServerObjectVersion version)
    {
      // FileMode.Create overwrites an existing file. The method returns true whenever
      // serialization does not throw.
      using(var stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        XmlSerializerFactory<ExportInformation>.Serialize(stream, CreateExportInformation(serverObject, version, data));

        stream.Close();
        return true;
      }
    }

    /// <summary>
    /// Depth first: results from all subfolders, searched recursively, come before the folder's own
    /// items. The folder must not be null.
    /// </summary>
    private IEnumerable<T> SearchInFolders<T>(SharedFlowServerFolder folder, Func<Guid, IEnumerable<T>> findFunc)
    {
      var result = new List<T>();
      foreach (var childFolder in AdminSession.WorkflowAdminSession.ServerFolders.Where(f => f.ParentIdentifierOrEmptyGuid == folder.Identifier))
      {
        result.AddRange(SearchInFolders(childFolder, findFunc));
      }

      result.AddRange(findFunc(folder.Identifier));

      return result;
    }


    private void AddFolderStructureToArchive(ZipArchive archive, SharedFlowServerFolder folder, bool isRoot)
    {
      using (var writer = new StreamWriter(
        archive.CreateEntry(string.Format("{0:N}.folder", folder.Identifier)).Open()))
      {

        // ChildObjects lists both object and menu identifiers. The importer checks membership in
        // this list to place both kinds of item.
        var children = AdminSession.WorkflowAdminSession.ServerObjects
          .Where(x => x.MetaData.FolderIdentifier == folder.Identifier);

        var menuChildren = AdminSession.MenuConfigurationSession.MenuConfigurations
        .Where(x => x.FolderIdentifier == folder.Identifier);
        
        var folderInformation = new ExportFolderInformation()
        {
          ChildObjects = children.Select(x => x.Identifier).Union(menuChildren.Select(x => x.Identifier)).ToList(),
          DisplayName = folder.Name,
          Identifier = folder.Identifier,
          SubscriptionLinkOrNull = folder.SubscriptionLinkOrNull
        };

        // The root of an export is written without a parent, so on import its ParentIdentifier is
        // Guid.Empty and it is attached under the chosen target folder.
        if (!isRoot)
        {
          folderInformation.ParentIdentifier = folder.ParentIdentifierOrEmptyGuid;
        }

        XmlSerializerFactory<ExportFolderInformation>.Serialize(writer, folderInformation);
        writer.Close();

        // Recurses after this folder's entry is written, so parent entries come before their
        // children in the archive.
        foreach (var childFolder in AdminSession.WorkflowAdminSession.ServerFolders.Where(f => f.ParentIdentifierOrEmptyGuid == folder.Identifier))
        {
          AddFolderStructureToArchive(archive, childFolder, false);          
        }

      }
    }

    private void AddRootDistributionFolderToArchive(ZipArchive archive, SharedFlowServerFolder folder, List<Guid> children)
    {
      using(var writer = new StreamWriter(
        archive.CreateEntry(string.Format("{0:N}.folder", folder.Identifier)).Open()))
      {
        var folderInformation = new ExportFolderInformation()
        {
          ChildObjects = children,
          DisplayName = folder.Name,
          Identifier = folder.Identifier,
          SubscriptionLinkOrNull = folder.SubscriptionLinkOrNull
        };

        XmlSerializerFactory<ExportFolderInformation>.Serialize(writer, folderInformation);
        writer.Close();
      }
    }

    private async Task<bool> UploadMenuConfigurationWithNewIdentifiers(Guid folderIdentifier, Guid applicationPackageId,
      SharedFlowMenuConfiguration menu, List<IdentifierMapping> serverObjectMappings)
    {
      // The passed menu is changed in place: it gets a new identifier, the target folder and the
      // package. Workflow references are then redirected through the mappings.
      var id = Guid.NewGuid();
      menu.Identifier = id;
      menu.FolderIdentifier = folderIdentifier;
      menu.ApplicationPackageId = applicationPackageId;

      // Items from all categories and the root list are combined. Only references with a mapping
      // are changed; all others keep their original object identifier.
      var items = menu.Categories.SelectMany(c => c.Items).Union(menu.RootItems).ToList();

      foreach(var item in items.Where(i => i.WorkflowItemOrNull != null).Select(i => i.WorkflowItemOrNull)
                               .Where(i => serverObjectMappings.Any(kvp => kvp.OldObject == i.ServerObjectIdentifier)))
      {
        item.ServerObjectIdentifier = serverObjectMappings.First(kvp => kvp.OldObject == item.ServerObjectIdentifier).NewObject;
      }
      foreach(var item in items.Where(i => i.InboxConfigurationOrNull != null).SelectMany(i => i.InboxConfigurationOrNull.Sieves)
                               .Where(i => serverObjectMappings.Any(kvp => kvp.OldObject == i.WorkflowIdentity)))
      {
        item.WorkflowIdentity = serverObjectMappings.First(kvp => kvp.OldObject == item.WorkflowIdentity).NewObject;
      }

      var success = await AdminSession.MenuConfigurationSession.SaveConfiguration(menu);
      return success;
    }

    private SharedFlowServerObjectMetaData CreateMetadataForExportInformation(ExportInformation exportObject, Guid folderIdentifier)
    {
      var metadata = new SharedFlowServerObjectMetaData()
      {
        ApplicationMetaData = new Dictionary<string, string>(),
        Name = exportObject.Name,
        Type = exportObject.Type,
        PredefinedWorkflowInput = exportObject.PredefinedWorkflowInput,
        WorkflowOutputType = exportObject.WorkflowOutputType,
        PublicProperties = exportObject.PublicProperties ?? new List<SharedPublicPropertyDescription>(),
        FolderIdentifier = folderIdentifier
      };

      // Entries are copied by key, so a later entry with a duplicate key overwrites an earlier one
      // instead of throwing.
      foreach(var applicationMetaData in exportObject.ApplicationMetaData)
      {
        metadata.ApplicationMetaData[applicationMetaData.Key] = applicationMetaData.Value;
      }

      metadata.ReplaceColorWithColorIndex();

      return metadata;
    }

    private async Task<Tuple<Guid, Guid>> StartUploadImportedObject(ExportInformation exportObject, Guid folderIdentifier, Guid appPackageId)
    {
      var metaData = CreateMetadataForExportInformation(exportObject, folderIdentifier);

      // Metadata is placed in the given folder. The first version is created without reloading, so
      // batch imports can reload once for all objects.
      var identifiers = await CreateServerObjectAndFirstVersion(metaData, false, appPackageId);
      // A missing result or an empty object or version identifier is treated as creation failure,
      // and the caller skips the object.
      if (identifiers == null || identifiers.Item1 == Guid.Empty || identifiers.Item2 == Guid.Empty)
        return null;

      return identifiers;
    }

    private async Task<bool> EndUploadImportedObject(Tuple<Guid, Guid> identifiers, SharedFlowServerVersionData versionData, bool openObject, bool duplicated)
    {
      try
      {
        // Round-trips the data through XDocument to re-save it in a uniform XML form.
        // CheckCharacters is off so that characters invalid in XML do not stop the load.
        var readerSettings = new XmlReaderSettings
        {
          CheckCharacters = false,
          IgnoreWhitespace = false,
          Async = true
        };

        using (var reader = new StringReader(versionData.Data))
        using(var xmlReader = XmlReader.Create(reader, readerSettings))
        {
          await xmlReader.MoveToContentAsync();
          var doc = XDocument.Load(xmlReader);
          using(var sw = new StringWriter())
          {
            doc.Save(sw);
            versionData.Data = sw.ToString();
          }
        }
      }
      catch
      {
      }

      // The commit message tells duplicates from imports. openObject also decides whether the
      // commit reloads the cache, which the lookups below need for the new object.
      var dataSaveSuccess = await CommitDataAndCurrentVersion(versionData,
        duplicated ? "Duplicated version." : "Imported version.", openObject);
      
      if(dataSaveSuccess && openObject)
      {
        var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifiers.Item1);
        // The data load starts without being awaited, and the task is handed to the editor so the
        // view can open while the content loads.
        var v = AdminSession.WorkflowAdminSession.GetWorkflowData(identifiers.Item2, true, false);
        PerformOpenObjectVersion(identifiers.Item1, identifiers.Item2,
          serverObject.MetaData.Name, serverObject.Versions.First().VersionNumber, v);
      }

      return dataSaveSuccess;
    }

    private SharedFlowServerObjectMetaData CreateServerObjectMetaData(string name, ServerObjectType type, SharedPredefinedWorkflowInput
        predefinedWorkflowInput, SharedWorkflowOutputType workflowOutputType,
      Guid folder, int backgroundColorIndex, string iconString, string userDefaultLanguageName, bool isOfflineResource)
    {
      // Creation settings are stored as text under fixed application metadata keys, for example a
      // background colour index of 3 becomes "3".
      var metaData = new SharedFlowServerObjectMetaData()
      {
        Name = name,
        Type = type,
        PredefinedWorkflowInput = predefinedWorkflowInput,
        WorkflowOutputType = workflowOutputType,
        FolderIdentifier = folder,
        ApplicationMetaData = new Dictionary<string, string>
        {
          ["BackgroundColorIndex"] = backgroundColorIndex.ToString(),
          ["IconStringName"] = iconString,
          ["DesignLanguage"] = userDefaultLanguageName
        }
      };

      // The offline flag is written only when set, so a missing key means the resource is not
      // offline.
      if(isOfflineResource)
      {
        metaData.ApplicationMetaData["OfflineResource"] = "true";
      }

      return metaData;
    }



  }

}

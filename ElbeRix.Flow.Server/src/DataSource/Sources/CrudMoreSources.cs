/*
 * Keeps application packages with their per-user roles and properties, languages, themes, logos,
 * help requests and monitored application instances as JSON documents in a DocumentStore, one kind
 * string per record type. Ids that combine two keys are joined with "|", and the owner column
 * holds a parent key (folder, upper-cased login, sitting or application), so children can be
 * listed or deleted together. Reads return freshly deserialized objects, so edits to them stay
 * unsaved until the matching save method writes them back. Logo bytes are kept apart in the logo
 * vault, and the logo document keeps only the vault entry name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Flow.Server.Vault;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Application packages keyed by identifier; a package's folder is the server folder it names;
    /// per-user roles and properties are keyed by package and user and owned by the upper-cased login.
    /// </summary>
    public class CrudApplicationPackageSource : IApplicationPackageSource
    {
        /// <summary>
        /// These strings are the stored Kind values; renaming one leaves the rows already written
        /// under the old name unreachable.
        /// </summary>
        private const string Package = "ApplicationPackage", UserRoles = "AppPackUserRoles", UserProperties = "AppPackUserProperties";
        private readonly DocumentStore _store;

        public CrudApplicationPackageSource(DocumentStore store) => _store = store;

        /// <summary>
        /// Upper-cases with the invariant culture and turns null into an empty string, so "bob",
        /// "Bob" and "BOB" all map to the same key "BOB".
        /// </summary>
        private static string Key(string login) => (login ?? "").ToUpperInvariant();

        public List<ServerApplicationPackage> GetApplicationPackages() => _store.All<ServerApplicationPackage>(Package);
        public ServerApplicationPackage? GetApplicationPackageOrNull(Guid applicationPackageIdentifier) => _store.Get<ServerApplicationPackage>(Package, applicationPackageIdentifier.ToString());
        /// <summary>
        /// The package's owner is its folder identifier.
        /// </summary>
        public void InsertOrReplaceApplicationPackage(ServerApplicationPackage applicationPackage) => _store.Put(Package, applicationPackage.Identifier.ToString(), applicationPackage, applicationPackage.FolderIdentifier.ToString());

        public void DeleteApplicationPackage(Guid applicationPackageIdentifier)
        {
            _store.Delete(Package, applicationPackageIdentifier.ToString());
            // Both kinds are read with the roles type, because only the package identifier and
            // login are needed to rebuild each id "package|LOGIN"; the ids are collected into a
            // list before any delete runs.
            foreach (var kind in new[] { UserRoles, UserProperties })
                foreach (var login in _store.All<ServerApplicationPackageUserRoles>(kind).Where(r => r.ApplicationPackageIdentifier == applicationPackageIdentifier).Select(r => r.UserLogin).ToList())
                    _store.Delete(kind, applicationPackageIdentifier + "|" + Key(login));
        }

        private SharedApplicationPackageFolder ToFolder(ServerApplicationPackage package)
        {
            // A missing folder document falls back to the package name and an empty parent
            // identifier.
            var folder = _store.Get<SharedFlowServerFolder>(CrudFlowServerObjectSource.Folder, package.FolderIdentifier.ToString());
            return new SharedApplicationPackageFolder(package.FolderIdentifier, folder?.Name ?? package.Name, folder?.ParentIdentifierOrEmptyGuid ?? Guid.Empty,
                package.Locked, package.Identifier, package.HashedKey) { SubscriptionLinkOrNull = folder?.SubscriptionLinkOrNull! };
        }

        public IEnumerable<SharedApplicationPackageFolder> GetApplicationPackageFolders() => GetApplicationPackages().Select(ToFolder).ToList();

        /// <summary>
        /// Loads every package and keeps the first one whose folder identifier matches.
        /// </summary>
        public SharedApplicationPackageFolder? GetApplicationPackageFolderByFolderId(SharedFlowServerFolder folder)
            => GetApplicationPackages().Where(p => p.FolderIdentifier == folder.Identifier).Select(ToFolder).FirstOrDefault();

        public SharedApplicationPackageFolder? GetApplicationPackageFolderByApplicationPackageId(Guid applicationPackageIdentifier)
            => GetApplicationPackageOrNull(applicationPackageIdentifier) is ServerApplicationPackage package ? ToFolder(package) : null;

        public void SaveApplicationPackageUserRoles(IEnumerable<ServerApplicationPackageUserRoles> userRoles, string userLogin)
        {
            // Replaces the user's whole role set: rows owned by the login are removed first, so
            // packages missing from the list lose their roles. The id uses the userLogin argument,
            // not the login inside each item; for "bob" and package G it is "G|BOB", owned by
            // "BOB".
            _store.DeleteByOwner(UserRoles, Key(userLogin));
            foreach (var roles in userRoles)
                _store.Put(UserRoles, roles.ApplicationPackageIdentifier + "|" + Key(userLogin), roles, Key(userLogin));
        }

        public void SaveApplicationPackagesUserProperties(IEnumerable<ServerApplicationPackageUserProperties> userProperties)
        {
            // Unlike roles, nothing is removed first, so properties for packages not in the list
            // are kept; each id and owner come from the item's own login.
            foreach (var properties in userProperties)
                _store.Put(UserProperties, properties.ApplicationPackageIdentifier + "|" + Key(properties.UserLogin), properties, Key(properties.UserLogin));
        }

        /// <summary>
        /// Matching on the upper-cased owner makes the lookup ignore the case of the login.
        /// </summary>
        public IEnumerable<ServerApplicationPackageUserProperties> GetApplicationPackagesUserPropertiesByUser(string userLogin)
            => _store.ByOwner<ServerApplicationPackageUserProperties>(UserProperties, Key(userLogin));

        public IEnumerable<ServerApplicationPackageUserRoles> GetApplicationPackageUserRolesByUser(string userLogin)
            => _store.ByOwner<ServerApplicationPackageUserRoles>(UserRoles, Key(userLogin));
    }

    /// <summary>Languages keyed by code, themes by identifier; logos are documents with their content in the logo vault.</summary>
    public class CrudEnvironmentConfigurationSource : IEnvironmentConfigurationSource
    {
        private const string Language = "Language", Theme = "Theme", Logo = "Logo";
        private readonly DocumentStore _store;
        private readonly VaultContainer _vaults;

        public CrudEnvironmentConfigurationSource(DocumentStore store, VaultContainer vaults)
        {
            _store = store;
            _vaults = vaults;
        }

        public IEnumerable<SharedLanguage> GetLanguages() => _store.All<SharedLanguage>(Language);
        public void SaveLanguage(SharedLanguage language) => _store.Put(Language, language.Code, language);
        public void RemoveLanguage(string code) => _store.Delete(Language, code);

        /// <summary>The stored themes; the default theme, active, while none is stored.</summary>
        public IEnumerable<SharedTheme> GetThemes()
        {
            var themes = _store.All<SharedTheme>(Theme);
            // The default theme is only returned, never stored, so it vanishes once any theme is
            // saved.
            if (themes.Count > 0)
                return themes;
            var defaultTheme = SharedTheme.DefaultTheme;
            defaultTheme.IsActive = true;
            return new List<SharedTheme> { defaultTheme };
        }

        /// <summary>
        /// Goes through GetThemes, so the default theme is found by its identifier while the store
        /// holds no themes.
        /// </summary>
        public SharedTheme? GetThemeOrNull(Guid identifier) => GetThemes().FirstOrDefault(t => t.Identifier == identifier);
        public void SaveTheme(SharedTheme theme) => _store.Put(Theme, theme.Identifier.ToString(), theme);

        /// <summary>
        /// Each theme is upserted; stored themes absent from the list stay as they are.
        /// </summary>
        public void UpdateThemes(IEnumerable<SharedTheme> themes)
        {
            foreach (var theme in themes)
                SaveTheme(theme);
        }

        public void DeleteTheme(Guid identifier) => _store.Delete(Theme, identifier.ToString());

        public IEnumerable<SharedLogo> GetLogos() => _store.All<SharedLogo>(Logo);

        /// <summary>Keeps one logo: the content goes to the vault under a new name, the earlier logo is deleted.</summary>
        public async Task<bool?> SaveLogo(SharedLogo logo)
        {
            // Every earlier logo, vault content included, is deleted before the new one is
            // written; if the vault write then throws, no logo is left.
            foreach (var old in GetLogos().ToList())
                DeleteLogo(old.Identifier);
            // An empty identifier gets a new one; a given one is reused.
            logo.Identifier = logo.Identifier == Guid.Empty ? Guid.NewGuid() : logo.Identifier;
            // The vault name is the identifier as 32 hex digits without hyphens plus the original
            // extension, so "logo.png" gives "<hex>.png", and a null file name gives no extension.
            logo.FileServerName = logo.Identifier.ToString("N") + Path.GetExtension(logo.FileName ?? "");
            // Null data is written as an empty entry.
            var data = logo.Data ?? new byte[0];
            await _vaults.Logos.WriteEntry(logo.FileServerName, stream => new ValueTask(stream.WriteAsync(data, 0, data.Length)));
            // The bytes are cleared before the document is stored, so the document carries only
            // metadata; the caller's logo object is changed too.
            logo.Data = null!;
            _store.Put(Logo, logo.Identifier.ToString(), logo);
            return true;
        }

        /// <summary>
        /// Returns null for an empty name or a missing vault entry; the vault read is waited on
        /// synchronously.
        /// </summary>
        public Stream? ReadLogoContent(string fileServerName)
            => !string.IsNullOrEmpty(fileServerName) && _vaults.Logos.ContainsEntry(fileServerName) ? _vaults.Logos.ReadEntry(fileServerName).AsTask().GetAwaiter().GetResult() : null;

        public bool? DeleteLogo(Guid identifier)
        {
            var logo = _store.Get<SharedLogo>(Logo, identifier.ToString());
            // False means no logo document existed; otherwise the vault entry goes first and the
            // result reports whether the document row was removed.
            if (logo == null)
                return false;
            if (!string.IsNullOrEmpty(logo.FileServerName) && _vaults.Logos.ContainsEntry(logo.FileServerName))
                _vaults.Logos.DeleteEntry(logo.FileServerName).AsTask().GetAwaiter().GetResult();
            return _store.Delete(Logo, identifier.ToString());
        }
    }

    /// <summary>Help requests keyed by handover identity and owned by the key of the sitting that asked for help.</summary>
    public class CrudHelpRequestSource : IHelpRequestSource
    {
        private const string Kind = "HelpRequest";
        private readonly DocumentStore _store;

        public CrudHelpRequestSource(DocumentStore store) => _store = store;

        public string RequestHelp(ServerHelpRequest helpRequest, Guid sittingKey)
        {
            // A new Id is handed back, but the document key is the handover identity, so a second
            // request for the same handover replaces the first.
            helpRequest.Id = Guid.NewGuid().ToString();
            // The sitting key is the owner, which is what DeleteHelpRequestsForSitting removes by.
            _store.Put(Kind, helpRequest.HandoverId.ToString(), helpRequest, sittingKey.ToString());
            return helpRequest.Id;
        }

        public List<ServerHelpRequest> GetHelpRequests() => _store.All<ServerHelpRequest>(Kind);
        public ServerHelpRequest? GetHelpRequest(Guid handoverIdentity) => _store.Get<ServerHelpRequest>(Kind, handoverIdentity.ToString());

        public bool? SaveHelpRequest(ServerHelpRequest helpRequest)
        {
            // The current owner is read first so the update keeps the sitting link; with no stored
            // request the owner becomes null.
            _store.Put(Kind, helpRequest.HandoverId.ToString(), helpRequest, _store.OwnerOf(Kind, helpRequest.HandoverId.ToString()));
            return true;
        }

        /// <summary>
        /// Both deletes remove by handover identity and report whether a row went.
        /// </summary>
        public bool? DeleteHelpRequest(ServerHelpRequest helpRequest, bool byUser = false) => _store.Delete(Kind, helpRequest.HandoverId.ToString());
        public bool? DeleteHelpRequestOnSessionClose(ServerHelpRequest helpRequest) => _store.Delete(Kind, helpRequest.HandoverId.ToString());
        public void DeleteHelpRequestsForSitting(Guid sittingKey) => _store.DeleteByOwner(Kind, sittingKey.ToString());

        /// <summary>The stored state of the requests on these executions (or handovers), by that id.</summary>
        public Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties(IEnumerable<Guid> ids)
        {
            var result = new Dictionary<Guid, SharedHelpRequestUpdatedProperties>();
            // All requests are loaded once; each distinct id takes the first request whose
            // execution or handover identity equals it, and ids with no match are left out.
            var requests = GetHelpRequests();
            foreach (var id in ids.Distinct())
                if (requests.FirstOrDefault(r => r.ExecutionId == id || r.HandoverId == id) is ServerHelpRequest request)
                    result[id] = DocumentStore.Deserialize<SharedHelpRequestUpdatedProperties>(DocumentStore.Serialize(request));
            return result;
        }
    }

    /// <summary>The public property descriptions of each monitored application and its instances, owned by the application.</summary>
    public class CrudMonitoredApplicationSource : IMonitoredApplicationSource
    {
        private const string Metadata = "MonitoredApplication", Instance = "MonitoredInstance";
        private readonly DocumentStore _store;

        public CrudMonitoredApplicationSource(DocumentStore store) => _store = store;

        /// <summary>
        /// Stored without an owner, so Clear, which deletes by owner, leaves the metadata in place.
        /// </summary>
        public void CreateOrUpdateMetadata(Guid applicationIdentifier, IEnumerable<SharedPublicPropertyDescription> publicProperties)
            => _store.Put(Metadata, applicationIdentifier.ToString(), publicProperties.ToList());

        public void RegisterOrUpdateInstance(Guid applicationIdentifier, SharedMonitoringApplicationInstance instance)
        {
            // The instance's WorkflowIdentity is overwritten with the application identifier
            // before saving.
            instance.WorkflowIdentity = applicationIdentifier.ToString();
            // The id "application|instance" plus the application as owner lets RemoveInstance drop
            // one instance and Clear drop all of them.
            _store.Put(Instance, applicationIdentifier + "|" + instance.InstanceIdenfier, instance, applicationIdentifier.ToString());
        }

        public void RemoveInstance(Guid applicationIdentifier, string instanceIdentifier) => _store.Delete(Instance, applicationIdentifier + "|" + instanceIdentifier);

        public void Clear(Guid applicationIdentifier) => _store.DeleteByOwner(Instance, applicationIdentifier.ToString());

        /// <summary>One page of the application's instances, filtered by free text over the declared public properties, newest first.</summary>
        public SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetInstances(SharedMonitoredApplicationInstancesRequest request, IEnumerable<SharedPublicPropertyDescription> publicProperties)
        {
            var declared = new HashSet<string>(publicProperties.Select(p => p.VariableName));
            var filter = request.StringFieldsFilter;
            // Finished instances, those with an end time, are dropped unless WithFinished is set.
            var instances = _store.ByOwner<SharedMonitoringApplicationInstance>(Instance, request.ApplicationIdentity.ToString(), request.WithArchive)
                .Where(i => request.WithFinished || i.EndTimeOrNull == null)
                .Select(i =>
                {
                    // Public properties not declared for the application are removed from the
                    // returned copies only; stored documents keep them.
                    if (i.PublicProperties != null)
                        i.PublicProperties = i.PublicProperties.Where(p => declared.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
                    return i;
                })
                .Where(i => string.IsNullOrEmpty(filter) || (i.InstanceIdenfier ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                    || (i.PublicProperties?.Values.Any(v => (v?.ToString() ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0) ?? false))
                .OrderByDescending(i => i.StartTime).ToList();
            // A page size of zero or less returns everything; otherwise pages count from 1, with
            // lower numbers treated as 1, so size 10 and page 3 skip 20 and take 10.
            var page = request.PageSize <= 0 ? instances : instances.Skip(Math.Max(request.PageNumber - 1, 0) * request.PageSize).Take(request.PageSize).ToList();
            // TotalCount is the number after filtering, before paging.
            return new SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> { QueryResult = page, TotalCount = instances.Count };
        }
    }
}

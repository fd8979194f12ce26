/*
 * Manages workflow documents in the designer through an admin session: opening, versioning,
 * read-only and lock checks, dependency texts, menu links and delayed saving. Most public methods
 * wrap the session's workflow, menu, branding and subscription calls in Task.Run, and many answer
 * from the loaded server objects, so ReloadObjects or OnLoadAsync has to fill that cache first.
 * Opening a version starts its data load on the thread pool and raises OpenObjectVersion with that
 * still-running task. ScheduleSave groups edits per version behind a one-shot timer, writes the
 * data to a local file, then uploads it and raises the upload and saved events. Sharing a version
 * also publishes a message through the injected handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Presenter.Extensions;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Timer = System.Timers.Timer;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class WorkflowDocumentPresenter : CoreOperationBasePresenter, IWorkflowDocumentPresenter
    {
        /// <summary>
        /// Raised with a data load task that is still running, so a subscriber can open the
        /// document before its content arrives. It may be raised on a thread-pool thread.
        /// </summary>
        public event Action<OpenObjectEventArgs> OpenObjectVersion;
        public event Action<Guid> OpenMenuConfiguration;
        /// <summary>
        /// Raised with an empty version identifier and name when a revert that was asked to reopen
        /// the object finds no version to open.
        /// </summary>
        public event EventHandler<OpenObjectEventArgs> ItemRemoved;
        /// <summary>
        /// Raised from the save continuation after the local file has been written and just before
        /// its content is sent to the server.
        /// </summary>
        public event EventHandler<OpenObjectEventArgs> ObjectVersionStartedUpload;
        /// <summary>
        /// Raised only when the silent upload reports success. The arguments carry the version
        /// identifier.
        /// </summary>
        public event EventHandler<OpenObjectEventArgs> ObjectVersionSaved;

        /// <summary>
        /// Folder for the per-version save files. Each file is named by the version identifier in
        /// "N" format (32 hex digits, no hyphens), and CanBeSaved parses that name back.
        /// </summary>
        private readonly string localSaveFolder;
        /// <summary>
        /// Holds one pending one-shot save timer per version. Every access locks this dictionary
        /// because timer callbacks run on other threads.
        /// </summary>
        private readonly Dictionary<Guid, Timer> saveTimerSource = new Dictionary<Guid, Timer>();

        /// <summary>
        /// Receives a Create message each time ShareVersionAsync shares a version successfully.
        /// </summary>
        private IMessageHandler<SharedDistributedVersion> MessageHandler { get; set; }

        public WorkflowDocumentPresenter(IAdminSession session, string localSaveFolder, IMessageHandler<SharedDistributedVersion> messageHandler)
            : base(session)
        {
            this.localSaveFolder = localSaveFolder;
            MessageHandler = messageHandler;
        }

        /// <summary>
        /// Loads server objects before menu configurations. Most queries in this class read these
        /// cached lists.
        /// </summary>
        public Task OnLoadAsync()
        {
            return Task.Run(async () =>
            {
                await AdminSession.WorkflowAdminSession.ReloadServerObjects();
                await AdminSession.MenuConfigurationSession.ReloadMenuConfigurations();
            });
        }

        /// <summary>
        /// Branches from the newest known version without forcing. A missing object makes the
        /// returned task fault with InvalidOperationException instead of returning an empty
        /// identifier.
        /// </summary>
        public Task<Guid> StartNewVersionFromLatestAsync(Guid identifier)
        {
            return Task.Run(() =>
            {
                var latestObject = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(identifier);
                if (latestObject == null)
                {
                    throw new InvalidOperationException("Missing source version.");
                }

                return StartNewVersion(identifier, latestObject.VersionIdentifier, false);
            });
        }

        public Task<Guid> StartNewVersionAsync(Guid identifier, Guid sourceVersionIdentifier, bool force)
        {
            return Task.Run(() => StartNewVersion(identifier, sourceVersionIdentifier, force));
        }

        /// <summary>
        /// Uses a one-second quiet period on the default scheduler.
        /// </summary>
        public void ScheduleSave(Guid versionIdentifier, Func<SharedFlowServerVersionData> dataFunc)
        {
            ScheduleSave(versionIdentifier, dataFunc, 1000, TaskScheduler.Default);
        }

        /// <summary>
        /// Debounces saves per version. The first call creates a one-shot timer, and each later
        /// call stops and restarts it. With delayBeforeSave 1000, calls at 0 ms and 600 ms give one
        /// save at about 1600 ms. The dataFunc captured when the timer is created is the one used,
        /// and later calls only restart the countdown. When the timer fires, the entry is removed,
        /// so the next call creates a fresh timer.
        /// </summary>
        public void ScheduleSave(Guid versionIdentifier, Func<SharedFlowServerVersionData> dataFunc, int delayBeforeSave, TaskScheduler taskScheduler)
        {
            lock (saveTimerSource)
            {
                if (!saveTimerSource.ContainsKey(versionIdentifier))
                {
                    // AutoReset false makes the timer fire once per countdown. Stop and Start
                    // below restart it.
                    var saveTimer = new Timer();
                    saveTimer.Interval = delayBeforeSave;
                    saveTimer.AutoReset = false;
                    // The Elapsed handler runs on a thread-pool thread, so it uses the given
                    // scheduler for the local write and takes the lock again before changing the
                    // dictionary.
                    saveTimer.Elapsed += (s, args) =>
                    {
                        var cts = new CancellationTokenSource();
                        // The local write can make up to five attempts to collect data, and it
                        // returns the file path, or an empty string when no data was collected.
                        var saveLocalTask = Task.Factory.StartNew(() => SaveDataToLocalDrive(versionIdentifier, dataFunc, cts), cts.Token, TaskCreationOptions.PreferFairness, taskScheduler);
                        // The upload runs only after the local write, and only when that task was
                        // not cancelled. A Guid.Empty result means nothing was uploaded, and no
                        // saved event is raised.
                        saveLocalTask.ContinueWith(async localTask =>
                            {
                                var success = await UploadSavedFileToServer(versionIdentifier, localTask);
                                if (success != Guid.Empty)
                                {
                                    ObjectVersionSaved?.Invoke(this, new OpenObjectEventArgs(success));
                                }
                            },
                            TaskContinuationOptions.NotOnCanceled);

                        // Removing the entry here lets a call that arrives during the upload start
                        // a new countdown instead of restarting a spent timer.
                        lock (saveTimerSource)
                        {
                            saveTimerSource.Remove(versionIdentifier);
                        }
                    };

                    saveTimerSource.Add(versionIdentifier, saveTimer);
                }

                // Restarts the countdown for both new and existing timers, so every call postpones
                // the save by the full delay.
                saveTimerSource[versionIdentifier].Stop();
                saveTimerSource[versionIdentifier].Start();
            }
        }

        /// <summary>
        /// Deletes the pending local save file for this version. The path is built with the same
        /// naming as SaveDataToLocalDrive.
        /// </summary>
        public override void RemoveFileIfExists(SharedFlowServerVersionData versionData)
        {
            var localFileLocation = Path.Combine(localSaveFolder, versionData.VersionIdentifier.ToString("N"));
            if (File.Exists(localFileLocation))
            {
                File.Delete(localFileLocation);
            }
        }

        /// <summary>
        /// Drops the found-server flag from IsLatestVersion, so an unknown version and an outdated
        /// one both give false.
        /// </summary>
        public Task<bool> IsLatestVersionAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var (_, result) = await IsLatestVersion(versionIdentifier);
                return result;
            });
        }

        // Determines read-only state from the already loaded version object only.
        public bool IsReadOnlyFast(Guid objectIdentifier, Guid versionIdentifier)
        {
            // An empty version identifier stands for no version and counts as writable.
            if (versionIdentifier == Guid.Empty)
            {
                return false;
            }

            var versionObject = GetLoadedVersionObjectOrNull(objectIdentifier, versionIdentifier);
            if (versionObject == null)
            {
                return false;
            }

            // A version is writable only while it is in Created state and checked in by the
            // current login, compared case-insensitively. Any other state, or another user, gives
            // read-only.
            return versionObject.State != ServerObjectVersionState.Created ||
                   !versionObject.CheckInUser.Equals(AdminSession.FlowSession.Login, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Same rule as IsReadOnlyFast, but it resolves the version through GetVersionObject
        /// instead of the already loaded version object.
        /// </summary>
        public Task<bool> IsReadOnlyAsync(Guid objectIdentifier, Guid versionIdentifier)
        {
            return Task.Run(() => IsReadOnly(objectIdentifier, versionIdentifier));
        }

        /// <summary>
        /// Returns null when the object or the version cannot be found. The read-only check runs
        /// before those lookups.
        /// </summary>
        public Task<string> ObjectDisplayNameOrNullAsync(Guid objectIdentifier, Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var isReadOnly = await IsReadOnly(objectIdentifier, versionIdentifier);
                var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
                var version = await GetVersionObject(objectIdentifier, versionIdentifier);

                if (serverObject == null || version == null)
                {
                    return null;
                }

                // A version number of -1, which GetVersionNumberAsync also uses for a missing
                // version, leaves the number out. For example, "Order" with v3 read-only gives
                // "Order (v3, Read-only)", and with -1 it gives "Order (Read-only)". Writable
                // documents show only the name.
                var versionNumber = version.VersionNumber > -1 ? $"v{version.VersionNumber}, " : string.Empty;
                return isReadOnly
                    ? serverObject.MetaData.Name + " (" + versionNumber + "Read-only)"
                    : serverObject.MetaData.Name;
            });
        }

        public async Task<SharedWorkflowHeader> GetWorkflowHeader(Guid objectIdentifier, Guid versionIdentifier)
        {
            // An unknown object falls back to a newly constructed server object, so a header is
            // still built from its metadata.
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier) ?? new SharedFlowServerObject();
            var objectBgTheme = await AdminSession.BrandingSession.GetActiveTheme();
            return serverObject.MetaData.ToSharedWorkflowHeader(objectBgTheme, serverObject.Identifier, versionIdentifier);
        }

        public SharedFlowServerObjectMetaData GetMetaData(Guid objectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            return serverObject?.MetaData;
        }

        /// <summary>
        /// Subscription is a property of the folder the object sits in. An unknown object or folder
        /// gives false.
        /// </summary>
        public bool IsServerObjectSubscribed(Guid objectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (serverObject == null)
            {
                return false;
            }

            var folder = AdminSession.WorkflowAdminSession.ServerFolders.FirstOrDefault(f => f.Identifier == serverObject.MetaData.FolderIdentifier);
            return folder?.IsSubscribed ?? false;
        }

        /// <summary>
        /// Claiming is allowed only when the object is not in a subscribed folder, exists, is
        /// locked by another user, and has an Active or Published version.
        /// </summary>
        public bool CanClaimServerObject(Guid objectIdentifier)
        {
            if (IsServerObjectSubscribed(objectIdentifier))
            {
                return false;
            }

            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (serverObject == null)
            {
                return false;
            }

            if (IsLockedByOtherUser(objectIdentifier))
            {
                return serverObject.Versions.Any(v => v.State == ServerObjectVersionState.Active || v.State == ServerObjectVersionState.Published);
            }

            return false;
        }

        /// <summary>
        /// Reverting needs the object to exist, no lock by another user, and at least one Active or
        /// Published version.
        /// </summary>
        public bool CanRevertCurrentVersion(Guid objectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (serverObject == null)
            {
                return false;
            }

            if (!IsLockedByOtherUser(objectIdentifier))
            {
                return serverObject.Versions.Any(v => v.State == ServerObjectVersionState.Active || v.State == ServerObjectVersionState.Published);
            }

            return false;
        }

        /// <summary>
        /// Reads the "ForceCommitMessage" metadata entry. A missing object or key gives false.
        /// bool.Parse accepts only "True" or "False" (any case, surrounding spaces allowed) and
        /// throws FormatException on any other text.
        /// </summary>
        public bool IsForceCommitMessage(Guid objectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (serverObject == null || !serverObject.MetaData.ApplicationMetaData.ContainsKey("ForceCommitMessage"))
            {
                return false;
            }

            return bool.Parse(serverObject.MetaData.ApplicationMetaData["ForceCommitMessage"]);
        }

        /// <summary>
        /// Any non-empty user name returned by LockedByOtherUser counts as a lock.
        /// </summary>
        public bool IsLockedByOtherUser(Guid objectIdentifier)
        {
            return !string.IsNullOrEmpty(LockedByOtherUser(objectIdentifier));
        }

        public Task<bool> IsEditableAsync(Guid objectIdentifier, Guid versionIdentifier)
        {
            return Task.Run(() => IsEditable(objectIdentifier, versionIdentifier));
        }

        /// <summary>
        /// Passes the current login so that a lock held by this user does not count.
        /// </summary>
        public string LockedByOtherUser(Guid objectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            return serverObject?.LockedByOtherUserOrNull(AdminSession.FlowSession.Login);
        }

        /// <summary>
        /// Returns the identifier of the reopened version, or Guid.Empty when nothing was opened or
        /// openLatestVersion is false.
        /// </summary>
        public Task<Guid> RevertCurrentVersionAsync(Guid objectIdentifier, Guid versionIdentifier, bool openLatestVersion)
        {
            return Task.Run(async () =>
            {
                SharedFlowServerObjectVersion version = null;
                var success = await AdminSession.WorkflowAdminSession.RevertCurrentVersion(versionIdentifier);
                // A null or false result leaves version null, so with openLatestVersion set that
                // case also raises ItemRemoved.
                if (success != null && success.Value)
                {
                    // The reload runs before reading the latest version, so the reverted state is
                    // taken from fresh server objects.
                    await AdminSession.WorkflowAdminSession.ReloadServerObjects();
                    version = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(objectIdentifier);
                }

                if (openLatestVersion)
                {
                    if (version == null)
                    {
                        ItemRemoved?.Invoke(this, new OpenObjectEventArgs(objectIdentifier, Guid.Empty, string.Empty, 0, null, false));
                        return Guid.Empty;
                    }

                    var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
                    if (serverObject == null)
                    {
                        return Guid.Empty;
                    }

                    var objectLoadTask = Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(version, false));
                    OpenObjectVersion?.Invoke(new OpenObjectEventArgs(serverObject.Identifier, version.VersionIdentifier, serverObject.MetaData.Name, version.VersionNumber, objectLoadTask, false));
                    return version.VersionIdentifier;
                }

                return Guid.Empty;
            });
        }

        /// <summary>
        /// Claiming forces a new version from the given one. When that succeeds, the new version is
        /// opened right away, and the result says whether a version was created.
        /// </summary>
        public Task<bool> ClaimObjectAsync(Guid objectIdentifier, Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var associatedVersion = await StartNewVersion(objectIdentifier, versionIdentifier, true);
                if (associatedVersion != Guid.Empty)
                {
                    var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
                    if (serverObject == null)
                    {
                        return false;
                    }

                    // The new version has to be looked up after StartNewVersion, which has already
                    // reloaded the server objects.
                    var serverObjectVersion = await GetVersionObject(objectIdentifier, associatedVersion);
                    var objectLoadTask = Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(serverObjectVersion, false));
                    OpenObjectVersion?.Invoke(
                        new OpenObjectEventArgs(
                            objectIdentifier,
                            associatedVersion,
                            serverObject.MetaData.Name,
                            serverObjectVersion.VersionNumber,
                            objectLoadTask,
                            false
                        )
                    );
                }

                return associatedVersion != Guid.Empty;
            });
        }

        /// <summary>
        /// Only the active version can be unpublished. Anything else, including a missing version,
        /// returns false without a server call.
        /// </summary>
        public Task<bool> UnpublishAsync(Guid identifier, Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var serverVersionObject = await GetVersionObject(identifier, versionIdentifier);
                if ((serverVersionObject == null) || (!serverVersionObject.IsActiveVersion))
                {
                    return false;
                }

                var success = await AdminSession.WorkflowAdminSession.Unpublish(serverVersionObject);
                if (success)
                {
                    // After success, objects and menus are reloaded so that later queries see the
                    // changed state.
                    await ReloadObjects();
                }

                return success;
            });
        }

        /// <summary>
        /// Lazy iterator: it runs only when enumerated and reads the server objects at that time.
        /// For "&lt;folder&gt;\\&lt;32 hex&gt;", removing the folder and the leading backslash
        /// leaves the identifier text. Only files whose version exists and is still in Created
        /// state are yielded.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Guid>> CanBeSaved(IEnumerable<string> localFiles)
        {
            foreach (var file in localFiles)
            {
                if (Guid.TryParse(file.Replace(localSaveFolder, string.Empty).TrimStart('\\'), out var result))
                {
                    if (AdminSession.WorkflowAdminSession.ServerObjects.Any(s => s.Versions.Any(version => version.VersionIdentifier == result && version.State == ServerObjectVersionState.Created)))
                    {
                        yield return new KeyValuePair<string, Guid>(file, result);
                    }
                }
            }
        }

        public async Task ReloadObjectsAsync()
        {
            await Task.Run(() => ReloadObjects());
        }

        public Task TryOpenVersionAsync(Guid versionIdentifier)
        {
            return Task.Run(() => TryOpenVersion(versionIdentifier));
        }

        public Task TryOpenVersionAsync(Guid objectIdentifier, Guid versionIdentifier)
        {
            return Task.Run(() => TryOpenVersion(objectIdentifier, versionIdentifier));
        }

        // Version opening is done through ServerObject level, not the version in the backend
        public async Task TryOpenVersion(Guid versionIdentifier)
        {
            var serverObject = await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier, false);
            if (serverObject == null)
            {
                return;
            }

            var version = await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(serverObject, versionIdentifier, false);
            if (version == null)
            {
                return;
            }

            // Loads the data without awaiting, so the event fires at once and carries the pending
            // load task.
            var objectLoadTask = Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(version, false));
            OpenObjectVersion?.Invoke(new OpenObjectEventArgs(serverObject.Identifier, version.VersionIdentifier, serverObject.MetaData.Name, version.VersionNumber, objectLoadTask, false));
        }

        /// <summary>
        /// Tries the loaded object first and falls back to a lookup by version identifier. If the
        /// version is not found under the object, it retries with the version-only overload.
        /// </summary>
        private async Task TryOpenVersion(Guid objectIdentifier, Guid versionIdentifier)
        {
            var foundServerObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier)
                                    ?? await AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier, false);

            if (foundServerObject == null)
            {
                return;
            }

            var foundServerVersion = await AdminSession.WorkflowAdminSession.GetServerVersionFromObject(foundServerObject, versionIdentifier, false);
            if (foundServerVersion == null)
            {
                await TryOpenVersion(versionIdentifier);
                return;
            }

            var objectLoadTask = Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(foundServerVersion, false));
            OpenObjectVersion?.Invoke(new OpenObjectEventArgs(
                foundServerObject.Identifier,
                foundServerVersion.VersionIdentifier,
                foundServerObject.MetaData.Name,
                foundServerVersion.VersionNumber,
                objectLoadTask,
                false)
            );
        }

        /// <summary>
        /// Opens the latest version of a loaded object. An unknown object is ignored.
        /// </summary>
        public Task TryOpenObjectAsync(Guid objectIdentifier)
        {
            return Task.Run(() =>
            {
                var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
                if (serverObject == null)
                {
                    return;
                }

                var version = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(objectIdentifier);

                var objectLoadTask = Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(version, false));
                OpenObjectVersion?.Invoke(new OpenObjectEventArgs(serverObject.Identifier, version.VersionIdentifier, serverObject.MetaData.Name, version.VersionNumber, objectLoadTask, false));
            });
        }

        /// <summary>
        /// Lets the base presenter open a version through this class's OpenObjectVersion event.
        /// </summary>
        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber, Task<string> dataLoadTask)
        {
            OpenObjectVersion?.Invoke(new OpenObjectEventArgs(objectIdentifier, versionIdentifier, name, versionNumber, dataLoadTask, false));
        }

        /// <summary>
        /// Libraries are counted by the objects that link to them, given as object identifiers.
        /// Other types are counted by the top versions that depend on them, given as version
        /// identifiers.
        /// </summary>
        public Task<string> GetDependencyTextAsync(Guid identifier, Guid versionIdentifier)
        {
            return GetDependencyTextAsync(identifier, versionIdentifier, IsWorkflowType(identifier, ServerObjectType.Library) ?
                GetLinkedObjectDependingOnServerObject(identifier) :
                AdminSession.WorkflowAdminSession.GetTopVersionDependingOnObject(identifier).Select(v => v.VersionIdentifier));
        }

        /// <summary>
        /// Builds the text from the object type. MenuFlow always says "workflows", Library combines
        /// menu and link counts, Form picks the singular or plural, and any other or unknown type
        /// gives an empty string.
        /// </summary>
        public Task<string> GetDependencyTextAsync(Guid identifier, Guid versionIdentifier, IEnumerable<Guid> dependencies)
        {
            return Task.Run(() =>
            {
                if (IsWorkflowType(identifier, ServerObjectType.MenuFlow))
                {
                    return "Used in " + dependencies.Count() + " workflows";
                }

                if (IsWorkflowType(identifier, ServerObjectType.Library))
                {
                    var menuCount = CountMenuDependingOnServerObject(identifier);
                    var menuWord = menuCount == 1 ? "menu" : "menus";

                    var linkCount = dependencies.Count();
                    var linkWord = linkCount == 1 ? "workflow" : "workflows";

                    // For example, 1 menu and 3 links give "Incl. in 1 menu and linked from 3
                    // workflows". With no links, even 0 menus gives "Included in 0 menus".
                    if (menuCount > 0 && linkCount > 0)
                    {
                        return "Incl. in " + menuCount + " " + menuWord + " and linked from " + linkCount + " " + linkWord;
                    }

                    if (linkCount > 0)
                    {
                        return "Linked from " + linkCount + " " + linkWord;
                    }

                    return "Included in " + menuCount + " " + menuWord;
                }

                if (IsWorkflowType(identifier, ServerObjectType.Form))
                {
                    var workflowWord = dependencies.Count() == 1 ? "workflow" : "workflows";
                    return "Used in " + dependencies.Count() + " " + workflowWord;
                }

                return string.Empty;
            });
        }

        /// <summary>
        /// Forms and menu flows warn only about dependents that miss this version. Other types go
        /// through the menu and link check, but only a library can return true.
        /// </summary>
        public bool HasDependencyWarnings(Guid identifier, Guid versionIdentifier)
        {
            if (IsWorkflowType(identifier, ServerObjectType.Form) || IsWorkflowType(identifier, ServerObjectType.MenuFlow))
            {
                return VersionHasDependencyWarnings(identifier, versionIdentifier);
            }

            bool missingMenu;
            try
            {
                // Any exception from the menu and link check counts as a missing dependency, so a
                // library then shows a warning.
                missingMenu = MissingMenuDependency(identifier, versionIdentifier);
            }
            catch (Exception)
            {
                missingMenu = true;
            }

            return IsWorkflowType(identifier, ServerObjectType.Library) && missingMenu;
        }

        /// <summary>
        /// Only the latest version can warn. It warns when some top version that depends on the
        /// object does not list this version among its dependencies.
        /// </summary>
        private bool VersionHasDependencyWarnings(Guid identifier, Guid versionIdentifier)
        {
            var latestVersion = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(identifier);
            if (latestVersion.VersionIdentifier != versionIdentifier)
            {
                return false;
            }

            return AdminSession.WorkflowAdminSession.GetTopVersionDependingOnObject(identifier).Any(v => !v.VersionDependencies.Contains(versionIdentifier));
        }

        /// <summary>
        /// Checks one dependent object instead of all of them. It returns false unless the given
        /// version is the latest, including when the object has no latest version.
        /// </summary>
        public bool HasDependencyWarnings(Guid identifier, Guid versionIdentifier, Guid objectIdentifierToCheck)
        {
            var latestVersion = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(identifier);
            if (latestVersion?.VersionIdentifier != versionIdentifier)
            {
                return false;
            }

            var version = AdminSession.WorkflowAdminSession.GetTopVersionDependingOnObject(identifier, objectIdentifierToCheck);
            return !version.VersionDependencies.Contains(versionIdentifier);
        }

        public bool IsWorkflowType(Guid identifier, ServerObjectType type)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifier);
            if (serverObject == null)
            {
                return false;
            }

            return serverObject.MetaData.Type == type;
        }

        /// <summary>
        /// A menu starts the object when a workflow item in its root items or in any category can
        /// start it.
        /// </summary>
        public bool IsStartedByWorkflowMenuItem(Guid serverObjectIdentifier)
        {
            return AdminSession.MenuConfigurationSession.MenuConfigurations.Any(m => m.RootItems.Any(i => i.WorkflowItemOrNull != null && i.CanStartWorkflow(serverObjectIdentifier))
                                                                                     || m.Categories.Any(c => c.Items.Any(i => i.WorkflowItemOrNull != null && i.CanStartWorkflow(serverObjectIdentifier))));
        }

        // Returns Menu Identifiers IF one of the MenuItems get started with this serverObjectIdentifier
        public IEnumerable<Guid> GetMenuIdentifierDependingOnServerObject(Guid serverObjectIdentifier)
        {
            if (!AdminSession.MenuConfigurationSession.MenuConfigurations.Any())
            {
                return Enumerable.Empty<Guid>();
            }

            return AdminSession.MenuConfigurationSession.MenuConfigurations
                .Where(m => m.RootItems.Any(i => i.CanStartWorkflow(serverObjectIdentifier))
                            || m.Categories.Any(c => c.Items.Any(i => i.CanStartWorkflow(serverObjectIdentifier))))
                .Select(m => m.Identifier);
        }

        // Returns ServerObject Identifiers IF any of the latest versions contains the
        // serverObjectIdentifier in their VersionDependency array
        public IEnumerable<Guid> GetLinkedObjectDependingOnServerObject(Guid serverObjectIdentifier)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectIdentifier);

            if (serverObject == null) return Enumerable.Empty<Guid>();

            return AdminSession.WorkflowAdminSession.ServerObjects
                .Where(s => GetLatestOrCreated(s.Versions) != null && GetLatestOrCreated(s.Versions)
                    .VersionDependencies.Any(d => serverObject.Versions.Any(v => v.VersionIdentifier == d)))
                .Select(x => x.Identifier)
                .Except(new[] { serverObjectIdentifier });
        }

        public SharedFlowServerObjectVersion GetLatestFlowServerObjectVersion(Guid workflowIdentifier)
        {
            return AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(workflowIdentifier);
        }

        public async Task<string> GetWorkflowThemeColor(Guid objectIdentifier)
        {
            var workflowObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (workflowObject == null)
            {
                return string.Empty;
            }

            // The colour index stored in the workflow metadata selects the colour from the active
            // theme. An unknown object gives an empty string.
            var colorIndex = workflowObject.MetaData.GetBackgroundColorIndex();
            var theme = await AdminSession.BrandingSession.GetActiveTheme();
            return theme.HexCodeForIndexOrFirstOrEmpty(colorIndex);
        }

        public string GetMenuDisplayName(Guid menuIdentifier)
        {
            var menu = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
            return menu?.Name ?? string.Empty;
        }

        public void TryOpenMenu(Guid menuIdentifier)
        {
            OpenMenuConfiguration?.Invoke(menuIdentifier);
        }

        /// <summary>
        /// Appends a new workflow item with a fresh item identifier to the menu's root items, then
        /// saves the whole menu configuration. An unknown menu is ignored.
        /// </summary>
        public Task AddServerObjectToMenuAsync(Guid identifier, Guid menuIdentifier)
        {
            return Task.Run(async () =>
            {
                var menu = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);

                if (menu == null)
                {
                    return;
                }

                var newItem = new SharedDesignerMenuItem
                {
                    WorkflowItemOrNull = new SharedFlowMenuWorkflowItem
                    {
                        ItemIdentifier = Guid.NewGuid(),
                        ServerObjectIdentifier = identifier
                    }
                };

                menu.RootItems.Add(newItem);
                await AdminSession.MenuConfigurationSession.SaveConfiguration(menu);
            });
        }

        /// <summary>
        /// A null identifier does nothing. The flag is stored as the text of bool.ToString ("True"
        /// or "False") under "isSeedWorkflow", and then the object is saved.
        /// </summary>
        public Task SetSeedTableFlagAsync(Guid? identifier, bool hasSeedTable)
        {
            return Task.Run(() =>
            {
                if (!identifier.HasValue)
                {
                    return;
                }

                var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifier.Value);

                serverObject.MetaData.ApplicationMetaData["isSeedWorkflow"] = hasSeedTable.ToString();
                AdminSession.WorkflowAdminSession.SaveServerObject(serverObject);
            });
        }

        /// <summary>
        /// Reports missing when nothing uses the object, meaning no menu starts it and no object
        /// links to it, or when the latest-version dependency check warns.
        /// </summary>
        private bool MissingMenuDependency(Guid identifier, Guid versionIdentifier)
        {
            var missingLinkedOrMenu = CountMenuDependingOnServerObject(identifier) == 0 &&
                                      CountLinkedDependingOnServerObject(identifier) == 0;

            var missingDependenciesOnLatest = VersionHasDependencyWarnings(identifier, versionIdentifier);

            return missingLinkedOrMenu || missingDependenciesOnLatest;
        }

        /// <summary>
        /// Reloads objects before menus, the same order as OnLoadAsync.
        /// </summary>
        private async Task ReloadObjects()
        {
            await AdminSession.WorkflowAdminSession.ReloadServerObjects();
            await AdminSession.MenuConfigurationSession.ReloadMenuConfigurations();
        }

        /// <summary>
        /// Returns the version identifier after a confirmed upload, otherwise Guid.Empty. An empty
        /// path from the local write stops here before any event is raised.
        /// </summary>
        private async Task<Guid> UploadSavedFileToServer(Guid versionIdentifier, Task<string> localTask)
        {
            var taskResult = await localTask;
            if (string.IsNullOrEmpty(taskResult))
            {
                return Guid.Empty;
            }

            ObjectVersionStartedUpload?.Invoke(this, new OpenObjectEventArgs(versionIdentifier));

            // Opened with FileShare.None, so no other reader or writer can use the file while its
            // content is read.
            using (var fs = File.Open(taskResult, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                var serializer = new JsonDotNetSerializer();
                var data = serializer.Deserialize<SharedFlowServerVersionData>(fs);

                fs.Close();

                var success = await AdminSession.WorkflowAdminSession.SilentSaveServerObjectDataToVersion(data);
                // The file is deleted only on a true result. After a failed upload the file stays
                // and can still be found through CanBeSaved.
                if (success != null && success.Value)
                {
                    File.Delete(taskResult);
                    return versionIdentifier;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Makes up to five attempts to get data, waiting 100 ms after each exception. The loop
        /// stops on the first success or on cancellation. With no data, it returns an empty string
        /// and writes no file.
        /// </summary>
        private string SaveDataToLocalDrive(Guid versionIdentifier, Func<SharedFlowServerVersionData> dataFunc, CancellationTokenSource cts)
        {
            SharedFlowServerVersionData data = null;
            for (var i = 0; i < 5; i++)
            {
                if (cts.IsCancellationRequested)
                {
                    break;
                }

                try
                {
                    data = dataFunc.Invoke();
                }
                catch (Exception)
                {
                    Task.Delay(100, cts.Token).Wait(cts.Token);
                    continue;
                }

                break;
            }

            if (data == null)
            {
                return string.Empty;
            }

            if (!Directory.Exists(localSaveFolder))
            {
                Directory.CreateDirectory(localSaveFolder);
            }

            var fileLocation = Path.Combine(localSaveFolder, versionIdentifier.ToString("N"));
            // FileMode.Create replaces any earlier save of the same version, so only the newest
            // data is kept on disk.
            using (var fs = File.Open(fileLocation, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var serializer = new JsonDotNetSerializer();
                serializer.Serialize(data, fs);
                fs.Close();
            }

            return fileLocation;
        }

        private int CountLinkedDependingOnServerObject(Guid serverObjectIdentifier)
        {
            return GetLinkedObjectDependingOnServerObject(serverObjectIdentifier).Count();
        }

        private int CountMenuDependingOnServerObject(Guid serverObjectIdentifier)
        {
            return GetMenuIdentifierDependingOnServerObject(serverObjectIdentifier).Count();
        }

        // Gets the first created version, or if not existing the latest
        private static SharedFlowServerObjectVersion GetLatestOrCreated(IEnumerable<SharedFlowServerObjectVersion> versions)
        {
            var versionsList = versions.ToList();

            var createdVersion = versionsList.FirstOrDefault(v => v.State == ServerObjectVersionState.Created);
            if (createdVersion != null)
            {
                return createdVersion;
            }

            return versionsList.OrderByDescending(v => v.VersionNumber).FirstOrDefault();
        }

        /// <summary>
        /// Creates a version branched from the source and copies the source's content and
        /// dependencies into it. It returns the new identifier, or Guid.Empty when the object is
        /// unknown, the object is locked and force is off, a forced call has a source not in
        /// Created state, or creation fails.
        /// </summary>
        private async Task<Guid> StartNewVersion(Guid identifier, Guid sourceVersionIdentifier, bool force)
        {
            var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(identifier);
            if (serverObject == null)
            {
                return Guid.Empty;
            }

            var currentVersion = await GetVersionObject(identifier, sourceVersionIdentifier);
            if (force && (currentVersion.State != ServerObjectVersionState.Created))
            {
                return Guid.Empty;
            }

            if (IsLockedByOtherUser(identifier) && !force)
            {
                return Guid.Empty;
            }

            // When forcing past another user's lock from that user's draft, the branch starts from
            // the version the draft came from instead of the draft.
            if (IsLockedByOtherUser(identifier))
            {
                if (currentVersion.State == ServerObjectVersionState.Created || currentVersion.State == ServerObjectVersionState.Discarded)
                {
                    currentVersion = await GetVersionObject(serverObject.Identifier, currentVersion.SourceVersionIdentityOrEmpty);
                }
            }

            // Without a source version, the new version is created with Guid.Empty as its source
            // and no data is copied into it.
            var latestContent = currentVersion != null
                ? await AdminSession.WorkflowAdminSession.GetWorkflowData(currentVersion, false)
                : string.Empty;

            var versionObject = await AdminSession.WorkflowAdminSession.CreateNewObjectVersion(serverObject, Guid.Empty, currentVersion?.VersionIdentifier ?? Guid.Empty, force);
            if (versionObject == null)
            {
                return Guid.Empty;
            }

            if (currentVersion != null)
            {
                var serverVersionData = new SharedFlowServerVersionData
                {
                    Data = latestContent,
                    VersionIdentifier = versionObject.VersionIdentifier,
                    VersionDependencies = currentVersion.VersionDependencies,
                    DirectDependenciesOrNull = currentVersion.DirectDependenciesOrNull
                };

                await AdminSession.WorkflowAdminSession.SaveServerObjectDataToVersion(serverVersionData, false);
            }

            // Reloads the server objects after the new version and its data exist, so later
            // lookups find the new version.
            await AdminSession.WorkflowAdminSession.ReloadOnlyServerObjects();
            return versionObject.VersionIdentifier;
        }

        /// <summary>
        /// Separates an unknown version (false, false) from an object with no latest version (true,
        /// false). Otherwise it compares with the latest version's identifier.
        /// </summary>
        public async Task<(bool FoundServer, bool IsLatest)> IsLatestVersion(Guid versionIdentifier)
        {
            var foundServer = await Task.Run(() => GetServerObjectFromVersionIdentifierAsync(versionIdentifier));
            if (foundServer == null)
            {
                return (false, false);
            }

            var version = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(foundServer.Identifier);
            if (version == null)
            {
                return (true, false);
            }

            return (true, versionIdentifier == version.VersionIdentifier);
        }

        public Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifierAsync(Guid versionIdentifier)
        {
            return Task.Run(() => AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier, false));
        }

        /// <summary>
        /// A missing version gives -1, which ObjectDisplayNameOrNullAsync treats as having no
        /// number.
        /// </summary>
        public Task<int> GetVersionNumberAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var version = await AdminSession.WorkflowAdminSession.GetServerVersion(versionIdentifier);
                return version == null ? -1 : version.VersionNumber;
            });
        }

        private async Task<bool> IsReadOnly(Guid objectIdentifier, Guid versionIdentifier)
        {
            if (versionIdentifier == Guid.Empty)
            {
                return false;
            }

            var versionObject = await GetVersionObject(objectIdentifier, versionIdentifier);

            if (versionObject == null)
            {
                return false;
            }

            return versionObject.State != ServerObjectVersionState.Created ||
                    !versionObject.CheckInUser.Equals(AdminSession.FlowSession.Login, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Editing is refused when the object or its version list is missing, when any version is
        /// already in Created state, when this version is Discarded, or when another user holds the
        /// lock. A version that cannot be found passes the Discarded check.
        /// </summary>
        private async Task<bool> IsEditable(Guid objectIdentifier, Guid versionIdentifier)
        {
            var serverObj = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);

            if (serverObj?.Versions == null)
            {
                return false;
            }

            if (serverObj.Versions.Any(v => v.State == ServerObjectVersionState.Created))
            {
                return false;
            }

            var versionObject = await GetVersionObject(objectIdentifier, versionIdentifier);

            if (versionObject?.State == ServerObjectVersionState.Discarded ||
                !string.IsNullOrEmpty(LockedByOtherUser(objectIdentifier)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// After a successful share, publishes a Create message carrying the object, version and
        /// comment. The content is not part of the message.
        /// </summary>
        public Task<bool> ShareVersionAsync(Guid serverObject, Guid versionIdentifier, string comment, byte[] content)
        {
            return Task.Run(async () =>
            {
                var success = await AdminSession.WorkflowAdminSession.ShareVersion(serverObject, versionIdentifier, comment, content);
                if (success)
                {
                    var message = new Message<SharedDistributedVersion>(new SharedDistributedVersion
                    {
                        ServerObjectIdentifier = serverObject,
                        VersionIdentifier = versionIdentifier,
                        Comment = comment
                    }, MessageChangeType.Create);

                    MessageHandler.Publish(message);
                }

                return success;
            });
        }

        /// <summary>
        /// Reads the distributed versions from the local subscription session on a thread-pool
        /// thread.
        /// </summary>
        public Task<IEnumerable<SharedDistributedVersion>> GetSharedVersionsAsync(Guid identifier)
        {
            return Task.Run(() => AdminSession.LocalSubscriptionSession.TryGetDistributedVersions(identifier));
        }

        /// <summary>
        /// True when at least one server object depends on the given version.
        /// </summary>
        public bool HasDependenciesToVersion(Guid versionIdentifier)
        {
            return AdminSession.WorkflowAdminSession.GetServerObjectsDependingOnVersion(versionIdentifier).Any();
        }
    }
}

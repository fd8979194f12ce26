/*
 * Presents the version history of the selected workflow object as a timeline tree, and raises an
 * event when a version is opened. The load, open and unload methods run their work through
 * Task.Run. They call the central LoadVersionsAsync overload with the object identifier plus
 * silent and committed-only flags, then push the resulting nodes into the model and refresh the
 * view. That overload fetches and orders the versions and buckets them by date through
 * GetGroupMappings. It emits a header per bucket, a node per version, and a break row where a
 * version is based on a non-adjacent one. OnLoadAsync or LoadVersionsAsync(Guid) must create the
 * model before the unload, silent-load and load-more paths, which dereference it with the
 * null-forgiving operator.
 */
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Subscribes to the message handler in its constructor, before any model exists, so
    /// MessageReceived checks for a null model.
    /// </summary>
    public class VersionPresenter : IMessageListener<SharedDistributedVersion>
    {
        private readonly IVersionView view;
        private readonly IAdminSession adminSession;
        /// <summary>
        /// Null until OnLoadAsync or LoadVersionsAsync(Guid) creates it; OnLoadAsync replaces it
        /// with a new instance on every call.
        /// </summary>
        private FlowObjectVersionModel? model;

        /// <summary>
        /// Identifier of the object whose versions are shown; Guid.Empty means none is selected.
        /// </summary>
        private Guid currentObjectIdentifier;
        /// <summary>
        /// Negated into the loadAllVersions flag passed to GetVersions, and reset whenever
        /// LoadVersionsAsync sees a different object.
        /// </summary>
        private bool loadedAllVersions = false;
        private IList<Node> versionNodes = null;

        public VersionPresenter(
            IVersionView view,
            IAdminSession session,
            IMessageHandler<SharedDistributedVersion> messageHandler)
        {
            this.adminSession = session;
            this.view = view;
            messageHandler.Subscribe(this);
            versionNodes = new List<Node>();
            loadedAllVersions = false;
        }

        /// <summary>
        /// Builds a new model holding only groups that contain a committed version, reloads the
        /// server objects, then binds the tree. Before any object is selected, both identifiers are
        /// empty, so the bound model has no nodes.
        /// </summary>
        public Task OnLoadAsync()
        {
            return Task.Run(async () =>
            {
                var nodes = await LoadVersionsAsync(currentObjectIdentifier, false, true);
                model = new FlowObjectVersionModel(nodes, adminSession);

                await adminSession.WorkflowAdminSession.ReloadServerObjects();

                view.BindTree(model);
            });
        }

        /// <summary>
        /// Event which open a object
        /// </summary>
        public event Action<OpenObjectEventArgs>? OnOpenObjectVersion;

        /// <summary>
        /// Open selected version
        /// </summary>
        /// <param name="node">node to open version for</param>
        /// <returns></returns>
        public Task<bool> TryOpenVersionAsync(Node node, bool allowAcquiredVersion)
        {
            // Yields true only when a leaf version node was found on the server and the open event
            // was raised; load-more nodes and other node types yield false.
            return Task.Run(async () =>
            {
                if (node.IsLeaf && node is FlowVersionNode versionNode)
                {
                    if(versionNode.IsAbandon && !allowAcquiredVersion)
                    {
                        return false;
                    }

                    var workflowName = adminSession.WorkflowAdminSession.GetWorkflowName(versionNode.ObjectIdentifier);
                    // When the server returns no version, no event is raised and the method
                    // reports false.
                    var obj = await adminSession.WorkflowAdminSession.GetServerVersion(versionNode.VersionIdentifier);
                    if(obj != null)
                    {
                        var data = adminSession.WorkflowAdminSession.GetWorkflowData(obj);
                        OnOpenObjectVersion?.Invoke(new OpenObjectEventArgs(versionNode.ObjectIdentifier, versionNode.VersionIdentifier, workflowName, versionNode.VersionNumber, data));
                    }

                    return obj != null;
                }

                //if its a load more node, the reload but use all versions
                if (node is LoadMoreNode loadMoreNode)
                {
                    // Passing onlyCommited false also keeps groups that hold only uncommitted
                    // versions, which the committed-only load in OnLoadAsync left out.
                    versionNodes = await LoadVersionsAsync(currentObjectIdentifier, false, false);
                    model!.UpdateVersionNodes(versionNodes);
                }

                return false;
            });
        }

        public Task SilentReloadCurrentObjectAsync()
        {
            // Reloads the current object with silent set, then refreshes the message and redraws;
            // it does nothing until a model exists.
            return Task.Run(async () =>
            {
                if (model is null)
                {
                    return;
                }

                versionNodes = await LoadVersionsAsync(currentObjectIdentifier, silent: true, false);
                model!.UpdateVersionNodes(versionNodes);
                UpdateViewMessage();
                view.Redraw();
            });
        }

        /// <summary>
        /// load versions for newly selecte object
        /// </summary>
        /// <param name="objectIdentifier"></param>
        public Task LoadVersionsAsync(Guid objectIdentifier)
        {
            // On the first call the model is created from this object's versions. Guid.Empty stops
            // there; any other identifier then loads again and updates the model. Neither path
            // redraws or rebinds the view.
            return Task.Run(async () =>
            {
                if (model is null)
                {
                    //initial load
                    var nodes = await LoadVersionsAsync(objectIdentifier, false, false);
                    model = new FlowObjectVersionModel(nodes, adminSession);
                }

                if(objectIdentifier == Guid.Empty)
                {
                    return;
                }

                model!.UpdateVersionNodes(await LoadVersionsAsync(objectIdentifier, false, false));
                UpdateViewMessage();
            });
        }

        /// <summary>
        /// load versions for selected object
        /// </summary>
        /// <param name="newObjectIdentifier"></param>
        /// <param name="silent"></param>
        /// <param name="onlyCommited"></param>
        /// <returns></returns>
        public async Task<IList<Node>> LoadVersionsAsync(Guid newObjectIdentifier, bool silent, bool onlyCommited)
        {
            // Builds a flat list in display order: a TimeLineGroupHeader per date group, then a
            // FlowVersionNode per version, each optionally followed by a TimeLineBreakRow. The
            // list is empty when both identifiers are Guid.Empty or no versions come back.
            var newVersionNodes = new List<Node>();

            if (currentObjectIdentifier == Guid.Empty && newObjectIdentifier == Guid.Empty)
            {
                return newVersionNodes;
            }

            // A different identifier, Guid.Empty included, becomes current and resets the load-all
            // flag. SilentLoadVersionsAsync sets the field first, so it skips this reset.
            if (currentObjectIdentifier != newObjectIdentifier)
            {
                loadedAllVersions = false;
                currentObjectIdentifier = newObjectIdentifier;
            }

            var loadAllVersions = !loadedAllVersions;
            var serverNodes = await GetVersions(silent, loadAllVersions, currentObjectIdentifier);

            // Positions are taken in reversed serverNodes order, so index 0 is the last entry of
            // serverNodes. A repeated identifier overwrites the earlier entry.
            var nodes = new Dictionary<Guid, (SharedFlowServerObjectVersion node, int Index)>(serverNodes.Count);
            foreach (var (n, i) in serverNodes.Reverse<SharedFlowServerObjectVersion>().Select((SharedFlowServerObjectVersion n, int i) => (n, i)))
            {
                nodes[n.VersionIdentifier] = (n, i);
            }

            //get the mapping from the server nodes
            var groups = GetGroupMappings(serverNodes);

            Node? lastNode = null;
            // The subscription session loads the distributed version for the first version of the
            // first enumerated group before the per-version shared lookups below.
            if (groups.FirstOrNone().TryGetValue(out var firstGroup) && firstGroup.Value.FirstOrNone().TryGetValue(out var latestEntity))
            {
                await adminSession.LocalSubscriptionSession.GetDistributedVersionAndCacheObjects(latestEntity.ServerObjectIdentifier, true);
            }

            foreach (var group in groups)
            {
                // A group is skipped unless at least one of its versions is CheckedIn or Released;
                // a kept group still shows all of its versions.
                if (onlyCommited)
                {
                    if (!group.Value.Any(x => x.State == ServerObjectVersionState.CheckedIn || x.State == ServerObjectVersionState.Released)) continue;
                }

                // The header joins a preceding line only when the node before it is a version node
                // not marked as bottom.
                bool hasRootBefore = lastNode != null && lastNode is not TimeLineBreakRow && lastNode is FlowVersionNode node && !node.IsBottom;
                var groupHeaderNode = new TimeLineGroupHeader(group.Key.DisplayString, hasRootBefore);
                newVersionNodes.Add(groupHeaderNode);
                lastNode = groupHeaderNode;

                for (int i = 0; i < group.Value.Count; i++)
                {
                    var v = group.Value[i];
                    var breakNode = GetTimelineBreakNode(v, serverNodes, nodes);

                    // A version opens a line segment at its group's top or after a break row, and
                    // closes one at the group's end or before a break row. Example: three versions
                    // with a break after the second give first/bottom pairs (true,false),
                    // (false,true), (true,true).
                    var isFirst = i == 0 || (lastNode is TimeLineBreakRow);
                    var isBottom = (i + 1 == group.Value.Count) || breakNode != null;

                    // Case-insensitive comparison with the session login, using current-culture
                    // rules; a match labels the author as Me.
                    var isCreatedByMe = v.CheckInUser.Equals(adminSession.FlowSession.Login, StringComparison.CurrentCultureIgnoreCase);
                    // Dates are formatted against the group's Start, the exclusive upper bound of
                    // that group's range.
                    var versionText = GetVersionText(v, GetRelativeDateString(v.CheckInTimeAsLocal(), group.Key.Start, serverNodes), isCreatedByMe);

                    var isSharedVersion = IsSharedVersion(v);

                    // The latest-shared lookup runs only for versions the session already knows as
                    // distributed.
                    var isLatestSharedVersion = false;
                    if (isSharedVersion)
                    {
                        isLatestSharedVersion = IsLatestSharedVersion(v, silent);
                    }
                    var newNode = new FlowVersionNode(versionText, v, isFirst, isBottom, isCreatedByMe, isSharedVersion, isLatestSharedVersion);
                    newVersionNodes.Add(newNode);
                    lastNode = newNode;

                    if (breakNode != null)
                    {
                        newVersionNodes.Add(breakNode);
                        lastNode = breakNode;
                    }
                }
            }

            return newVersionNodes;
        }

        private bool IsSharedVersion(SharedFlowServerObjectVersion version)
        {
            // A version counts as shared when the subscription session returns a distributed
            // version for its object and version identifiers.
            var shared = adminSession.LocalSubscriptionSession.TryGetDistributedVersion(version.ServerObjectIdentifier, version.VersionIdentifier);
            return shared != null;
        }

        private bool IsLatestSharedVersion(SharedFlowServerObjectVersion version, bool silent)
        {
            return adminSession.LocalSubscriptionSession.TryGetLatestSharedVersion(version.ServerObjectIdentifier) == version.VersionNumber;
        }

        /// <summary>
        /// Example: an own Created version numbered 0 checked in at 9:05 reads "* Me, 9:05", while
        /// an own version 3 reads "Me, 9:05 (ver 3)".
        /// </summary>
        private static string GetVersionText(SharedFlowServerObjectVersion version, string dateString, bool isCreatedByMe)
        {
            var response = (isCreatedByMe ? "Me" : version.CheckInUser) + ", " + dateString;

            response = version.State == ServerObjectVersionState.Created ? "* " + response : response;

            if (version.VersionNumber > 0)
            {
                response += string.Format(" (ver {0})", version.VersionNumber);
            }

            return response;
        }

        /// <summary>
        /// unload versions for newly selecte object
        /// </summary>
        public Task UnloadVersionsAsync()
        {
            // Clears the model's nodes and shows the no-active message, but leaves
            // currentObjectIdentifier set.
            return Task.Run(() =>
            {
                model!.ClearNodes();
                view.ShowNoActiveMessage();
            });
        }

        public Task SilentLoadVersionsAsync(Guid objectIdentifier)
        {
            return Task.Run(async () =>
            {
                // Setting the field before loading means LoadVersionsAsync sees no object change,
                // so loadedAllVersions keeps its value.
                this.currentObjectIdentifier = objectIdentifier;
                versionNodes = await LoadVersionsAsync(currentObjectIdentifier, silent: true, false);
                model!.UpdateVersionNodes(versionNodes);
                UpdateViewMessage();
            });
        }

        private async Task<List<SharedFlowServerObjectVersion>> GetVersions(bool silent, bool loadAllVersions, Guid objectIdentifier)
        {
            // An object unknown to the admin session yields an empty list.
            var objectNode = adminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (objectNode == null)
            {
                return new();
            }

            var versions = await GetVersions(objectNode, loadAllVersions, objectIdentifier, silent);

            // Created versions come first in their server order, then the rest ordered newest
            // check-in first. Union also drops duplicates under the type's default equality.
            return versions.Where(v => v.State == ServerObjectVersionState.Created)
                    .Union(
                        versions.Where(v => v.State != ServerObjectVersionState.Created)
                            .OrderByDescending(x => x.CheckInTimeAsLocal())
                    ).ToList();
        }

        private async Task<List<SharedFlowServerObjectVersion>> GetVersions(SharedFlowServerObject objectNode, bool loadAllVersions, Guid objectIdentifier, bool silent)
        {
            List<SharedFlowServerObjectVersion> versions;
            // The server is asked only when loading everything is requested and the object reports
            // more versions than it holds locally. Otherwise the object's own Versions list is
            // returned, not a copy.
            if (objectNode.TotalVersionCount > objectNode.Versions.Count && loadAllVersions)
            {
                versions = await adminSession.WorkflowAdminSession.GetAllVersions(objectIdentifier, silent);
            }
            else
            {
                versions = objectNode.Versions;
            }

            return versions;
        }

        public string GetWorkflowName(Guid objectIdentifier)
        {
            return adminSession.WorkflowAdminSession.GetWorkflowName(objectIdentifier);
        }

        private void UpdateViewMessage()
        {
            // Any root node means versions are visible, so the message is cleared.
            if (model!.GetChildren(TreePath.Empty).OfType<Node>().Any())
            {
                view.ClearMessage();
            }
            else
            {
                view.ShowNoActiveMessage();
            }
        }

        public void MessageReceived(SharedDistributedVersion messageObject, MessageChangeType messageChangeType)
        {
            // Other change types are ignored; for Created, the node with that version identifier
            // is marked shared.
            if (messageChangeType == MessageChangeType.Created && model != null)
            {
                model.SetNodeAsShared(messageObject.VersionIdentifier);
                view.Redraw();
            }
        }

        /// <summary>
        /// Returns null when there is no source, when either version is missing from the
        /// dictionary, or when the two positions differ by exactly one. It also returns null when
        /// the source position is the last one, when no non-Acquired version follows, or when that
        /// follower is the source itself.
        /// </summary>
        private static Node? GetTimelineBreakNode(
            SharedFlowServerObjectVersion node,
            List<SharedFlowServerObjectVersion> serverNodes,
            IDictionary<Guid, (SharedFlowServerObjectVersion Version, int Index)> serverNodesAsDict)
        {
            if (node.SourceVersionIdentityOrEmpty == Guid.Empty)
            {
                return null;
            }

            if (!serverNodesAsDict.TryGetValue(node.SourceVersionIdentityOrEmpty, out var sourceVersionNode))
            {
                return null;
            }

            if (!serverNodesAsDict.TryGetValue(node.VersionIdentifier, out var currentVersionNode))
            {
                return null;
            }

            // Example: source at position 3 and version at 4 gives no row; source at 1 and version
            // at 4 continues.
            if (Math.Abs(sourceVersionNode.Index - currentVersionNode.Index) == 1)
            {
                return null;
            }

            //get the next non acquired version
            var indx = sourceVersionNode.Index;
            if (indx + 1 >= serverNodes.Count)
            {
                return null;
            }

            // The dictionary position is used as a skip count into serverNodes, then the first
            // version not in Acquired state is taken.
            var nextNonAcquired = serverNodes.Skip(indx + 1).FirstOrDefault(x => x.State != ServerObjectVersionState.Acquired);

            if (nextNonAcquired == null || node.SourceVersionIdentityOrEmpty == nextNonAcquired.VersionIdentifier)
            {
                return null;
            }

            return new TimeLineBreakRow($"Based on version {sourceVersionNode.Version.VersionNumber} by {sourceVersionNode.Version.CheckInUser}, {GetRelativeDateStringComparedToNow(sourceVersionNode.Version.CheckInTimeAsLocal(), serverNodes)}");
        }

        private static bool ShowSeconds(DateTime dateTime, List<SharedFlowServerObjectVersion> serverNodes)
        {
            // The count includes the version itself, so more than one means another check-in falls
            // in the same local minute. Example: 14:05:12 and 14:05:48 make both labels show
            // seconds.
            return serverNodes.Count(v =>
            {
                var checkInTimeAsLocal = v.CheckInTimeAsLocal();
                return checkInTimeAsLocal.Date == dateTime.Date && checkInTimeAsLocal.Hour == dateTime.Hour && checkInTimeAsLocal.Minute == dateTime.Minute;
            }) > 1;
        }

        #region Header parts

        private static string GetRelativeDateStringComparedToNow(DateTime dateTime, List<SharedFlowServerObjectVersion> serverNodes)
        {
            // Against the current clock, a different year adds the year, a different day shows day
            // and month, and today shows only the time.
            string showSeconds = ShowSeconds(dateTime, serverNodes) ? ":ss" : string.Empty;
            if (dateTime.Year != DateTime.Now.Year)
            {
                return dateTime.ToString("dd MMM, yyyy, H:mm" + showSeconds, CultureInfo.InvariantCulture);
            }

            if (dateTime.Date != DateTime.Now.Date)
            {
                return dateTime.ToString("dd MMM, H:mm" + showSeconds, CultureInfo.InvariantCulture);
            }

            return dateTime.ToString("H:mm" + showSeconds, CultureInfo.InvariantCulture);
        }

        private static string GetRelativeDateString(DateTime dateTime, DateTime compareDate, List<SharedFlowServerObjectVersion> serverNodes)
        {
            string showSeconds = ShowSeconds(dateTime, serverNodes) ? ":ss" : string.Empty;
            // The Future group's Start is DateTime.MaxValue and a past-year group's Start is the
            // next January 1st, so their versions always land in this day-and-month branch.
            if (dateTime.Year != compareDate.Year)
            {
                return dateTime.ToString("dd MMM, H:mm" + showSeconds, CultureInfo.InvariantCulture);
            }

            // Versions from yesterday on show only the time, because the group header already
            // names the day.
            if (dateTime.Date >= DateTime.Today.AddDays(-1))
            {
                return dateTime.ToString("H:mm" + showSeconds, CultureInfo.InvariantCulture);
            }

            if (dateTime.Date != compareDate.Date)
            {
                return dateTime.ToString("dd MMM, H:mm" + showSeconds, CultureInfo.InvariantCulture);
            }

            return dateTime.ToString("H:mm" + showSeconds, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Group mappings

        public static Dictionary<VersionGroupMapping, List<SharedFlowServerObjectVersion>> GetGroupMappings(IReadOnlyCollection<SharedFlowServerObjectVersion> items)
        {
            var dict = new Dictionary<VersionGroupMapping, List<SharedFlowServerObjectVersion>>();
            // The bucket pointer below only moves forward, so items must arrive in bucket order
            // from newest to oldest. Otherwise the pointer runs past the list and the indexer
            // throws. Only buckets that receive an item become keys.
            if (items.Count <= 0)
            {
                return dict;
            }

            // The oldest check-in time decides how many year buckets are produced.
            var groups = GetGroupMappings(items.Min(v => v.CheckInTimeAsLocal())).ToList();
            var offset = 0;
            var currentGroup = groups[offset];

            foreach (var item in items)
            {
                while (!currentGroup.ContainsDate(item.CheckInTimeAsLocal()))
                {
                    currentGroup = groups[++offset];
                }

                if (dict.TryGetValue(currentGroup, out var list))
                {
                    list.Add(item);
                }
                else
                {
                    dict.Add(currentGroup, new List<SharedFlowServerObjectVersion>
                        {
                            item
                        });
                }
            }

            return dict;
        }

        /// <summary>
        /// Buckets go from newest to oldest, each holding dates before Start and on or after End.
        /// Example for March 10: Future from March 11, Today, Yesterday, March covering the 1st to
        /// the 8th, then February, January, and one bucket per earlier year.
        /// </summary>
        private static IEnumerable<VersionGroupMapping> GetGroupMappings(DateTime endDate)
        {
            var tomorrow = DateTime.Today.AddDays(1);

            yield return new VersionGroupMapping
            {
                DisplayString = "Future",
                Start = DateTime.MaxValue,
                End = tomorrow
            };

            yield return new VersionGroupMapping
            {
                DisplayString = "Today",
                Start = tomorrow,
                End = tomorrow.AddDays(-1)
            };

            tomorrow = tomorrow.AddDays(-1);

            yield return new VersionGroupMapping
            {
                DisplayString = "Yesterday",
                Start = tomorrow,
                End = tomorrow.AddDays(-1)
            };

            // The variable now holds yesterday, so the current-month bucket ends before it. On the
            // second of a month, its Start and End coincide and it holds no dates.
            tomorrow = tomorrow.AddDays(-1);

            yield return new VersionGroupMapping
            {
                DisplayString = tomorrow.ToString("MMMM", CultureInfo.InvariantCulture),
                Start = tomorrow,
                End = new DateTime(tomorrow.Year, tomorrow.Month, 1)
            };

            tomorrow = new DateTime(tomorrow.Year, tomorrow.Month, 1);
            // The loop adds one bucket per earlier month while the hour before Start is still in
            // this year, so it stops after January.
            while (tomorrow.AddHours(-1).Year == DateTime.Today.Year)
            {
                yield return new VersionGroupMapping
                {
                    DisplayString = tomorrow.AddMonths(-1).ToString("MMMM", CultureInfo.InvariantCulture),
                    Start = tomorrow,
                    End = tomorrow.AddMonths(-1)
                };

                tomorrow = tomorrow.AddMonths(-1);
            }

            // The loop adds one bucket per calendar year, labelled with the year just before
            // Start, until endDate's year is covered.
            while (tomorrow.AddYears(-1).Year >= endDate.Year)
            {
                var tmp = tomorrow.AddYears(-1);
                yield return new VersionGroupMapping
                {
                    DisplayString = tomorrow.AddHours(-1).ToString("yyyy", CultureInfo.InvariantCulture),
                    Start = tomorrow,
                    End = new DateTime(tmp.Year, 1, 1)
                };

                tomorrow = new DateTime(tmp.Year, 1, 1);
            }
        }

        #endregion

        public class VersionGroupMapping
        {
            public DateTime Start { get; set; }

            public DateTime End { get; set; }

            public string? DisplayString { get; set; }

            public bool ContainsDate(DateTime date)
            {
                // Only calendar dates are compared, with Start exclusive and End inclusive.
                DateTime dateOnly = date.Date;
                if (dateOnly < Start.Date)
                {
                    return dateOnly >= End.Date;
                }

                return false;
            }
        }
    }
}

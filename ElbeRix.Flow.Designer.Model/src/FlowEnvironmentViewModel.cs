/*
 * Keeps a tree model of a workflow server's folders, server objects, menu configurations and
 * application package settings, and rebuilds it on request for a tree view control.
 * ReloadServerContent has the admin session reload every source, then MapObjectsToFolders walks
 * the server data folder by folder from the root. It reuses unchanged nodes, creates new ones and
 * lists inserted, changed and removed nodes. SetParents then relinks each node to its folder, and
 * each change is turned into a tree event addressed by the path of folders above the node. A
 * mutex, taken and released through one task scheduler, keeps reloads from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Model;

public class FlowEnvironmentViewModel : ITreeModel
{
	/// <summary>
	/// Display text given to every application package settings node, whatever the package is
	/// called.
	/// </summary>
	private const string PACKAGE_SETTING_NAME = "Package Settings";

	private readonly IAdminSession session;

	/// <summary>
	/// The mutex wait and release are both queued here. A Mutex can only be released by the thread
	/// that owns it, so both steps must run on the same thread.
	/// </summary>
	private readonly SingleThreadTaskScheduler _scheduler = new SingleThreadTaskScheduler();

	/// <summary>
	/// Held for the whole of a reload. IsServerContentReloading probes it, and a second reload
	/// waits on it.
	/// </summary>
	private readonly Mutex serverContentReloadingMutex = new Mutex();

	/// <summary>
	/// Root-level nodes keyed by identifier. MapObjectsToFolders clears and refills this dictionary
	/// on each reload, and each folder node keeps its own children in the same shape.
	/// </summary>
	private readonly IDictionary<Guid, IdentifiableTreeNode> _currentNodes = new Dictionary<Guid, IdentifiableTreeNode>();

	public IEnumerable<Node> NodeObjects => _currentNodes.Values;

	public bool Offline => session.ServerBusState.Offline;

	public FlowEnvironmentViewModel(IAdminSession session)
	{
		this.session = session;
	}

	public void StopScheduler()
	{
		_scheduler.Stop();
	}

	/// <summary>
	/// Tries the mutex for one millisecond. If it gets it, no reload holds it, so it releases it at
	/// once and reports false; a timeout means a reload is running.
	/// </summary>
	public bool IsServerContentReloading()
	{
		if (serverContentReloadingMutex.WaitOne(1))
		{
			serverContentReloadingMutex.ReleaseMutex();
			return false;
		}
		return true;
	}

	/// <summary>
	/// The filter and the two flags decide which server objects, menu configurations and package
	/// settings get nodes. Anything filtered out drops from the new node set and is reported as
	/// removed.
	/// </summary>
	public async Task ReloadServerContent(Func<SharedFlowServerObject, bool> showServerObjects, bool showMenuConfigs, bool showApplicationPackageConfigs, bool silent = false)
	{
		// The wait runs on the scheduler's thread, not the caller's, so the release in the finally
		// block can run on that same thread.
		await Task.Factory.StartNew(() => serverContentReloadingMutex.WaitOne(), default(CancellationToken), Task.Factory.CreationOptions, _scheduler);
		try
		{
			// All five reloads must finish before mapping, because the Map methods read the
			// session collections these calls refresh.
			await Task.WhenAll(session.WorkflowAdminSession.ReloadServerFolders(silent), session.WorkflowAdminSession.ReloadOnlyServerObjects(silent), session.MenuConfigurationSession.ReloadMenuConfigurations(silent), session.ApplicationPackageConfigurationSession.ReloadApplicationPackageConfigurations(silent), session.ApplicationPackageConfigurationSession.ReloadApplicationPackageFolders());
			// Mapping starts at Guid.Empty, the root level. It returns a fully built list, so
			// _currentNodes is already replaced when the loop below runs.
			IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> changed = MapObjectsToFolders(showServerObjects, showMenuConfigs, showApplicationPackageConfigs, Guid.Empty, _currentNodes);
			// Parents are linked only after the whole tree is rebuilt, so FullParentPath below can
			// follow the new Parent references.
			SetParents(_currentNodes);
			foreach (Tuple<IdentifiableTreeNode, TreeViewAction> changedItem in changed.Where((Tuple<IdentifiableTreeNode, TreeViewAction> t) => t.Item1 != null))
			{
				// FullParentPath lists folders from the nearest one up to the root, and Reverse
				// turns that into a root-first path. For example, an object in folder B inside
				// root folder A gives [A, B].
				IdentifiableTreeNode[] fullParentPath = (from x in FullParentPath(changedItem.Item1).Where((IdentifiableTreeNode x) => x != null).Reverse()
					where x != null
					select x).ToArray();
				// For Update the event goes to the level above the node's own folder. [A, B]
				// becomes [A], and a one-folder path becomes the root path.
				if (changedItem.Item2 == TreeViewAction.Update && fullParentPath.Any())
				{
					fullParentPath = ((fullParentPath.Length > 1) ? fullParentPath.Take(fullParentPath.Length - 1).ToArray() : Array.Empty<IdentifiableTreeNode>());
				}
				// A changed node with the same identity and place only needs its row redrawn,
				// which is done by its index under the parent path. Inserts, removals and the rest
				// make the view reload the parent path's children instead.
				if (changedItem.Item2 == TreeViewAction.UpdateNode)
				{
					TreePath parentPath = new TreePath(fullParentPath);
					int indexForNode = GetIndexForNode(changedItem.Item1, parentPath);
					this.NodesChanged?.Invoke(this, new TreeModelEventArgs(parentPath, new int[1] { indexForNode }, new object[1] { changedItem.Item1 }));
				}
				else
				{
					this.StructureChanged?.Invoke(this, new TreePathEventArgs(new TreePath(fullParentPath)));
				}
			}
			// Raised once, after every per-node event of this reload has fired.
			this.ContentUpdated?.Invoke(this, EventArgs.Empty);
		}
		finally
		{
			// The release is awaited on the same scheduler, so the finally block does not finish
			// until the mutex is released.
			await Task.Factory.StartNew(delegate
			{
				serverContentReloadingMutex.ReleaseMutex();
			}, default(CancellationToken), Task.Factory.CreationOptions, _scheduler);
		}
	}

	private int GetIndexForNode(IdentifiableTreeNode node, TreePath parentPath)
	{
		return GetChildren(parentPath).OfType<IdentifiableTreeNode>().FindIndex(node);
	}

	/// <summary>
	/// Precondition: the node must be a FolderContentTreeNode, or the cast throws. It uses the
	/// node's Parent only when that parent's identifier matches the node's FolderIdentifier, and
	/// otherwise searches the tree, so stale parents of removed nodes are not trusted. An unknown
	/// folder ends the path.
	/// </summary>
	private IEnumerable<IdentifiableTreeNode> FullParentPath(IdentifiableTreeNode node)
	{
		FolderContentTreeNode folderContentNode = (FolderContentTreeNode)node;
		if (folderContentNode.FolderIdentifier == Guid.Empty)
		{
			return Array.Empty<IdentifiableTreeNode>();
		}
		IdentifiableTreeNode folderNode;
		if (!(node.Parent is FolderContentTreeNode parentFolder) || parentFolder.Identifier != folderContentNode.FolderIdentifier)
		{
			folderNode = FindNode(_currentNodes.Values, folderContentNode.FolderIdentifier);
		}
		else
		{
			folderNode = parentFolder;
		}
		if (folderNode == null)
		{
			return Array.Empty<IdentifiableTreeNode>();
		}
		List<IdentifiableTreeNode> path = new List<IdentifiableTreeNode> { folderNode };
		path.AddRange(FullParentPath(folderNode));
		return path;
	}

	/// <summary>
	/// Depth-first search that goes into ServerFolderTreeNode children only. It returns the first
	/// match or null.
	/// </summary>
	private static IdentifiableTreeNode FindNode(IEnumerable<IdentifiableTreeNode> nodeObjects, Guid identifier)
	{
		foreach (IdentifiableTreeNode nodeObject in nodeObjects)
		{
			if (nodeObject.Identifier == identifier)
			{
				return nodeObject;
			}
			if (nodeObject is ServerFolderTreeNode serverFolderTreeNode)
			{
				IdentifiableTreeNode found = FindNode(serverFolderTreeNode.ChildNodes, identifier);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Works on one folder level. Node types are mapped in a fixed order into allNodes, which
	/// becomes the level's new content. Each AddRange fully runs its lazy iterator, including the
	/// recursion into subfolders, so allNodes is complete before the removal check.
	/// </summary>
	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapObjectsToFolders(Func<SharedFlowServerObject, bool> includeServerObjects, bool includeMenuConfig, bool includeApplicationPackageConfig, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes)
	{
		Dictionary<Guid, IdentifiableTreeNode> allNodes = new Dictionary<Guid, IdentifiableTreeNode>();
		List<Tuple<IdentifiableTreeNode, TreeViewAction>> changes = new List<Tuple<IdentifiableTreeNode, TreeViewAction>>();
		changes.AddRange(MapApplicationPackageConfigurations(includeApplicationPackageConfig, parentIdentifier, currentNodes, allNodes));
		changes.AddRange(MapApplicationPackageFolders(includeServerObjects, includeMenuConfig, includeApplicationPackageConfig, parentIdentifier, currentNodes, allNodes));
		changes.AddRange(MapFolders(includeServerObjects, includeMenuConfig, includeApplicationPackageConfig, parentIdentifier, currentNodes, allNodes));
		changes.AddRange(MapServerObjects(includeServerObjects, parentIdentifier, currentNodes, allNodes));
		changes.AddRange(MapMenuConfigurations(includeMenuConfig, parentIdentifier, currentNodes, allNodes));
		List<IdentifiableTreeNode> removedNodes;
		lock (currentNodes)
		{
			// Any old node whose identifier is missing from the new set is reported as Remove. A
			// node rebuilt under the same identifier is not reported as removed, only as inserted.
			removedNodes = currentNodes.Values.Where((IdentifiableTreeNode n) => !allNodes.ContainsKey(n.Identifier)).ToList();
		}
		changes.AddRange(from n in removedNodes
			select new Tuple<IdentifiableTreeNode, TreeViewAction>(n, TreeViewAction.Remove));
		// The passed dictionary is replaced in place, so the caller's copy (_currentNodes at the
		// root, a folder's children below it) ends up holding exactly this level's nodes.
		currentNodes.Clear();
		foreach (KeyValuePair<Guid, IdentifiableTreeNode> item in allNodes)
		{
			currentNodes.Add(item);
		}
		return changes;
	}

	/// <summary>
	/// An old node is reused only if it has the requested type and passes the predicate. Otherwise
	/// null is returned and the caller builds a fresh node under the same identifier.
	/// </summary>
	private T GetNodeOrNull<T>(IDictionary<Guid, IdentifiableTreeNode> nodes, Guid identifier, Predicate<T> predicate) where T : IdentifiableTreeNode
	{
		if (nodes.TryGetValue(identifier, out IdentifiableTreeNode stored) && stored is T node && predicate(node))
		{
			return node;
		}
		return null;
	}

	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapMenuConfigurations(bool includeMenuConfig, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes, IDictionary<Guid, IdentifiableTreeNode> newNodeSet)
	{
		if (!includeMenuConfig)
		{
			yield break;
		}
		// Only menus filed directly in this folder are taken, in name order.
		IEnumerator<SharedFlowMenuConfiguration> enumerator = (from s in session.MenuConfigurationSession.MenuConfigurations
			where s.FolderIdentifier == parentIdentifier
			select s into m
			orderby m.Name
			select m).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SharedFlowMenuConfiguration menuObject = enumerator.Current;
				// Reuse needs both the same name and the same folder. After a rename, a new node
				// replaces the old one and is reported as Insert, while a reused node only gets
				// its title refreshed.
				ServerMenuTreeNode oldNode = GetNodeOrNull<ServerMenuTreeNode>(currentNodes, menuObject.Identifier, (ServerMenuTreeNode z) => z.Text == menuObject.Name && z.FolderIdentifier == menuObject.FolderIdentifier);
				ServerMenuTreeNode serverMenuTreeNode = oldNode ?? new ServerMenuTreeNode(menuObject.FolderIdentifier, menuObject.Identifier, menuObject.Name ?? string.Empty, menuObject.Title);
				// Add throws if an identifier is already in this level's set.
				newNodeSet.Add(serverMenuTreeNode.Identifier, serverMenuTreeNode);
				if (oldNode == null)
				{
					yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(serverMenuTreeNode, TreeViewAction.Insert);
				}
				else
				{
					oldNode.Update(menuObject.Title);
				}
			}
		}
		finally
		{
			enumerator?.Dispose();
		}
	}

	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapApplicationPackageConfigurations(bool includeApplicationPackageConfig, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes, IDictionary<Guid, IdentifiableTreeNode> newNodeSet)
	{
		if (!includeApplicationPackageConfig)
		{
			yield break;
		}
		// No package configurations loaded means no nodes of this kind at this level, so any
		// existing ones are reported as removed.
		if (session.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations == null)
		{
			yield break;
		}
		IEnumerator<SharedApplicationPackageBasic> enumerator = (from s in session.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations
			where s.FolderIdentifier == parentIdentifier
			select s).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SharedApplicationPackageBasic applicationPackageObject = enumerator.Current;
				// Only the folder matters for reuse, because the text is the fixed
				// PACKAGE_SETTING_NAME. Reused nodes produce no change entry.
				ServerApplicationPackageTreeNode oldNode = GetNodeOrNull<ServerApplicationPackageTreeNode>(currentNodes, applicationPackageObject.Identifier, (ServerApplicationPackageTreeNode z) => z.FolderIdentifier == applicationPackageObject.FolderIdentifier);
				ServerApplicationPackageTreeNode serverAppPackTreeNode = oldNode ?? new ServerApplicationPackageTreeNode(applicationPackageObject.FolderIdentifier, applicationPackageObject.Identifier, PACKAGE_SETTING_NAME);
				newNodeSet.Add(serverAppPackTreeNode.Identifier, serverAppPackTreeNode);
				if (oldNode == null)
				{
					yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(serverAppPackTreeNode, TreeViewAction.Insert);
				}
			}
		}
		finally
		{
			enumerator?.Dispose();
		}
	}

	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapApplicationPackageFolders(Func<SharedFlowServerObject, bool> includeServerObjects, bool includeMenuConfig, bool showApplicationPackageConfigs, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes, IDictionary<Guid, IdentifiableTreeNode> newNodeSet)
	{
		IEnumerable<SharedApplicationPackageFolder> packageFolders = session.ApplicationPackageConfigurationSession?.ApplicationPackageFolders.Where((SharedApplicationPackageFolder f) => f.ParentIdentifierOrEmptyGuid == parentIdentifier) ?? Enumerable.Empty<SharedApplicationPackageFolder>();
		foreach (SharedApplicationPackageFolder folder in packageFolders)
		{
			SharedFlowServerFolder serverFolder = folder;
			// Every existing node of this type is reused whatever changed, and only its text is
			// refreshed.
			ServerApplicationPackageFolderTreeNode oldNode = GetNodeOrNull<ServerApplicationPackageFolderTreeNode>(currentNodes, serverFolder.Identifier, (ServerApplicationPackageFolderTreeNode c) => true);
			if (oldNode != null)
			{
				oldNode.Text = serverFolder.Name;
			}
			ServerApplicationPackageFolderTreeNode serverAppPackFolderTreeNode = oldNode ?? new ServerApplicationPackageFolderTreeNode(serverFolder.ParentIdentifierOrEmptyGuid, serverFolder.Identifier, serverFolder.Name, folder.ApplicationPackageIdentifier, folder.Locked);
			// Children are mapped first into the folder node's own child dictionary, so their
			// changes come before the folder's own Insert.
			IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> childChanges = MapObjectsToFolders(includeServerObjects, includeMenuConfig, showApplicationPackageConfigs, serverAppPackFolderTreeNode.Identifier, serverAppPackFolderTreeNode.GetChildNodes());
			foreach (Tuple<IdentifiableTreeNode, TreeViewAction> item in childChanges)
			{
				yield return item;
			}
			newNodeSet.Add(serverAppPackFolderTreeNode.Identifier, serverAppPackFolderTreeNode);
			if (oldNode == null)
			{
				yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(serverAppPackFolderTreeNode, TreeViewAction.Insert);
			}
		}
	}

	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapServerObjects(Func<SharedFlowServerObject, bool> includeServerObjects, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes, IDictionary<Guid, IdentifiableTreeNode> newNodeSet)
	{
		// Picks objects in this folder that pass the caller's filter, in name order.
		foreach (SharedFlowServerObject serverObject in from s in session.WorkflowAdminSession.ServerObjects
			where s.MetaData.FolderIdentifier == parentIdentifier && includeServerObjects(s)
			orderby s.MetaData.Name
			select s)
		{
			// Reuse requires name, type and folder all unchanged. A move or rename therefore shows
			// up as a new node inserted under the same identifier.
			ServerObjectTreeNode oldNode = GetNodeOrNull<ServerObjectTreeNode>(currentNodes, serverObject.Identifier, (ServerObjectTreeNode z) => z.Text == serverObject.MetaData.Name && z.Type == serverObject.MetaData.Type && z.FolderIdentifier == serverObject.MetaData.FolderIdentifier);
			// The ApplicationName value is split on ';' and only odd positions with text are kept.
			// For example, "a;X;b;Y" gives {"X", "Y"}. If the key is missing, the set is null.
			ServerObjectTreeNode serverObjectTreeNode = oldNode ?? new ServerObjectTreeNode(serverObject.MetaData.Type, serverObject.MetaData.FolderIdentifier, serverObject.Identifier, serverObject.MetaData.Name, serverObject.MetaData.ApplicationMetaData.TryGetValue("ApplicationName", out string applicationNames) ? applicationNames.Split(new char[1] { ';' }).Where((string name, int index) => index % 2 == 1 && !string.IsNullOrWhiteSpace(name)).ToHashSet() : null);
			SharedFlowServerObjectVersion latestVersionOrNull = session.WorkflowAdminSession.GetLatestVersionOrNull(serverObject.Identifier);
			// Without a latest version the error flags fall back to the enum's default value.
			ServerObjectVersionError errorFlags = ((latestVersionOrNull != null) ? latestVersionOrNull.Errors : default(ServerObjectVersionError));
			// Update runs on new and reused nodes alike. Its result only matters for reused ones,
			// where it decides between UpdateNode and no entry.
			bool changed = serverObjectTreeNode.Update(serverObject, session.FlowSession.Login, errorFlags);
			newNodeSet.Add(serverObjectTreeNode.Identifier, serverObjectTreeNode);
			if (oldNode == null)
			{
				yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(serverObjectTreeNode, TreeViewAction.Insert);
			}
			else
			{
				if (!changed)
				{
					continue;
				}
				yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(oldNode, TreeViewAction.UpdateNode);
			}
		}
	}

	private IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> MapFolders(Func<SharedFlowServerObject, bool> includeServerObjects, bool includeMenuConfig, bool showApplicationPackageConfigs, Guid parentIdentifier, IDictionary<Guid, IdentifiableTreeNode> currentNodes, IDictionary<Guid, IdentifiableTreeNode> newNodeSet)
	{
		IEnumerable<SharedApplicationPackageFolder> appFolder = session.ApplicationPackageConfigurationSession.ApplicationPackageFolders;
		// Server folders that are also listed as application package folders are skipped, since
		// MapApplicationPackageFolders already gives them nodes. Ordering by IsSubscribed puts
		// plain folders (false) before subscriptions, each group sorted by name.
		List<SharedFlowServerFolder> folders = (from n in session.WorkflowAdminSession.ServerFolders.Where((SharedFlowServerFolder f) => f.ParentIdentifierOrEmptyGuid == parentIdentifier).Where((SharedFlowServerFolder x) => appFolder.All((SharedApplicationPackageFolder f) => x.Identifier != f.FolderIdentifier))
			orderby n.IsSubscribed, n.Name
			select n).ToList();
		foreach (SharedFlowServerFolder folder in folders)
		{
			ServerFolderTreeNode oldNode;
			ServerFolderTreeNode serverFolderTreeNode;
			if (folder.IsSubscribed)
			{
				// A subscription counts as latest when its identifier is not among those with an
				// update. When that flag or the name changes, the node is rebuilt and reported as
				// Insert.
				bool subscriptionIsLatest = !session.WorkflowAdminSession.SubscriptionFolderIdentifiersWithUpdate.Contains(folder.Identifier);
				oldNode = GetNodeOrNull<SubscriptionTreeNode>(currentNodes, folder.Identifier, (SubscriptionTreeNode z) => z.Text == folder.Name && z.IsLatestVersion == subscriptionIsLatest);
				serverFolderTreeNode = oldNode ?? new SubscriptionTreeNode(folder.ParentIdentifierOrEmptyGuid, folder.Identifier, folder.Name, subscriptionIsLatest);
			}
			else
			{
				// Plain folders are always reused, and only their text is refreshed.
				oldNode = GetNodeOrNull<ServerFolderTreeNode>(currentNodes, folder.Identifier, (ServerFolderTreeNode _) => true);
				if (oldNode != null)
				{
					oldNode.Text = folder.Name;
				}
				serverFolderTreeNode = oldNode ?? new ServerFolderTreeNode(folder.ParentIdentifierOrEmptyGuid, folder.Identifier, folder.Name);
			}
			IEnumerable<Tuple<IdentifiableTreeNode, TreeViewAction>> childChanges = MapObjectsToFolders(includeServerObjects, includeMenuConfig, showApplicationPackageConfigs, serverFolderTreeNode.Identifier, serverFolderTreeNode.GetChildNodes());
			foreach (Tuple<IdentifiableTreeNode, TreeViewAction> item in childChanges)
			{
				yield return item;
			}
			newNodeSet.Add(serverFolderTreeNode.Identifier, serverFolderTreeNode);
			if (oldNode == null)
			{
				yield return new Tuple<IdentifiableTreeNode, TreeViewAction>(serverFolderTreeNode, TreeViewAction.Insert);
			}
		}
	}

	/// <summary>
	/// An empty path means the root level. Otherwise children exist only under a
	/// ServerFolderTreeNode, and any other node gives null.
	/// </summary>
	public IEnumerable GetChildren(TreePath treePath)
	{
		if (treePath.IsEmpty())
		{
			return NodeObjects;
		}
		return (treePath.LastNode as ServerFolderTreeNode)?.ChildNodes;
	}

	/// <summary>
	/// Objects, menus and package settings are the leaf types; every other node can be expanded.
	/// </summary>
	public bool IsLeaf(TreePath treePath)
	{
		if (!(treePath.LastNode is ServerObjectTreeNode) && !(treePath.LastNode is ServerMenuTreeNode))
		{
			return treePath.LastNode is ServerApplicationPackageTreeNode;
		}
		return true;
	}

	public event EventHandler<TreeModelEventArgs> NodesChanged;

	public event EventHandler<TreeModelEventArgs> NodesInserted;

	public event EventHandler<TreeModelEventArgs> NodesRemoved;

	public event EventHandler<TreePathEventArgs> StructureChanged;

	public event EventHandler<EventArgs> ContentUpdated;

	/// <summary>
	/// Drops every root node, and with them the tree, then tells the view to reload from the root.
	/// </summary>
	public void Unload()
	{
		_currentNodes.Clear();
		this.StructureChanged?.Invoke(this, new TreeModelEventArgs(TreePath.Empty, Array.Empty<object>()));
	}

	/// <summary>
	/// Flattens the whole tree, then points each FolderContentTreeNode at the node whose identifier
	/// is its FolderIdentifier. Root entries, filed under Guid.Empty, find no such node and get a
	/// null Parent.
	/// </summary>
	private static void SetParents(IDictionary<Guid, IdentifiableTreeNode> nodes)
	{
		Dictionary<Guid, IdentifiableTreeNode> flatNodes = new Dictionary<Guid, IdentifiableTreeNode>();
		AddNodesToFlatList(flatNodes, nodes);
		foreach (KeyValuePair<Guid, IdentifiableTreeNode> item in flatNodes)
		{
			if (item.Value is FolderContentTreeNode folderContentTreeNode)
			{
				IdentifiableTreeNode parentNode;
				item.Value.Parent = (flatNodes.TryGetValue(folderContentTreeNode.FolderIdentifier, out parentNode) ? parentNode : null);
			}
		}
	}

	/// <summary>
	/// Walks down through ServerFolderTreeNode children. Add throws if the same identifier appears
	/// at two places in the tree.
	/// </summary>
	private static void AddNodesToFlatList(IDictionary<Guid, IdentifiableTreeNode> flatNodes, IDictionary<Guid, IdentifiableTreeNode> nodes)
	{
		foreach (KeyValuePair<Guid, IdentifiableTreeNode> node in nodes)
		{
			flatNodes.Add(node);
			if (node.Value is ServerFolderTreeNode serverFolderTreeNode)
			{
				AddNodesToFlatList(flatNodes, serverFolderTreeNode.GetChildNodes());
			}
		}
	}
}

/*
 * Supplies a tree view with a lazily loaded tree of API nodes and their operations. Root entries
 * come from the roots passed in. When a node is expanded, GetChildren wraps each child node and
 * operation in a TagNode. If a metadata service client is present, it first fetches any missing
 * children or operations inside a progress operation. Fetched lists are stored back on the node,
 * so later expansions reuse them. TagNode keeps the underlying object in Tag and picks its icon
 * from that object's type, and IsLeaf treats only operations as leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Controls.Forms;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.UI
{
	internal class MethodTreeModel : ITreeModel
	{
		private readonly IEnumerable<ApiTreeNode> roots;
		private readonly IIconService iconServiceOrNull;

		private readonly IWcfClient<IApiConnectorMetadataService> connectorMetadataService;
		private readonly Dictionary<string, string> connectorConfiguration;
		/// <summary>
		/// Not readonly because GetChildren creates a progress form here on first need when none
		/// was passed in, then reuses it for later loads.
		/// </summary>
		private IOperationProgressInfo operationProgressInfo;
		private readonly string connectorName;

		public MethodTreeModel(IEnumerable<ApiTreeNode> roots, IIconService iconServiceOrNull, IWcfClient<IApiConnectorMetadataService> connectorMetadataService,
			Dictionary<string, string> connectorConfiguration, IOperationProgressInfo operationProgressInfo, string connectorName)
		{
			this.roots = roots;
			this.iconServiceOrNull = iconServiceOrNull;
			this.connectorMetadataService = connectorMetadataService;
			this.connectorConfiguration = connectorConfiguration;
			this.operationProgressInfo = operationProgressInfo;
			this.connectorName = connectorName;
		}

		public event EventHandler<TreeModelEventArgs> NodesChanged;

		public event EventHandler<TreeModelEventArgs> NodesInserted;

		public event EventHandler<TreeModelEventArgs> NodesRemoved;

		public event EventHandler<TreePathEventArgs> StructureChanged;

		public event EventHandler<EventArgs> CachedDataReceived;

		/// <summary>
		/// Read each time a request is built, so a change takes effect on the next node that still
		/// needs loading.
		/// </summary>
		public bool RequestNonCachedDataFromMetadataService { get; set; }

		public IEnumerable GetChildren(TreePath treePath)
		{
			// A null last node means the root level is asked for; each root is wrapped with its
			// own display name and description as tooltip.
			if (treePath.LastNode == null)
				foreach (var rt in roots)
					yield return new TagNode(rt.DisplayName, iconServiceOrNull, rt.Description) { Tag = rt };
			else
			{
				// If the tag is not an ApiTreeNode, the as-cast yields null and no children are
				// returned.
				var node = (treePath.LastNode as TagNode).Tag as ApiTreeNode;

				if (node == null)
					yield break;

				if (connectorMetadataService != null)
				{
					// Loading happens only while a list is still null; an empty list counts as
					// loaded and is never requested again.
					if (node.ChildNodes == null || node.Operations == null)
					{
						// load child nodes or operations from service
						if (operationProgressInfo == null)
							operationProgressInfo = new OperationProgressInfoForm { Icon = Form.ActiveForm?.Icon };

						// Both requests share one progress operation, and only the list that is
						// still null is requested; the delegate's null return carries no result.
						operationProgressInfo.Run(() =>
						{
							if (node.ChildNodes == null)
							{
								operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Requesting children of " + node.DisplayName);
								operationProgressInfo.AutoIncreaseProgress(85, 250);
								var request = new GetChildNodesRequest
								{
									ApiTreeNode = node,
									NonCachedDataRequired = RequestNonCachedDataFromMetadataService,
									Configuration = connectorConfiguration,
									ConnectorName = connectorName
								};
								var response = connectorMetadataService.Call(service => service.GetChildNodes(request));
								// Raised once per response that reports cached data, so one
								// expansion that loads both lists can raise it twice.
								if (response.AnyDataCached)
									CachedDataReceived?.Invoke(this, EventArgs.Empty);

								operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Children of " + node.DisplayName + " loaded");
								// Copied into a new list that the node then holds as its own.
								node.ChildNodes = new List<ApiTreeNode>(response.ApiTreeNodes);
							}

							if (node.Operations == null)
							{
								operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Requesting operations of " + node.DisplayName);
								operationProgressInfo.AutoIncreaseProgress(90, 210);
								var request = new GetOperationsRequest
								{
									ApiTreeNode = node,
									NonCachedDataRequired = RequestNonCachedDataFromMetadataService,
									Configuration = connectorConfiguration,
									ConnectorName = connectorName
								};
								var response = connectorMetadataService.Call(service => service.GetOperations(request));
								if (response.AnyDataCached)
									CachedDataReceived?.Invoke(this, EventArgs.Empty);

								// Triggers are appended after the plain operations; since they go
								// into the operation list, IsLeaf also treats them as leaves.
								node.Operations = new List<OperationDescription>(response.Operations);
								if (response.Triggers != null)
									foreach (var trigger in response.Triggers)
										node.Operations.Add(trigger);
							}

							return null;
						},
						null, _ => false);
					}

					// Checked again because the lists can still be null after the loading step if
					// it did not assign them.
					if (node.ChildNodes != null)
					{
						foreach (var childNode in node.ChildNodes)
							yield return new TagNode(childNode.DisplayName, iconServiceOrNull, childNode.Description) { Tag = childNode };
					}

					// Stops an attached debugger when operations are still missing after loading;
					// without a debugger this has no effect.
					if (node.Operations == null && Debugger.IsAttached)
						Debugger.Break();

					if (node.Operations != null)
					{
						foreach (var operation in node.Operations)
							yield return new TagNode(operation.DisplayName, iconServiceOrNull, operation.Description) { Tag = operation };
					}
				}
				else
				{
					// Without a service client, both lists must already be set on the node,
					// because they are enumerated with no null check.
					foreach (var childNode in node.ChildNodes)
						yield return new TagNode(childNode.DisplayName, iconServiceOrNull, childNode.Description) { Tag = childNode };

					foreach (var operation in node.Operations)
						yield return new TagNode(operation.DisplayName, iconServiceOrNull, operation.Description) { Tag = operation };
				}
			}
		}

		/// <summary>
		/// Only operation tags, triggers included, are leaves; any other tag can be expanded.
		/// </summary>
		public bool IsLeaf(TreePath treePath)
		{
			return (treePath.LastNode as TagNode).Tag is OperationDescription;
		}

		/// <summary>
		/// Tree node that carries the domain object in Tag, with a tooltip and an icon chosen from
		/// that object's type.
		/// </summary>
		public class TagNode : Node, IToolTipNode
		{
			private readonly IIconService iconServiceOrNull;

			public TagNode(string text, IIconService iconServiceOrNull, string tooltip = null)
				: base(text)
			{
				this.iconServiceOrNull = iconServiceOrNull;
				ToolTip = tooltip;
			}

			public object Tag;

			/// <summary>
			/// Triggers are tested before operations because they are stored as operations and
			/// would otherwise get the method icon. Each type falls back to its own default icon
			/// when its icon name is blank, no icon service exists, or the lookup returns null; for
			/// example, an operation with Icon "" shows Resources.method.
			/// </summary>
			public Image Icon
			{
				get
				{
					var trigger = Tag as TriggerDescription;
					if (trigger != null)
					{
						return string.IsNullOrWhiteSpace(trigger.Icon)
							? Resources.Event_16x
							: (iconServiceOrNull?.GetIcon(trigger.Icon) ?? Resources.Event_16x);
					}

					var errorNode = Tag as ErrorNode;
					if (errorNode != null)
					{
						return string.IsNullOrWhiteSpace(errorNode.Icon)
							? Resources.FolderError_16x
							: (iconServiceOrNull?.GetIcon(errorNode.Icon) ?? Resources.FolderError_16x);
					}
					
					var operation = Tag as OperationDescription;
					if (operation != null)
					{
						return string.IsNullOrWhiteSpace(operation.Icon)
							? Resources.method
							: (iconServiceOrNull?.GetIcon(operation.Icon) ?? Resources.method);
					}
					
					// ApiTreeNodes and any other tag fall back to the folder icon when the icon
					// name is blank or the lookup fails.
					var apiTreeNode = Tag as ApiTreeNode;
					if (!string.IsNullOrWhiteSpace(apiTreeNode?.Icon))
					{
						var icon = iconServiceOrNull?.GetIcon(apiTreeNode.Icon);
						if (icon != null)
							return icon;
					}

					return Resources.Folder_16x;
				}
			}

			public string ToolTip { get; }
		}
	}
}

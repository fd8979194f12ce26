/*
 * Converts between a WsClass and the rows of a WsTreeGrid. Showing clears the grid and adds a row
 * per field, recursing into class fields that are not simple content; reading rebuilds each
 * class's field list from the rows in grid order. Rows hold the very field objects they were built
 * from, so values edited through the rows are already on those fields when reading puts them back.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Controls.GridControls.TreeGridControl;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid {
	internal class TreeGridClassPresenter {
		private readonly WsTreeGrid treeGrid;

		public TreeGridClassPresenter(WsTreeGrid wsTreeGrid) {
			treeGrid = wsTreeGrid;
		}

		public void ShowWsClassOnTree(WsClass wsClass) {
			if (wsClass == null) {
				return;
			}
			treeGrid.Nodes.Clear();
			foreach (WsField wsField in wsClass.WsFields) {
				AddWsField(treeGrid.Nodes, wsField);
			}
		}

		public void ReadWsClassFromTree(WsClass wsClass) {
			if (wsClass == null) {
				return;
			}
			ReadWsClassFromTree(treeGrid.Nodes, wsClass);
		}

		/// <summary>
		/// Fields of any other element kind get no row.
		/// </summary>
		private static void AddWsField(ICollection<TreeGridNode> nodeCollection, WsElement field) {
			if (field is WsFieldType) {
				AddFieldType(nodeCollection, field as WsFieldType);
			} else if (field is WsFieldClass) {
				AddFieldClass(nodeCollection, field as WsFieldClass);		
			}
		}

		private static void AddFieldType(ICollection<TreeGridNode> nodeCollection, WsFieldType fieldType) {
			WsFieldTypeNode node = new WsFieldTypeNode(fieldType);
			// FillCells requires exactly two cells, and it is called only once the node is in the
			// collection.
			nodeCollection.Add(node);
			node.FillCells();
		}

		private static void AddFieldClass(ICollection<TreeGridNode> nodeCollection, WsFieldClass fieldClass) {
			WsFieldClassNode classNode = new WsFieldClassNode(fieldClass);
			nodeCollection.Add(classNode);
			classNode.FillCells();
			// A simple-content class shows as a single value row with no children.
			if (fieldClass.WsClass.IsSimpleContent) {
				return;
			}
			AddWsChildren(classNode.Nodes, fieldClass.WsClass.WsFields);
		}

		private static void AddWsChildren(ICollection<TreeGridNode> nodeCollection, IEnumerable<WsField> wsFields) {
			wsFields.ToList().ForEach(p => AddWsField(nodeCollection, p));
		}

		private static void ReadWsClassFromTree(IEnumerable<TreeGridNode> nodeCollection, WsClass wsClass) {
			// The list is cleared first, so only fields that have a row come back.
			wsClass.WsFields.Clear();
			foreach (TreeGridNode node in nodeCollection) {
				if (node is WsFieldTypeNode) {
					wsClass.WsFields.Add((node as WsFieldTypeNode).WsField);
				} else if (node is WsFieldClassNode) {
					ReadFieldClass(node as WsFieldClassNode, wsClass);
				}
			}
		}

		private static void ReadFieldClass(WsFieldClassNode classNode, WsClass wsClass) {
			wsClass.WsFields.Add(classNode.ClassField);
			// A simple-content class has no child rows, so its fields are left as they are rather
			// than cleared.
			if (classNode.ClassField.WsClass.IsSimpleContent) {
				return;
			}
			ReadWsClassFromTree(classNode.Nodes, classNode.ClassField.WsClass);
		}
	}
}

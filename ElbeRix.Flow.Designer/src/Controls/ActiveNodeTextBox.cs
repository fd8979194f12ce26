/*
 * Shows tree node labels in which one node, the one whose identifier matches ActiveIdentifier, is
 * drawn bold, and server application package nodes use smaller fonts. MeasureSize, HasCustomFont
 * and GetCustomFont share the IsActive test, so a node's measured size and drawn font are decided
 * by the same rule. CreateEditor returns a disabled text box for package nodes and locked package
 * folders, so their labels cannot be edited in place.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model.Nodes;
using System;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Controls
{
    internal class ActiveNodeTextBox : NodeTextBox
    {
        private static readonly Font ActiveFont = new Font("Segoe UI", 9.25f, FontStyle.Bold, GraphicsUnit.Point);
        private static readonly Font ActiveFontPS = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point);
        private static readonly Font FontPS = new Font("Segoe UI", 7.25f, FontStyle.Regular, GraphicsUnit.Point);
        public Guid ActiveIdentifier { get; set; }
        /// <summary>
        /// The active node is measured with ActiveFont set on the context; every other node uses
        /// the base measurement.
        /// </summary>
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            var idNode = node.Tag as IdentifiableTreeNode;
            if (IsActive(idNode))
            {
                context.Font = ActiveFont;
                return GetLabelSize(node, context);
            }
            return base.MeasureSize(node, context);
        }

        protected override System.Windows.Forms.Control CreateEditor(TreeNodeAdv node)
        {
            if (node?.Tag is ServerApplicationPackageTreeNode || (node?.Tag is ServerApplicationPackageFolderTreeNode folder && folder.Locked))
            {
                var textbox = CreateTextBox();
                textbox.TextAlign = TextAlign;
                textbox.Text = GetLabel(node);
                textbox.Enabled = false;
                return textbox;
            }
            return base.CreateEditor(node);
        }

        protected override bool HasCustomFont(TreeNodeAdv node)
        {
            return node?.Tag is ServerApplicationPackageTreeNode || IsActive(node?.Tag as IdentifiableTreeNode);
        }

        /// <summary>
        /// Package nodes get 8.25pt bold when active and 7.25pt regular otherwise. Other active
        /// nodes get 9.25pt bold, and all remaining nodes get the control's Font.
        /// </summary>
        protected override Font GetCustomFont(TreeNodeAdv node)
        {

            if (node?.Tag is ServerApplicationPackageTreeNode)
            {
                if (IsActive(node?.Tag as IdentifiableTreeNode))
                    return ActiveFontPS;
                return FontPS;
            }

            if (IsActive(node?.Tag as IdentifiableTreeNode))
            {
                return ActiveFont;
            }
            return Font;
        }

        /// <summary>
        /// Requiring ActiveIdentifier to differ from Guid.Empty means no node is active while it is
        /// unset, even a node whose Identifier is also empty.
        /// </summary>
        private bool IsActive(IdentifiableTreeNode idNode)
        {
            return idNode != null && idNode.Identifier == ActiveIdentifier && ActiveIdentifier != Guid.Empty;
        }
    }
}

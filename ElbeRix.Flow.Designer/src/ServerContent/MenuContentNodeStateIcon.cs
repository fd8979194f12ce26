/*
 * Chooses the leading icon for menu tree rows. Categories get a blank placeholder, and nodes with
 * an image string get a 32-pixel rendered icon that is cached per string. Anything else uses the
 * base state icon.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.IconPicker;
using ElbeRix.Flow.Designer.Model.Nodes;
using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// The icon drawn on every node.
    /// Categories doesn't have one and custom workflows can have one that is set by the user
    /// </summary>
    public class MenuContentNodeStateIcon : NodeStateIcon
    {
        private readonly Image emptyImage;
        /// <summary>
        /// Keyed by image string. Entries are never removed, so each distinct string is rendered
        /// only once for the life of the control.
        /// </summary>
        private readonly Dictionary<string, Image> cachedImageStringIcons;

        public MenuContentNodeStateIcon()
        {
            // Category rows receive this transparent 1 by 1 bitmap, so they show no visible icon.
            emptyImage = MakeTransparent(new Bitmap(1, 1));
            cachedImageStringIcons = new Dictionary<string, Image>();
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is MenuCategoryNode)
            {
                return emptyImage;
            }

            if (node.Tag is IImageStringNode menuNode)
            {
                // On a cache miss, the assignment expression both stores and returns the rendered
                // icon, and nodes with the same string share that one image.
                return cachedImageStringIcons.ContainsKey(menuNode.ImageString)
                    ? cachedImageStringIcons[menuNode.ImageString]
                    : cachedImageStringIcons[menuNode.ImageString] = IconComposition.IconPreviewRenderer.Render(menuNode.ImageString, 32);
            }

            return base.GetIcon(node);
        }
    }
}

/*
 * Finds the on-screen point of a tree node's row by rebuilding row positions instead of asking the
 * tree control for them. It walks every node depth-first from the root's children and records each
 * node's depth. Row rectangles are stacked downward, and hidden nodes add no height. Each row's
 * rectangle is cached. The horizontal scroll offset and the vertical scroll bar's offset are then
 * removed, and the result is converted to screen coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Aga.Controls.Tree;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
    internal class FindNodePositioner
    {
        private readonly TreeViewAdv _treeView;
        /// <summary>
        /// Row rectangles in depth-first order. They are filled up to the highest index requested
        /// so far and never cleared, so an instance reflects the tree as it was when each row was
        /// first measured.
        /// </summary>
        private readonly List<Rectangle> _rowCache;
        private readonly int _rowHeight;
        

        public FindNodePositioner(TreeViewAdv treeView, int rowHeight)
        {
            _rowCache = new List<Rectangle>();
            _treeView = treeView;
            _rowHeight = rowHeight;
        }

        /// <summary>
        /// Example: a row at Y 100, with the vertical scroll bar at 2 and RowHeight 20, maps to
        /// client Y 60 before the screen conversion.
        /// </summary>
        public Point GetPoint(TreeNodeAdv node)
        {
            var bounds = GetRowBounds(node);
            var scrollBar = _treeView.Controls.OfType<VScrollBar>().FirstOrDefault();
            return _treeView.PointToScreen(new Point(bounds.X - _treeView.HorizontalScrollPosition, bounds.Y - (scrollBar?.Value ?? 0) * _treeView.RowHeight));
        }

        private Rectangle GetRowBounds(TreeNodeAdv node)
        {
            var descriptors = AllNodes.ToList();
            // FindIndex gives -1 for a node that is not in the tree, and -1 is below any cache
            // count, so the branch below returns Rectangle.Empty.
            var index = descriptors.FindIndex(i => i.Key == node);

            if (index < _rowCache.Count)
            {
                return index >= 0 && index < _rowCache.Count ? _rowCache[index] : Rectangle.Empty;
            }

            var lastRowNumber = _rowCache.Count;
            // Measuring resumes from the bottom of the last cached row, so no row is measured
            // twice.
            var y = lastRowNumber > 0 ? _rowCache[lastRowNumber - 1].Bottom : 0;
            for (var rowNumber = lastRowNumber; rowNumber <= index; ++rowNumber)
            {
                var rowHeight = GetRowHeight(rowNumber, descriptors);
                var rowDepth = descriptors[index].Value;

                // X is the depth times the tree's Indent plus its left margin; for example, depth
                // 1 with Indent 19 and margin 0 gives 19.
                _rowCache.Add(new Rectangle(rowDepth * _treeView.Indent + _treeView.Margin.Left, y, 0, rowHeight));

                y += rowHeight;
            }

            // After the loop the requested row is the last one cached, so its rectangle is
            // returned.
            return index < _rowCache.Count - 1 ? Rectangle.Empty : (index >= 0 && index < _rowCache.Count ? _rowCache[index] : Rectangle.Empty);
        }

        private IEnumerable<KeyValuePair<TreeNodeAdv, int>> AllNodes
        {
            get
            {
                var root = _treeView.Root;

                // Top-level children are depth 0, and the root itself never counts as a row.
                foreach (var item in root.Children.SelectMany(c => GetChildren(c, 0)))
                {
                    yield return item;
                }
            }
        }

        private IEnumerable<KeyValuePair<TreeNodeAdv, int>> GetChildren(TreeNodeAdv node, int depth)
        {
            yield return new KeyValuePair<TreeNodeAdv, int>(node, depth);

            foreach (var item in node.Children.SelectMany(c => GetChildren(c, depth + 1)))
            {
                yield return item;
            }
        }

        private int GetRowHeight(int rowNo, IReadOnlyList<KeyValuePair<TreeNodeAdv, int>> nodes)
        {
            // A hidden node counts as zero height, so the rows after it move up; an index past the
            // list also yields 0.
            return rowNo >= nodes.Count || nodes[rowNo].Key.IsHidden ? 0 : _rowHeight;
        }
    }
}

/*
 * Decides which item kinds each card segment may accept. Each segment gets a predicate bound to
 * this layout, so a rule can read the state of other segments at call time. Together, the left and
 * top rules let an image land in exactly one of the two segments.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Card
{
    /// <summary>
    /// Describes a Task/Confirmation card layout
    /// </summary>
    /// <code>
    /// |--------------------------|
    /// | L | TopSegment           |
    /// | E |----|-------|--------|
    /// | F | C  |       |        |
    /// | T |    | CENTER|  RIGHT |
    /// |   |    |       |        |
    /// |--------------------------|
    /// </code>
    internal class CardLayout
    {
        /// <summary>
        /// All four segments are built once in the constructor, and each segment's accept rule is
        /// one of the predicates below.
        /// </summary>
        private readonly LayoutSegment _topSegment;
        private readonly LayoutSegment _leftSegment;
        private readonly LayoutSegment _centerSegment;
        private readonly LayoutSegment _rightSegment;

        /// <summary>
        /// The predicates are instance methods, so they reach the other segments through this at
        /// call time, whatever the field initialization order.
        /// </summary>
        public CardLayout()
        {
            _leftSegment = new LayoutSegment(LayoutDirection.Vertical, LeftSegmentCanAccept);
            _topSegment = new LayoutSegment(LayoutDirection.Horizontal, TopSegmentCanAccept);
            _centerSegment = new LayoutSegment(LayoutDirection.Vertical, CenterSegmentCanAccept);
            _rightSegment = new LayoutSegment(LayoutDirection.Vertical, RightSegmentCanAccept);
        }

        /// <summary>
        /// Icons go left only when the left segment is empty. Other kinds are refused.
        /// </summary>
        private bool LeftSegmentCanAccept(LayoutItemKind itemKind)
        {
            switch (itemKind)
            {
                // An image also needs an empty top segment, since the top segment takes images
                // too.
                case LayoutItemKind.Image:
                    return _leftSegment.IsEmpty && _topSegment.IsEmpty;
                case LayoutItemKind.Icon:
                    return _leftSegment.IsEmpty;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts only an image, only into an empty top segment, and only while the left segment
        /// holds no image.
        /// </summary>
        private bool TopSegmentCanAccept(LayoutItemKind itemKind)
        {
            return _topSegment.IsEmpty && !_leftSegment.Contains(LayoutItemKind.Image) && itemKind == LayoutItemKind.Image;
        }

        /// <summary>
        /// The enum's zero value and chips are accepted without any state check.
        /// </summary>
        private bool CenterSegmentCanAccept(LayoutItemKind itemKind)
        {
            switch (itemKind)
            {
                case default(LayoutItemKind):
                case LayoutItemKind.Chip:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Icons are always accepted. Kinds other than the zero value and icons are refused.
        /// </summary>
        private bool RightSegmentCanAccept(LayoutItemKind itemKind)
        {
            switch (itemKind)
            {
                case LayoutItemKind.Icon:
                    return true;
                // The zero-value kind is accepted only while the right segment does not already
                // contain one.
                case default(LayoutItemKind):
                    return !_rightSegment.Contains(itemKind);
                default:
                    return false;
            }
        }
    }
}

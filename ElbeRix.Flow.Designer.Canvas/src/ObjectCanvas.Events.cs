/*
 * Declares the argument types and events through which the canvas reports user actions, plus three
 * methods that let other code raise some of these events. Several argument objects are two-way:
 * the input handlers create them with defaults, raise the event, then read back what the handler
 * set (CanMove, CanConnectArrow, CanMoveNS/CanMoveWE, Direction, Cancel). They store the result or
 * use it to allow or block the action. StatefulEventArgs carries the canvas's current mode so
 * handlers can respond differently while an arrow is being drawn or moved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using ElbeRix.Flow.Designer.Canvas.Items;
namespace ElbeRix.Flow.Designer.Canvas
{
    public partial class ObjectCanvas
    {
        /// <summary>Arguments that carry what the canvas was doing when the event happened.</summary>
        public class StatefulEventArgs : EventArgs
        {
            /// <summary>
            /// Filled from the EventState property in the input code, where an arrow being drawn
            /// yields HasArrow whatever the canvas state is; otherwise the value follows the canvas
            /// state.
            /// </summary>
            public enum EventStates
            {
                Normal,
                HasArrow,
                Moving,
                RetargetingArrow,
                ChangingArrowRoute,
                BezierAdjusting
            }
            /// <summary>
            /// When an arrow end is dropped on an item, this holds the mode captured before the
            /// canvas was reset, such as RetargetingArrow when the start end was dragged.
            /// </summary>
            public EventStates EventState { get; set; }
            /// <summary>The arrow being drawn or retargeted, if any.</summary>
            public ArrowItem Arrow { get; set; }
        }

        public class ItemDoubleClickedEventArgs : EventArgs
        {
            public BoundedItem Item { get; set; }
        }

        public class ArrowAttachmentDoubleClickedEventArgs : EventArgs
        {
            public ArrowAttachment Attachment { get; set; }
        }

        public class ArrowChangedEventArgs : EventArgs
        {
            public ArrowItem Arrow { get; set; }
        }

        /// <summary>
        /// Carries the same data as its base; the separate type gives ArrowModified its own
        /// signature, distinct from ArrowCreated.
        /// </summary>
        public class ArrowModifiedEventArgs : ArrowChangedEventArgs
        {
        }

        public class ArrowEventArgs : ArrowChangedEventArgs
        {
            /// <summary>
            /// Index of the hovered segment as found by the arrow's hit test, or -1 when none was
            /// hit; ArrowLeave receives the segment that was hovered before.
            /// </summary>
            public int Segment { get; set; }
            /// <summary>Set by the handler: whether the hovered segment may be dragged up/down or left/right.</summary>
            public bool CanMoveNS { get; set; }
            /// <summary>
            /// Both flags start false for every hover and are kept by the canvas until the next
            /// hover change, so an inner segment can be dragged only if an ArrowEnter handler
            /// allowed that direction.
            /// </summary>
            public bool CanMoveWE { get; set; }
        }

        /// <summary>
        /// The canvas presets Direction from the segment's orientation (a horizontal segment gives
        /// NS); a handler may change it or set Cancel, and the drag then follows the returned
        /// direction.
        /// </summary>
        public class BeforeArrowSegmentMoveEventArgs : CancelEventArgs
        {
            public enum Directions
            {
                NS,
                WE
            }
            public ArrowItem Arrow { get; set; }
            public Directions Direction { get; set; }
        }

        public class CanvasItemsAddedEventArgs : EventArgs
        {
            public IEnumerable<CanvasItem> CanvasItems { get; set; }
        }

        public class CanvasItemRemovedEventArgs : EventArgs
        {
            public CanvasItem CanvasItem { get; set; }
        }

        public class BeforeItemDeleteEventArgs : CancelEventArgs
        {
            public CanvasItem Item { get; set; }
            /// <summary>
            /// Argument type shared by BeforeItemDelete and AfterItemDelete.
            /// </summary>
            public IEnumerable<CanvasItem> ItemsToBeRemoved { get; set; }
        }

        public class CanvasItemReplaceVersionDependencyEventArgs : EventArgs
        {
            public CanvasItem Item { get; set; }
            /// <summary>
            /// Version identifiers passed through unchanged from OnReplaceVersionDependency.
            /// </summary>
            public Guid OldVersion { get; set; }
            public Guid NewVersion { get; set; }
        }

        public class ChangesUndoneEventArgs : EventArgs
        {
            /// <summary>
            /// Typed as object, so the canvas places no requirement on what identifies a revision.
            /// </summary>
            public object RevisionIdentifier { get; set; }
        }

        public class BeforeUndoEventArgs : CancelEventArgs
        {
            public object RevisionIdentifier { get; set; }
        }

        public class ItemContextMenuEventArgs : EventArgs
        {
            /// <summary>
            /// Filled from the mouse event's location, so it is in control client pixels, not
            /// workspace units.
            /// </summary>
            public CanvasItem Item { get; set; }
            /// <summary>Position of the click on the canvas (the menus convert it to the screen).</summary>
            public Point Location { get; set; }
        }

        public class CanvasContextMenuEventArgs : StatefulEventArgs
        {
            /// <summary>Client position of the click.</summary>
            public Point Location { get; set; }
            public bool CanPaste { get; set; }
        }

        public class BoundedItemEnterEventArgs : StatefulEventArgs
        {
            public BoundedItem Item { get; set; }
            /// <summary>Set by the handler.</summary>
            public bool CanMove { get; set; } = true;
            public bool CanAddArrow { get; set; } = true;
            public bool CanConnectArrow { get; set; } = true;
        }

        public class BoundedItemLeaveEventArgs : EventArgs
        {
            public BoundedItem Item { get; set; }
        }

        public class ConnectableItemClickEventArgs : StatefulEventArgs
        {
            /// <summary>
            /// The same item type is used both when an arrow is being completed and for any plain
            /// left press on the item.
            /// </summary>
            public ConnectableItem Item { get; set; }
            /// <summary>Set by the handler: whether the arrow being drawn may end (or start) at the item.</summary>
            public bool CanConnectArrow { get; set; } = true;
        }

        /// <summary>
        /// Every event is raised with the null-conditional invoke, so an event nobody subscribes to
        /// costs nothing and raises no error.
        /// </summary>
        public event EventHandler BecameDirty;
        public event EventHandler Changed;
        public event EventHandler<ItemDoubleClickedEventArgs> ItemDoubleClicked;
        public event EventHandler<ArrowAttachmentDoubleClickedEventArgs> ArrowAttachmentDoubleClicked;
        public event EventHandler<ArrowChangedEventArgs> ArrowCreated;
        public event EventHandler<ArrowModifiedEventArgs> ArrowModified;
        public event EventHandler<BeforeArrowSegmentMoveEventArgs> BeforeArrowSegmentMove;
        public event EventHandler<CanvasItemsAddedEventArgs> CanvasItemsAdded;
        public event EventHandler<CanvasItemRemovedEventArgs> CanvasItemRemoved;
        public event EventHandler<BeforeItemDeleteEventArgs> BeforeItemDelete;
        /// <summary>
        /// Uses the before-delete argument type as well, so handlers receive the same item data
        /// after deletion, including a Cancel flag.
        /// </summary>
        public event EventHandler<BeforeItemDeleteEventArgs> AfterItemDelete;
        public event EventHandler<CanvasItemReplaceVersionDependencyEventArgs> ReplaceVersionDependency;
        public event EventHandler ActionMenuPostAction;
        public event EventHandler<Guid> OpenVersion;
        public event EventHandler<ChangesUndoneEventArgs> ChangesUndone;
        public event EventHandler<BeforeUndoEventArgs> BeforeUndo;
        public event EventHandler ChangesRedone;
        public event EventHandler<ItemContextMenuEventArgs> ItemContextMenu;
        public event EventHandler<CanvasContextMenuEventArgs> CanvasContextMenu;
        public event EventHandler SelectionChanged;
        public event EventHandler<ArrowEventArgs> ArrowEnter;
        public event EventHandler<ArrowEventArgs> ArrowLeave;
        public event EventHandler<BoundedItemEnterEventArgs> BoundedItemEnter;
        public event EventHandler<BoundedItemLeaveEventArgs> BoundedItemLeave;
        /// <summary>
        /// Raised on a left press on a connectable item, when an arrow being drawn reaches an item,
        /// and when a dragged arrow end is dropped on one; in the last two cases a handler can
        /// refuse with CanConnectArrow.
        /// </summary>
        public event EventHandler<ConnectableItemClickEventArgs> ConnectableItemClick;
        public event EventHandler HomeKeyDown;
        public event EventHandler EndKeyDown;
        public event EventHandler EscapePressed;
        public event EventHandler CloseButtonClicked;

        /// <summary>Raised by item editors when an item's dependency moves to another version.</summary>
        public void OnReplaceVersionDependency(CanvasItem item, Guid oldVersion, Guid newVersion)
        {
            // The arguments object is built on every call, even when no handler is attached.
            ReplaceVersionDependency?.Invoke(this, new CanvasItemReplaceVersionDependencyEventArgs { Item = item, OldVersion = oldVersion, NewVersion = newVersion });
        }

        /// <summary>
        /// The version identifier itself is the event argument, since OpenVersion uses
        /// EventHandler&lt;Guid&gt;.
        /// </summary>
        public void OnOpenVersion(Guid versionIdentifier) => OpenVersion?.Invoke(this, versionIdentifier);

        public void DoActionMenuPostAction() => ActionMenuPostAction?.Invoke(this, EventArgs.Empty);
    }
}

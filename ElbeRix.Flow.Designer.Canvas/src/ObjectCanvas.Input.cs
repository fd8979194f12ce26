/*
 * Turns mouse and keyboard input into canvas actions. A press decides the target and sets State,
 * each move then acts according to State (panning, stretching a selection rectangle, moving items,
 * reshaping an arrow) or else updates the hover, and the release commits the result. A drag
 * becomes one undoable step: the revision opens on the first real movement, _dragged records that
 * it opened, and the release finishes it. Drawing an arrow is a separate mode kept in
 * _pendingArrow, started by StartArrow and ended by the next left press. Text is edited in one
 * reused TextBox placed over the item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas.Items;
using CanvasStates = ElbeRix.Flow.Designer.Canvas.States.StateInformation.States;
namespace ElbeRix.Flow.Designer.Canvas
{
    public partial class ObjectCanvas
    {
        /// <summary>
        /// Windows context-menu message; WndProc drops it so the canvas shows its menus only from
        /// the right-button release.
        /// </summary>
        private const int WM_CONTEXTMENU = 0x007B;
        /// <summary>
        /// Arrow being drawn; it is not among the canvas items until CompleteArrow adds it, and its
        /// last point follows the mouse.
        /// </summary>
        private ArrowItem _pendingArrow;
        /// <summary>
        /// Rubber-band rectangle in workspace units; non-null only while an area is being selected.
        /// </summary>
        private RectangleF? _selectionRectangle;
        private CanvasItem _hoverItem;
        /// <summary>
        /// -1 means no arrow segment is hovered.
        /// </summary>
        private int _hoverSegment = -1;
        /// <summary>
        /// Fixed corner of the rubber band, in workspace units.
        /// </summary>
        private PointF _dragStart;
        /// <summary>
        /// Previous drag position, so each move applies only the change since the last event.
        /// </summary>
        private PointF _lastDrag;
        /// <summary>
        /// Screen position of the last pan step; reset on every move so each step pans by the
        /// difference only.
        /// </summary>
        private Point _panStart;
        /// <summary>
        /// Becomes true at the first real change of a drag, so a click without movement opens no
        /// revision; cleared at the end of every release.
        /// </summary>
        private bool _dragged;
        /// <summary>
        /// Result of the last BoundedItemEnter handler; a press on an item starts Moving only if
        /// this is true.
        /// </summary>
        private bool _canMoveHovered = true;
        private bool _canMoveNS;
        private bool _canMoveWE;
        /// <summary>
        /// Arrow points saved when an arrow end starts to be dragged; non-null marks an end drag in
        /// progress, and the release restores them.
        /// </summary>
        private List<PointF> _endDragPoints;
        private TextBox _textBox;
        private IEditableText _editedText;

        /// <summary>Whether an arrow is being drawn (its start is set, its end not yet).</summary>
        public bool HasNonCompleteArrow
        {
            get => _pendingArrow != null;
            // Only false has an effect: it cancels the arrow being drawn, while true is ignored.
            set
            {
                if (!value)
                {
                    CancelArrow();
                }
            }
        }

        public bool IsEditingText => _editedText != null;
        /// <summary>The in-place editor of the text being edited.</summary>
        public TextBox GetTextBox => _textBox;

        protected override void WndProc(ref Message m)
        {
            // The canvas opens its menus through ItemContextMenu/CanvasContextMenu.
            if (m.Msg == WM_CONTEXTMENU)
            {
                return;
            }
            base.WndProc(ref m);
        }

        private StatefulEventArgs.EventStates EventState
        {
            get
            {
                if (_pendingArrow != null)
                {
                    return StatefulEventArgs.EventStates.HasArrow;
                }
                switch (State)
                {
                    case CanvasStates.Moving: return StatefulEventArgs.EventStates.Moving;
                    // Dragging point 0, the start end, reports RetargetingArrow; dragging the last
                    // point falls to the next case and reports ChangingArrowRoute.
                    case CanvasStates.ChangingArrowRoute when DraggedArrow is ArrowItem arrow && arrow.ActivePoint == 0:
                        return StatefulEventArgs.EventStates.RetargetingArrow;
                    case CanvasStates.ChangingArrowRoute: return StatefulEventArgs.EventStates.ChangingArrowRoute;
                    default: return StatefulEventArgs.EventStates.Normal;
                }
            }
        }

        /// <summary>
        /// The reversed concatenation tests non-arrow, non-caption items newest first, then
        /// captions newest first; arrows are tested, newest first, only if none of those was hit.
        /// So where a caption overlaps a step, the step is returned.
        /// </summary>
        private CanvasItem HitItem(PointF p)
        {
            // Captions and steps above arrows; the last added on top.
            return _items.OfType<TextLabelItem>().Cast<CanvasItem>()
                .Concat(_items.Where(i => !(i is ArrowItem) && !(i is TextLabelItem)))
                .Reverse()
                .FirstOrDefault(i => i.HitTest(p))
                ?? _items.Arrows.Reverse().FirstOrDefault(a => a.HitTest(p));
        }

        /// <summary>
        /// Arrows and their attachments are searched in stored order, so the first match wins, not
        /// the topmost.
        /// </summary>
        private ArrowAttachment HitAttachment(PointF p) =>
            _items.Arrows.SelectMany(a => a.Attachments).FirstOrDefault(a => a.Bounds.Contains(p));

        #region Arrows

        /// <summary>Starts drawing an arrow of type <typeparamref name="T"/> from the selected step.</summary>
        public void StartArrow<T>() where T : ArrowItem, new()
        {
            // Only the first connectable item in the selection is used; nothing happens if there
            // is none or the canvas is read-only.
            var source = _selection.OfType<ConnectableItem>().FirstOrDefault();
            if (source == null || !IsEditable)
            {
                return;
            }
            // The start item is stored in SinkItem; CompleteArrow later sets TargetItem.
            _pendingArrow = new T { SinkItem = source };
            _pendingArrow.SetCanvasProvider(_provider);
            _pendingArrow.Points.Add(source.Center);
            // Two points: the fixed start and a loose end that OnMouseMove keeps replacing with
            // the mouse position.
            _pendingArrow.Points.Add(CurrentWorkspaceMousePosition);
            State = CanvasStates.DrawingArrow;
            Invalidate();
        }

        private void CancelArrow()
        {
            if (_pendingArrow == null)
            {
                return;
            }
            _pendingArrow = null;
            State = CanvasStates.NoState;
            Invalidate();
        }

        /// <summary>
        /// Called only from the press handler after the target was accepted, so _pendingArrow is
        /// non-null here.
        /// </summary>
        private void CompleteArrow(ConnectableItem target)
        {
            var arrow = _pendingArrow;
            _pendingArrow = null;
            State = CanvasStates.NoState;
            arrow.TargetItem = target;
            // The route drawn while dragging is discarded; the new arrow runs straight between the
            // two centers.
            arrow.Points = new List<PointF> { arrow.SinkItem.Center, target.Center };
            // The arrow is added before the events are raised, so handlers already find it on the
            // canvas, and it is selected last.
            Add(arrow);
            ArrowCreated?.Invoke(this, new ArrowChangedEventArgs { Arrow = arrow });
            // Connecting its target modifies the arrow: the Studio re-walks which steps the flow reaches.
            ArrowModified?.Invoke(this, new ArrowModifiedEventArgs { Arrow = arrow });
            SelectItem(arrow, false);
        }

        /// <summary>Adds a bend to the selected arrow where the mouse was pressed.</summary>
        public void AddPointToArrow(string revisionText)
        {
            var arrow = _selection.OfType<ArrowItem>().FirstOrDefault();
            if (arrow == null)
            {
                return;
            }
            // MouseDownPoint holds the client position of the last press, converted here into
            // workspace units.
            var at = WorkspacePointAtScreenPoint(MouseDownPoint);
            // Uses the active segment, otherwise the segment hit within 8 units; a miss (-1)
            // becomes segment 0.
            var segment = arrow.ActiveSegment >= 0 ? arrow.ActiveSegment : Math.Max(0, arrow.HitSegment(at, 8));
            var points = arrow.GetRenderPoints().ToList();
            if (points.Count < 2)
            {
                return;
            }
            // The new bend goes after the segment's first point, clamped so it never follows the
            // last point; for a two-point arrow and segment 0 it goes to index 1, between the
            // ends.
            points.Insert(Math.Min(segment + 1, points.Count - 1), at);
            // The change is made inside a revision so it can be undone; listeners are told only
            // after the points are set.
            InRevision(revisionText, () => arrow.SetPoints(points));
            ArrowModified?.Invoke(this, new ArrowModifiedEventArgs { Arrow = arrow });
            OnChanged();
        }

        /// <summary>Removes the grabbed bend of the selected arrow.</summary>
        public void RemovePointFromArrow(string revisionText)
        {
            var arrow = _selection.OfType<ArrowItem>().FirstOrDefault();
            if (arrow == null || !arrow.CanRemoveActivePoint)
            {
                return;
            }
            // Works on Points, not the render points, because ActivePoint indexes Points.
            var points = arrow.Points.ToList();
            points.RemoveAt(arrow.ActivePoint);
            // The handle is cleared before the points change, so it cannot point past the
            // shortened list.
            arrow.ActivePoint = -1;
            InRevision(revisionText, () => arrow.SetPoints(points));
            ArrowModified?.Invoke(this, new ArrowModifiedEventArgs { Arrow = arrow });
            OnChanged();
        }

        public void RemoveArrow(string revisionText)
        {
            // Only arrows that allow removal are deleted; with none, no revision is made.
            var arrows = _selection.OfType<ArrowItem>().Where(a => a.CanBeRemoved).Cast<CanvasItem>().ToList();
            if (arrows.Count > 0)
            {
                DeleteItems(revisionText, arrows);
            }
        }

        #endregion

        #region Text editing

        /// <summary>Opens an in-place editor over a caption or note.</summary>
        public void StartEditingText(BoundedItem item)
        {
            // Only items that implement IEditableText can be edited, and only on an editable
            // canvas.
            if (!(item is IEditableText editable) || !IsEditable)
            {
                return;
            }
            // An edit already open is committed before the new one begins.
            FinishEditingText(true);
            _editedText = editable;
            // The TextBox is created and wired once, then reused for every edit, so its handlers
            // are attached only once.
            if (_textBox == null)
            {
                _textBox = new TextBox { Multiline = true, BorderStyle = BorderStyle.FixedSingle, AcceptsReturn = false };
                _textBox.KeyDown += (s, e) =>
                {
                    // Plain Enter commits and Escape discards; SuppressKeyPress keeps these keys
                    // from reaching the box.
                    if (e.KeyCode == Keys.Enter && !e.Shift)
                    {
                        e.SuppressKeyPress = true;
                        FinishEditingText(true);
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        e.SuppressKeyPress = true;
                        FinishEditingText(false);
                    }
                };
                // Clicking elsewhere commits the edit.
                _textBox.LostFocus += (s, e) => FinishEditingText(true);
                Controls.Add(_textBox);
            }
            var r = item.Bounds;
            var topLeft = ScreenPointAtWorkspacePoint(r.Location);
            // The box covers the item's scaled bounds but is at least 80×22 pixels; an item 50×10
            // units at scale 1.5 gives 75×15, enlarged to 80×22.
            _textBox.Bounds = new Rectangle(topLeft.X, topLeft.Y, Math.Max(80, (int)(r.Width * ViewScale)), Math.Max(22, (int)(r.Height * ViewScale)));
            _textBox.Text = editable.Text;
            _textBox.Visible = true;
            _textBox.Focus();
            _textBox.SelectAll();
            State = CanvasStates.EditingText;
        }

        private void FinishEditingText(bool commit)
        {
            var edited = _editedText;
            if (edited == null)
            {
                return;
            }
            // Cleared before anything else, so the LostFocus caused by Focus() below calls back
            // into this method and returns at once.
            _editedText = null;
            State = CanvasStates.NoState;
            // Unchanged text adds no revision and raises no change.
            if (commit && edited.Text != _textBox.Text)
            {
                InRevision("Edit text", () => edited.Text = _textBox.Text);
                OnChanged();
            }
            _textBox.Visible = false;
            Focus();
        }

        public void PasteToTextLabel(string text)
        {
            if (IsEditingText)
            {
                _textBox.SelectedText = text;
            }
        }

        public void SelectAllInTextLabel()
        {
            if (IsEditingText)
            {
                _textBox.SelectAll();
            }
        }

        #endregion

        /// <summary>Clears the hover highlight (before a dialog covers the canvas).</summary>
        public void HideHoverItems()
        {
            SetHover(null, -1);
        }

        private void SetHover(CanvasItem item, int segment)
        {
            // Nothing is raised while the same item and segment stay hovered; moving onto another
            // segment of the same arrow counts as leaving and entering again.
            if (item == _hoverItem && segment == _hoverSegment)
            {
                return;
            }
            // The leave event for the previous item is raised before the enter event for the new
            // one.
            switch (_hoverItem)
            {
                case BoundedItem bounded:
                    BoundedItemLeave?.Invoke(this, new BoundedItemLeaveEventArgs { Item = bounded });
                    break;
                case ArrowItem arrow:
                    ArrowLeave?.Invoke(this, new ArrowEventArgs { Arrow = arrow, Segment = _hoverSegment });
                    break;
            }
            _hoverItem = item;
            _hoverSegment = segment;
            // Defaults are restored before the handlers run, so flags from an earlier hover do not
            // carry over.
            _canMoveHovered = true;
            _canMoveNS = _canMoveWE = false;
            switch (item)
            {
                case BoundedItem bounded:
                    var enter = new BoundedItemEnterEventArgs { Item = bounded, EventState = EventState, Arrow = _pendingArrow };
                    BoundedItemEnter?.Invoke(this, enter);
                    _canMoveHovered = enter.CanMove;
                    // While drawing, the cursor shows whether the arrow may connect here;
                    // otherwise it shows whether the item can be moved on an editable canvas.
                    Cursor = _pendingArrow != null ? (enter.CanConnectArrow ? Cursors.Hand : Cursors.No) : (enter.CanMove && IsEditable ? Cursors.SizeAll : Cursors.Default);
                    break;
                case ArrowItem arrow:
                    var args = new ArrowEventArgs { Arrow = arrow, Segment = segment };
                    ArrowEnter?.Invoke(this, args);
                    // Stored for MoveArrowRoute, which refuses a segment drag the handler did not
                    // allow.
                    _canMoveNS = args.CanMoveNS;
                    _canMoveWE = args.CanMoveWE;
                    Cursor = Cursors.Hand;
                    break;
                default:
                    Cursor = Cursors.Default;
                    break;
            }
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // While text is being edited, the focus stays in the TextBox.
            if (!IsEditingText)
            {
                Focus();
            }
            MouseDownPoint = e.Location;
            // Remembered only for a right press; OnMouseMove clears it as soon as the mouse leaves
            // that spot.
            _contextMenuPoint = e.Button == MouseButtons.Right ? e.Location : null;
            var p = WorkspacePointAtScreenPoint(e.Location);
            _dragStart = _lastDrag = p;
            _dragged = false;
            // The middle button always pans, whatever is under the mouse.
            if (e.Button == MouseButtons.Middle)
            {
                _panStart = e.Location;
                State = CanvasStates.DraggingCoordinateSystem;
                Cursor = States.StateDragCoordinateSystem.Cursors.ClosedHand;
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (EnableCloseButton && CloseButtonBounds.Contains(e.Location))
            {
                CloseButtonClicked?.Invoke(this, EventArgs.Empty);
                return;
            }
            // The handles of a selected arrow lie on the items' borders and win over the items.
            var hit = (CanvasItem)_selection.OfType<ArrowItem>().FirstOrDefault(a => a.HitPoint(p) >= 0) ?? HitItem(p);
            // While drawing, a press either completes the arrow or cancels it and never changes
            // the selection.
            if (_pendingArrow != null)
            {
                if (hit is ConnectableItem target)
                {
                    var click = new ConnectableItemClickEventArgs { Item = target, Arrow = _pendingArrow, EventState = StatefulEventArgs.EventStates.HasArrow };
                    ConnectableItemClick?.Invoke(this, click);
                    // The arrow is completed only if the handler allows it, the target is not the
                    // start item, and the target accepts the incoming arrow; otherwise drawing
                    // continues.
                    if (click.CanConnectArrow && target != _pendingArrow.SinkItem && target.CanAddIncomingConnection(_pendingArrow))
                    {
                        CompleteArrow(target);
                    }
                }
                else
                {
                    CancelArrow();
                }
                return;
            }
            // Swimlane headers react only to presses on empty space.
            if (EnableSwimlanes && hit == null && (SwimlaneContainer?.HandleClick(p) == true || SwimlanePhaseContainer?.HandleClick(p, SwimlanePhaseConfiguration) == true))
            {
                return;
            }
            if (hit is ConnectableItem connectable)
            {
                // Raised before the selection changes.
                ConnectableItemClick?.Invoke(this, new ConnectableItemClickEventArgs { Item = connectable, EventState = EventState });
            }
            if (hit == null)
            {
                // With Ctrl held, the rubber band adds to the current selection instead of
                // replacing it.
                if ((ModifierKeys & Keys.Control) == 0)
                {
                    ClearSelection();
                }
                _selectionRectangle = new RectangleF(p, SizeF.Empty);
                State = CanvasStates.SelectingArea;
                return;
            }
            // Ctrl toggles whether the item is selected.
            if ((ModifierKeys & Keys.Control) != 0)
            {
                if (_selection.Contains(hit))
                {
                    _selection.Remove(hit);
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                    Invalidate();
                }
                else
                {
                    SelectItem(hit, true);
                }
            }
            else if (!_selection.Contains(hit))
            {
                // Pressing an item that is already selected keeps the rest of the selection, so
                // all selected items move together.
                SelectItem(hit, false);
            }
            if (hit is ArrowItem arrow)
            {
                // A negative ActivePoint means no handle was grabbed, and then the segment decides
                // what the drag does.
                arrow.ActivePoint = arrow.HitPoint(p);
                arrow.ActiveSegment = arrow.HitSegment(p);
                State = IsEditable ? CanvasStates.ChangingArrowRoute : CanvasStates.NoState;
                return;
            }
            // On a read-only canvas, or when the handler refused moving, the item only takes
            // focus.
            State = IsEditable && _canMoveHovered ? CanvasStates.Moving : CanvasStates.BoundedItemHasFocus;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_contextMenuPoint != e.Location)
            {
                _contextMenuPoint = null;
            }
            var p = WorkspacePointAtScreenPoint(e.Location);
            switch (State)
            {
                case CanvasStates.DraggingCoordinateSystem:
                    // Screen pixels are subtracted from the view position as they are, so dragging
                    // 10 pixels right lowers ViewLeft by 10.
                    ViewLeft -= e.X - _panStart.X;
                    ViewTop -= e.Y - _panStart.Y;
                    _panStart = e.Location;
                    Invalidate();
                    return;
                case CanvasStates.SelectingArea:
                    // The rectangle is normalized, so dragging up or left from the start corner
                    // also gives a positive size.
                    _selectionRectangle = RectangleF.FromLTRB(Math.Min(_dragStart.X, p.X), Math.Min(_dragStart.Y, p.Y), Math.Max(_dragStart.X, p.X), Math.Max(_dragStart.Y, p.Y));
                    Invalidate();
                    return;
                // Moving and reshaping act only while the left button is held; otherwise hover
                // handling below runs.
                case CanvasStates.Moving when e.Button == MouseButtons.Left:
                    MoveSelection(p);
                    return;
                case CanvasStates.ChangingArrowRoute when e.Button == MouseButtons.Left:
                    MoveArrowRoute(p);
                    return;
            }
            if (_pendingArrow != null)
            {
                // The loose end of the arrow being drawn follows the mouse.
                _pendingArrow.Points[_pendingArrow.Points.Count - 1] = p;
                Invalidate();
            }
            var hit = HitItem(p);
            SetHover(hit, (hit as ArrowItem)?.HitSegment(p) ?? -1);
        }

        private void MoveSelection(PointF p)
        {
            // Captions attached to an item are skipped here because they move along with that item
            // through GetTextLabelOrNull.
            var moving = _selection.OfType<BoundedItem>().Where(i => !(i is TextLabelItem label) || label.ParentItem == null).ToList();
            if (moving.Count == 0)
            {
                return;
            }
            // The revision opens on the first real movement and is finished by the release.
            if (!_dragged)
            {
                _dragged = true;
                RevisionManager.StartRevision(moving.Count == 1 ? "Move Item" : "Move Items");
            }
            float dx = p.X - _lastDrag.X, dy = p.Y - _lastDrag.Y;
            _lastDrag = p;
            foreach (var item in moving)
            {
                item.Offset(dx, dy);
                GetTextLabelOrNull(item)?.Offset(dx, dy);
            }
            // Bends of arrows between two moved steps move with them.
            foreach (var arrow in _items.Arrows.Where(a => moving.Contains(a.SinkItem) && moving.Contains(a.TargetItem) && a.Points.Count > 2))
            {
                arrow.Offset(dx, dy);
            }
            Invalidate();
        }

        private ArrowItem DraggedArrow => _selection.OfType<ArrowItem>().FirstOrDefault();

        /// <summary>
        /// True when the first or last point is grabbed; with 4 points that is index 0 or 3. The
        /// ActivePoint &gt; 0 test keeps -1 from ever matching.
        /// </summary>
        private bool IsEndDrag(ArrowItem arrow) => arrow.ActivePoint == 0 || (arrow.ActivePoint > 0 && arrow.ActivePoint == arrow.Points.Count - 1);

        private void MoveArrowRoute(PointF p)
        {
            var arrow = DraggedArrow;
            if (arrow == null)
            {
                return;
            }
            var points = arrow.GetRenderPoints().ToList();
            if (IsEndDrag(arrow))
            {
                // The loose end follows the mouse; the arrow is reconnected (or not) on release.
                if (_endDragPoints == null)
                {
                    // The points are saved only once per drag, at its start.
                    _endDragPoints = arrow.Points.ToList();
                }
                // Points are changed directly and without a revision; FinishEndDrag restores the
                // saved points before deciding the connection.
                arrow.Points[arrow.ActivePoint] = p;
                Invalidate();
                return;
            }
            // An inner bend follows the mouse; the two end points are not moved this way.
            if (arrow.ActivePoint > 0 && arrow.ActivePoint < points.Count - 1)
            {
                StartRouteRevision();
                points[arrow.ActivePoint] = p;
            }
            else if (arrow.ActiveSegment > 0 && arrow.ActiveSegment < points.Count - 2)
            {
                // An inner segment moves sideways as a whole; the handler says which way.
                var args = new BeforeArrowSegmentMoveEventArgs { Arrow = arrow, Direction = arrow.IsSegmentHorizontal(arrow.ActiveSegment) ? BeforeArrowSegmentMoveEventArgs.Directions.NS : BeforeArrowSegmentMoveEventArgs.Directions.WE };
                // A handler may cancel the move or change its direction.
                BeforeArrowSegmentMove?.Invoke(this, args);
                var westEast = args.Direction == BeforeArrowSegmentMoveEventArgs.Directions.WE;
                // Both the handler's answer and the flags from the last ArrowEnter must allow the
                // direction.
                if (args.Cancel || (westEast ? !_canMoveWE : !_canMoveNS))
                {
                    return;
                }
                StartRouteRevision();
                var s = arrow.ActiveSegment;
                if (westEast)
                {
                    // Both ends of the segment move together: a vertical segment from (10,5) to
                    // (10,50) dragged to x=30 becomes (30,5) to (30,50).
                    points[s] = new PointF(p.X, points[s].Y);
                    points[s + 1] = new PointF(p.X, points[s + 1].Y);
                }
                else
                {
                    points[s] = new PointF(points[s].X, p.Y);
                    points[s + 1] = new PointF(points[s + 1].X, p.Y);
                }
            }
            else
            {
                // The first and last segments and a press on no segment leave the route unchanged.
                return;
            }
            arrow.SetPoints(points);
            Invalidate();
        }

        private void StartRouteRevision()
        {
            if (!_dragged)
            {
                _dragged = true;
                // Shared by bend and segment drags; only the first change of a drag opens the
                // revision.
                RevisionManager.StartRevision("Change Arrow Route");
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var p = WorkspacePointAtScreenPoint(e.Location);
            // Right-button menus open on release; the press only recorded the location.
            if (e.Button == MouseButtons.Right)
            {
                var hit = HitItem(p);
                // While an arrow is being drawn, the canvas menu is shown even over an item, and
                // it receives the pending arrow.
                if (hit != null && _pendingArrow == null)
                {
                    if (!_selection.Contains(hit))
                    {
                        SelectItem(hit, false);
                    }
                    ItemContextMenu?.Invoke(this, new ItemContextMenuEventArgs { Item = hit, Location = e.Location });
                }
                else
                {
                    CanvasContextMenu?.Invoke(this, new CanvasContextMenuEventArgs { Location = e.Location, EventState = EventState, Arrow = _pendingArrow });
                }
                return;
            }
            switch (State)
            {
                case CanvasStates.SelectingArea:
                    var area = _selectionRectangle ?? RectangleF.Empty;
                    _selectionRectangle = null;
                    State = CanvasStates.NoState;
                    // Only items lying completely inside the rectangle are added; attached
                    // captions are skipped because they belong to their items.
                    foreach (var item in _items.Where(i => !(i is TextLabelItem label && label.ParentItem != null) && area.Contains(i.Bounds)))
                    {
                        _selection.Add(item);
                    }
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                    Invalidate();
                    break;
                // This case must stay before the general ChangingArrowRoute case, since the first
                // matching case is taken.
                case CanvasStates.ChangingArrowRoute when _endDragPoints != null:
                    FinishEndDrag(p);
                    break;
                case CanvasStates.Moving:
                case CanvasStates.ChangingArrowRoute:
                    var wasRoute = State == CanvasStates.ChangingArrowRoute;
                    State = CanvasStates.NoState;
                    if (_dragged)
                    {
                        // Snapping applies only to moved items, not to a reshaped arrow.
                        if (AutoAlign && !wasRoute)
                        {
                            foreach (var item in _selection.OfType<BoundedItem>().Where(i => !(i is TextLabelItem)))
                            {
                                item.Center = Snap(item.Center);
                            }
                        }
                        // Captions are updated before the revision is finished, so one undo
                        // restores them too.
                        UpdateTextLabels();
                        RevisionManager.FinishRevision();
                        if (wasRoute)
                        {
                            var arrow = _selection.OfType<ArrowItem>().FirstOrDefault();
                            if (arrow != null)
                            {
                                ArrowModified?.Invoke(this, new ArrowModifiedEventArgs { Arrow = arrow });
                            }
                        }
                        OnChanged();
                    }
                    break;
                case CanvasStates.DraggingCoordinateSystem:
                    State = CanvasStates.NoState;
                    Cursor = Cursors.Default;
                    break;
                // An item is focused only while the button is down: released, the canvas is idle again (Delete acts then).
                case CanvasStates.BoundedItemHasFocus:
                    State = CanvasStates.NoState;
                    break;
            }
            // Cleared for every button and state, so the next drag starts a new revision.
            _dragged = false;
        }

        /// <summary>Connects the dragged arrow end to the item under the mouse, as one undoable step.</summary>
        private void FinishEndDrag(PointF p)
        {
            var arrow = DraggedArrow;
            var original = _endDragPoints;
            // Read before State is reset, so it still reports RetargetingArrow or
            // ChangingArrowRoute.
            var eventState = EventState;
            _endDragPoints = null;
            State = CanvasStates.NoState;
            if (arrow == null)
            {
                return;
            }
            var movingSink = arrow.ActivePoint == 0;
            // The saved points are restored first, so a refused drop leaves the arrow unchanged
            // and an accepted one records only the reconnection.
            arrow.Points = original;
            var target = HitItem(p) as ConnectableItem;
            var other = movingSink ? arrow.TargetItem : arrow.SinkItem;
            // Dropping on empty space, on the item at the other end, or on the item already
            // attached there changes nothing.
            if (target == null || target == other || target == (movingSink ? arrow.SinkItem : arrow.TargetItem))
            {
                Invalidate();
                return;
            }
            var click = new ConnectableItemClickEventArgs { Item = target, Arrow = arrow, EventState = eventState };
            ConnectableItemClick?.Invoke(this, click);
            if (!click.CanConnectArrow)
            {
                Invalidate();
                return;
            }
            InRevision("Change Arrow", () =>
            {
                if (movingSink)
                {
                    arrow.SinkItem = target;
                }
                else
                {
                    arrow.TargetItem = target;
                }
                // After reconnecting, the route becomes a straight line between the two centers.
                arrow.SetPoints(new[] { arrow.SinkItem.Center, arrow.TargetItem.Center });
            });
            ArrowModified?.Invoke(this, new ArrowModifiedEventArgs { Arrow = arrow });
            OnChanged();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Double-clicks are ignored while an arrow is being drawn.
            if (e.Button != MouseButtons.Left || _pendingArrow != null)
            {
                return;
            }
            var p = WorkspacePointAtScreenPoint(e.Location);
            // Arrow attachments are tested before items.
            var attachment = HitAttachment(p);
            if (attachment != null)
            {
                ArrowAttachmentDoubleClicked?.Invoke(this, new ArrowAttachmentDoubleClickedEventArgs { Attachment = attachment });
                return;
            }
            var hit = HitItem(p);
            // Captions are edited in place; other bounded items are passed to ItemDoubleClicked.
            if (hit is TextLabelItem label)
            {
                StartEditingText(label);
                return;
            }
            if (hit is BoundedItem bounded)
            {
                ItemDoubleClicked?.Invoke(this, new ItemDoubleClickedEventArgs { Item = bounded });
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Ctrl with the wheel zooms around the mouse position.
            if ((ModifierKeys & Keys.Control) != 0)
            {
                if (e.Delta > 0)
                {
                    ZoomIn(e.Location);
                }
                else
                {
                    ZoomOut(e.Location);
                }
                return;
            }
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                // Shift scrolls sideways; each wheel step scrolls by half the delta, so a delta of
                // 120 moves the view 60.
                ViewLeft -= e.Delta / 2f;
            }
            else
            {
                ViewTop -= e.Delta / 2f;
            }
            Invalidate();
        }

        /// <summary>
        /// The shortcuts of the canvas's context menu (F7 View Code) work while the canvas has the focus; Mono's
        /// Control asks only an old-style ContextMenu for them, so the menu's items are asked here when the base did not act.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }
            // Only enabled top-level items whose shortcut equals the full key combination are
            // checked, and the first match is clicked.
            var item = ContextMenuStrip?.Items.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.ShortcutKeys == keyData && i.Enabled);
            item?.PerformClick();
            return item != null;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // The arrow keys are claimed as input keys, so they reach OnKeyDown instead of moving
            // focus between controls.
            var key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Home:
                    HomeKeyDown?.Invoke(this, EventArgs.Empty);
                    break;
                case Keys.End:
                    EndKeyDown?.Invoke(this, EventArgs.Empty);
                    break;
                case Keys.Escape:
                    // Escape cancels an arrow being drawn before listeners are told.
                    CancelArrow();
                    EscapePressed?.Invoke(this, EventArgs.Empty);
                    break;
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    // Each key press scrolls the view by 40 in its direction.
                    ViewLeft += e.KeyCode == Keys.Left ? -40 : e.KeyCode == Keys.Right ? 40 : 0;
                    ViewTop += e.KeyCode == Keys.Up ? -40 : e.KeyCode == Keys.Down ? 40 : 0;
                    Invalidate();
                    break;
            }
        }
    }
}

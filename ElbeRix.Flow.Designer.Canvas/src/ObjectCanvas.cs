/*
 * Holds the canvas items and the current selection, and routes every edit through one pattern.
 * Public Add, Remove and DeleteItems wrap AddCore or RemoveCore in InRevision, which opens and
 * always closes a RevisionManager revision. Inside it, RecordCreated, RecordDeleted and
 * RecordChange pass the edits to the shared _monitor. The IMonitoredObjectOwner members are the
 * hooks the RevisionManager, given this control at construction, has for re-adding and removing
 * objects and for restoring the selection when a revision is undone or redone. OnChanged closes
 * each public edit by marking the canvas dirty, raising Changed and repainting. View members
 * convert between client pixels and workspace units using ViewLeft, ViewTop and ViewScale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using CanvasStates = ElbeRix.Flow.Designer.Canvas.States.StateInformation.States;
namespace ElbeRix.Flow.Designer.Canvas
{
    /// <summary>
    /// The workflow drawing surface: items, arrows, swimlanes and phases, selection, dragging,
    /// zoom and text labels. Every change made inside a revision is recorded by <see cref="Monitor"/>
    /// so <see cref="RevisionManager"/> can undo and redo it.
    /// </summary>
    public partial class ObjectCanvas : Control, IMonitoredObjectOwner
    {
        /// <summary>
        /// Every item on the canvas, lanes and phases excepted; rendering, hit lists and identities
        /// come from here.
        /// </summary>
        private readonly CanvasItemList _items = new CanvasItemList();
        /// <summary>
        /// Ordered selection; it may hold arrows and labels as well as steps.
        /// </summary>
        private readonly List<CanvasItem> _selection = new List<CanvasItem>();
        /// <summary>
        /// Shared with the RevisionManager; the Record methods feed it.
        /// </summary>
        private readonly Monitor _monitor = new Monitor();
        /// <summary>
        /// Items re-added during an undo or redo, collected so RevisionApplied can raise a single
        /// CanvasItemsAdded for all of them.
        /// </summary>
        private readonly List<CanvasItem> _restored = new List<CanvasItem>();
        /// <summary>
        /// Given to every item as it is added or restored.
        /// </summary>
        private readonly ICanvasProvider _provider;
        private bool _isDirty;
        private bool _isEditable = true;
        private float _viewScale = 1f;

        public ObjectCanvas()
        {
            // Double-buffered user painting avoids flicker; Selectable with TabStop lets the
            // canvas take keyboard focus.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            _provider = new DefaultCanvasProvider(this);
            RevisionManager = new RevisionManager(_monitor, this);
            // A recorded step (a step's settings edited too, not only a drawing) is a change to save.
            RevisionManager.RevisionRecorded += (sender, e) => OnChanged();
            SwimlaneContainer = new SwimlaneContainer(this);
            SwimlanePhaseContainer = new SwimlanePhaseContainer(this);
            TabStop = true;
        }

        public RevisionManager RevisionManager { get; }
        [Browsable(false)] public CanvasItemList Items => _items;
        [Browsable(false)] public SwimlaneContainer SwimlaneContainer { get; set; }
        [Browsable(false)] public SwimlanePhaseContainer SwimlanePhaseContainer { get; set; }
        public IEnumerable<Swimlane> Swimlanes => SwimlaneContainer?.Swimlanes ?? Enumerable.Empty<Swimlane>();
        public IEnumerable<SwimlanePhase> SwimlanePhases => SwimlanePhaseContainer?.SwimlanesPhases ?? Enumerable.Empty<SwimlanePhase>();

        /// <summary>The control that hosts the canvas (the workflow editor).</summary>
        public Control Owner { get; set; }
        /// <summary>Whether the user may edit; the add-lane strip shows only then, so a change repaints.</summary>
        public bool IsEditable { get => _isEditable; set { _isEditable = value; Invalidate(); } }
        /// <summary>Whether changes are recorded for undo; off while content is loaded.</summary>
        public bool IsRevisionAware { get; set; } = true;
        public bool AutoAlign { get; set; } = true;
        public bool EnableSwimlanes { get; set; }
        public bool EnableCloseButton { get; set; }
        public bool ShowDebug { get; set; }
        public bool ShowOverlay { get; set; }
        public Func<bool> IsOverlayChildCoveredFunc { get; set; }
        public SwimlaneMode DefaultSwimlaneMode { get; set; } = SwimlaneMode.Optional;
        public SwimlaneMode? ParentSwimlaneMode { get; set; }
        public ISwimlanePhaseConfiguration SwimlanePhaseConfiguration { get; set; }
        public Func<ArrowItem, IEnumerable<ArrowItemAdornment>> ArrowAdornmentSelector { get; set; }
        public Func<BoundedItem, IEnumerable<BoundedItemAdornment>> BoundedItemAdornmentSelector { get; set; }
        /// <summary>Largest caption size of every canvas; a height of 0 leaves the height free.</summary>
        public static SizeF MaxTextLabelSize { get; set; } = TextLabelItem.MaximumSize;
        public CanvasStates State { get; private set; } = CanvasStates.NoState;
        /// <summary>
        /// True in every state except EditingSourceCode.
        /// </summary>
        public bool InEditMode => State != CanvasStates.EditingSourceCode;

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                // BecameDirty fires only on a false-to-true change; setting true again while
                // already dirty raises nothing.
                var became = value && !_isDirty;
                _isDirty = value;
                if (became)
                {
                    BecameDirty?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// View offsets are in screen pixels, measured after scaling.
        /// </summary>
        public float ViewLeft { get; set; }
        public float ViewTop { get; set; }
        public float ViewScale
        {
            get => _viewScale;
            // Clamped to 0.1 through 4; setting 5 stores 4, and setting 0 stores 0.1.
            set => _viewScale = Math.Max(0.1f, Math.Min(4f, value));
        }

        /// <summary>The size of the drawn area in workspace units (at least the visible area).</summary>
        public SizeF WorkspaceSize
        {
            get
            {
                var r = GetItemsBounds();
                // At least 400 units beyond the lowest and rightmost item, and never smaller than
                // the visible area. Example: items reaching x 1000, Width 800, ViewLeft 0, scale 1
                // gives max(1400, 800) = 1400.
                return new SizeF(Math.Max(r.Right + 400, (Width + ViewLeft) / ViewScale), Math.Max(r.Bottom + 400, (Height + ViewTop) / ViewScale));
            }
        }

        #region Undo recording

        internal void RecordChange(object target, string propertyName, object oldValue, object newValue)
        {
            // Changes are recorded only while the canvas is revision aware and a revision is open;
            // anything else is not undoable.
            if (IsRevisionAware && RevisionManager.IsActive)
            {
                _monitor.PropertyChanged(target, propertyName, oldValue, newValue);
            }
        }

        internal void RecordCreated(object item)
        {
            if (IsRevisionAware && RevisionManager.IsActive)
            {
                _monitor.ObjectCreated(item);
            }
        }

        internal void RecordDeleted(object item)
        {
            if (IsRevisionAware && RevisionManager.IsActive)
            {
                _monitor.ObjectDeleted(item);
            }
        }

        /// <summary>
        /// Snapshot of the view and selection taken with each revision.
        /// </summary>
        private sealed class ViewState
        {
            public float Left, Top, Scale;
            public CanvasItem[] Selection;
        }

        object IMonitoredObjectOwner.GetViewState() => new ViewState { Left = ViewLeft, Top = ViewTop, Scale = ViewScale, Selection = _selection.ToArray() };

        void IMonitoredObjectOwner.SetViewState(object viewState)
        {
            if (viewState is ViewState v)
            {
                // Only the selection is put back, and items no longer on the canvas are dropped
                // from it; the view position and scale stay as they are.
                _selection.Clear();
                _selection.AddRange(v.Selection.Where(_items.Contains));
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void IMonitoredObjectOwner.RestoreObject(object item)
        {
            // Other object types are ignored.
            switch (item)
            {
                case CanvasItem canvasItem:
                    // A restored item needs the provider again before it is drawn or used.
                    canvasItem.SetCanvasProvider(_provider);
                    _items.Add(canvasItem);
                    _restored.Add(canvasItem);
                    break;
                case Swimlane lane:
                    SwimlaneContainer?.Restore(lane);
                    break;
                case SwimlanePhase phase:
                    SwimlanePhaseContainer?.Restore(phase);
                    break;
            }
        }

        void IMonitoredObjectOwner.RemoveObject(object item)
        {
            switch (item)
            {
                case CanvasItem canvasItem:
                    // Only this object is taken out; unlike RemoveCore, its caption and arrows are
                    // not followed here.
                    _items.Remove(canvasItem);
                    _selection.Remove(canvasItem);
                    CanvasItemRemoved?.Invoke(this, new CanvasItemRemovedEventArgs { CanvasItem = canvasItem });
                    break;
                case Swimlane lane:
                    SwimlaneContainer?.Remove(lane);
                    break;
                case SwimlanePhase phase:
                    SwimlanePhaseContainer?.Remove(phase);
                    break;
            }
        }

        void IMonitoredObjectOwner.RevisionApplied()
        {
            if (_restored.Count > 0)
            {
                // The list is copied before clearing, so handlers get a stable list and the field
                // is empty for the next revision.
                var restored = _restored.ToList();
                _restored.Clear();
                CanvasItemsAdded?.Invoke(this, new CanvasItemsAddedEventArgs { CanvasItems = restored });
            }
            // Restored or moved items can change where every caption belongs, so every label is
            // laid out again.
            foreach (var label in _items.TextLabels)
            {
                label.UpdateLayout();
            }
            IsDirty = true;
            Invalidate();
        }

        public bool CanUndo => RevisionManager.CanUndo;
        public bool CanRedo => RevisionManager.CanRedo;
        public string UndoText => RevisionManager.LastUndoRevisionText;
        public string RedoText => RevisionManager.LastRedoRevisionText;

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            // The identifier is captured before the undo so ChangesUndone reports the revision
            // that was actually undone.
            var before = new BeforeUndoEventArgs { RevisionIdentifier = RevisionManager.LastUndoRevisionIdentifier };
            BeforeUndo?.Invoke(this, before);
            // A BeforeUndo handler can cancel; then nothing changes and no event follows. Redo has
            // no such hook.
            if (before.Cancel)
            {
                return;
            }
            RevisionManager.UndoLastRevision();
            ChangesUndone?.Invoke(this, new ChangesUndoneEventArgs { RevisionIdentifier = before.RevisionIdentifier });
            OnChanged();
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            RevisionManager.RedoLastRevision();
            ChangesRedone?.Invoke(this, EventArgs.Empty);
            OnChanged();
        }

        /// <summary>Runs <paramref name="change"/> as one undoable step.</summary>
        internal void InRevision(string text, Action change)
        {
            RevisionManager.StartRevision(text);
            try
            {
                change();
            }
            finally
            {
                RevisionManager.FinishRevision();
            }
        }

        /// <summary>An edit: marks the canvas dirty and raises <see cref="Changed"/>; loading (not revision aware) only repaints.</summary>
        private void OnChanged()
        {
            if (!IsRevisionAware)
            {
                Invalidate();
                return;
            }
            IsDirty = true;
            Changed?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        #endregion

        #region Items

        /// <summary>Adds an item; with <paramref name="asRevision"/> the add is one undoable step.</summary>
        public void Add(CanvasItem item, bool asRevision = true)
        {
            // With asRevision false or loading in progress, AddCore still calls RecordCreated, so
            // the add joins any revision already open rather than starting its own.
            if (asRevision && IsRevisionAware)
            {
                InRevision("Add " + DescribeItem(item), () => AddCore(item));
            }
            else
            {
                AddCore(item);
            }
            // Events are raised after the revision is closed.
            CanvasItemsAdded?.Invoke(this, new CanvasItemsAddedEventArgs { CanvasItems = new[] { item } });
            OnChanged();
        }

        /// <summary>Adds several items at once (a loaded or pasted model).</summary>
        public void Add(IEnumerable<CanvasItem> items, bool asRevision = true)
        {
            var list = items.ToList();
            if (asRevision && IsRevisionAware)
            {
                // An empty list still opens a revision, titled "Add Items".
                InRevision(list.Count == 1 ? "Add Item" : "Add Items", () => list.ForEach(AddCore));
            }
            else
            {
                list.ForEach(AddCore);
            }
            CanvasItemsAdded?.Invoke(this, new CanvasItemsAddedEventArgs { CanvasItems = list });
            OnChanged();
        }

        private void AddCore(CanvasItem item)
        {
            // An item gets a new identity when it has none or when a different item already uses
            // it, as with a pasted copy. Re-adding the same object keeps its identity.
            if (item.Identity == null || _items.Find(item.Identity) is CanvasItem other && other != item)
            {
                item.Identity = _items.NextIdentity();
            }
            item.SetCanvasProvider(_provider);
            _items.Add(item);
            RecordCreated(item);
            // The label is laid out only once it has its provider and is in the list.
            if (item is TextLabelItem label)
            {
                label.UpdateLayout();
            }
        }

        /// <summary>Adds an item in the current context: inside the open revision, selected, and at a free place near the mouse when it has no position.</summary>
        public void AddInContext(CanvasItem item)
        {
            // PointF.IsEmpty means exactly (0,0), so an item at the origin counts as unplaced and
            // moves to the mouse.
            if (item is BoundedItem bounded && bounded.Center.IsEmpty)
            {
                bounded.Center = CurrentWorkspaceMousePosition;
            }
            // No revision of its own: it is recorded only if one is already open.
            AddCore(item);
            CanvasItemsAdded?.Invoke(this, new CanvasItemsAddedEventArgs { CanvasItems = new[] { item } });
            if (item is BoundedItem b)
            {
                SelectItem(b, false);
            }
            OnChanged();
        }

        /// <summary>Inserts a step into the selected arrow: the arrow then ends at the step and a new arrow of the same kind leaves it.</summary>
        public void InsertConnectable(ConnectableItem item)
        {
            // Only the first selected arrow is used. With no arrow, or one without a target, the
            // item is simply added.
            var arrow = _selection.OfType<ArrowItem>().FirstOrDefault();
            InRevision("Insert Item", () =>
            {
                AddCore(item);
                if (arrow?.TargetItem != null)
                {
                    var target = arrow.TargetItem;
                    var pts = arrow.GetRenderPoints();
                    if (item.Center.IsEmpty && pts.Length >= 2)
                    {
                        // Placed at the midpoint of the arrow's first and last render points; an
                        // arrow from (100,50) to (300,150) puts the step at (200,100).
                        item.Center = new PointF((pts[0].X + pts[pts.Length - 1].X) / 2, (pts[0].Y + pts[pts.Length - 1].Y) / 2);
                    }
                    arrow.TargetItem = item;
                    // The old arrow is reduced to a straight line from its SinkItem to the new
                    // step, so any bends are lost.
                    arrow.SetPoints(new[] { arrow.SinkItem.Center, item.Center });
                    // A new arrow of the same runtime type; Activator needs a public parameterless
                    // constructor for it.
                    var next = (ArrowItem)Activator.CreateInstance(arrow.GetType());
                    next.SinkItem = item;
                    next.TargetItem = target;
                    next.SetPoints(new[] { item.Center, target.Center });
                    AddCore(next);
                }
            });
            // Only the inserted step is reported as added, not the new arrow.
            CanvasItemsAdded?.Invoke(this, new CanvasItemsAddedEventArgs { CanvasItems = new CanvasItem[] { item } });
            OnChanged();
        }

        /// <summary>Removes an item (and its text label and arrows) without asking; with <paramref name="asRevision"/> as one undoable step.</summary>
        public void Remove(CanvasItem item, bool asRevision = true)
        {
            if (asRevision && IsRevisionAware)
            {
                InRevision("Remove " + DescribeItem(item), () => RemoveCore(item));
            }
            else
            {
                RemoveCore(item);
            }
            OnChanged();
        }

        private void RemoveCore(CanvasItem item)
        {
            // An item already gone stops the recursion, so an arrow reached from both of its ends
            // is removed once.
            if (!_items.Remove(item))
            {
                return;
            }
            _selection.Remove(item);
            RecordDeleted(item);
            // Raised for every cascaded caption and arrow as well as for the item itself.
            CanvasItemRemoved?.Invoke(this, new CanvasItemRemovedEventArgs { CanvasItem = item });
            if (item is BoundedItem bounded)
            {
                var label = GetTextLabelOrNull(bounded);
                if (label != null)
                {
                    RemoveCore(label);
                }
            }
            if (item is ConnectableItem connectable)
            {
                foreach (var arrow in connectable.ConnectedArrows)
                {
                    RemoveCore(arrow);
                }
            }
        }

        /// <summary>Deletes items as one undoable step, asking <see cref="BeforeItemDelete"/> for each.</summary>
        public void DeleteItems(string revisionText, IEnumerable<CanvasItem> items)
        {
            // Items not on the canvas are dropped first. ItemsToBeRemoved is this whole list,
            // including items whose delete is later cancelled.
            var list = items.Where(_items.Contains).ToList();
            var deleted = new List<CanvasItem>();
            InRevision(revisionText, () =>
            {
                foreach (var item in list)
                {
                    var args = new BeforeItemDeleteEventArgs { Item = item, ItemsToBeRemoved = list };
                    BeforeItemDelete?.Invoke(this, args);
                    // A cancelled item stays on the canvas; the others are still deleted in the
                    // same revision.
                    if (args.Cancel)
                    {
                        continue;
                    }
                    RemoveCore(item);
                    deleted.Add(item);
                }
            });
            // AfterItemDelete is raised after the revision closes, and only for items deleted
            // directly, not for the captions and arrows removed with them.
            foreach (var item in deleted)
            {
                AfterItemDelete?.Invoke(this, new BeforeItemDeleteEventArgs { Item = item, ItemsToBeRemoved = list });
            }
            // Raised even when every delete was cancelled.
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            OnChanged();
        }

        public void DeleteSelectedItems(string revisionText) => DeleteItems(revisionText, _selection.ToList());

        /// <summary>Removes everything without recording it.</summary>
        public void Clear()
        {
            _items.Clear();
            _selection.Clear();
            // Undo history is dropped together with the items, and no change event or dirty flag
            // follows; lanes and phases are left in place.
            RevisionManager.ClearUndo();
            Invalidate();
        }

        public bool HasItem(string identity) => _items.Find(identity) != null;

        public TextLabelItem GetTextLabelOrNull(CanvasItem item) => _items.TextLabels.FirstOrDefault(l => l.ParentItem == item);

        /// <summary>Gives an item its caption (replacing the text of an existing one).</summary>
        public TextLabelItem CreateTextLabel(CanvasItem item, string text)
        {
            var label = GetTextLabelOrNull(item);
            if (label != null)
            {
                label.Text = text;
                return label;
            }
            // A non-bounded item gives a caption with no parent. The text is set after AddCore,
            // once the label is on the canvas.
            label = new TextLabelItem { ParentItem = item as BoundedItem };
            AddCore(label);
            label.Text = text;
            return label;
        }

        public string GetText(CanvasItem item)
        {
            switch (item)
            {
                case null:
                    return null;
                // Arrows and free labels carry their own text; any other item reads its caption,
                // or null when it has none.
                case TextLabelItem label:
                    return label.Text;
                case ArrowItem arrow:
                    return arrow.Text;
                default:
                    return GetTextLabelOrNull(item)?.Text;
            }
        }

        private static string DescribeItem(CanvasItem item) => item is ArrowItem ? "Arrow" : "Item";

        #endregion

        #region Selection

        public bool IsSelected(CanvasItem item) => _selection.Contains(item);

        public void SelectItem(CanvasItem item, bool addToSelection)
        {
            // With addToSelection false and a null item, the selection is just cleared.
            if (!addToSelection)
            {
                _selection.Clear();
            }
            if (item != null && !_selection.Contains(item))
            {
                _selection.Add(item);
            }
            // Raised even when the selection did not change, unlike ClearSelection, which returns
            // early when it is empty.
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        public void ClearSelection()
        {
            if (_selection.Count == 0)
            {
                return;
            }
            _selection.Clear();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>The selected bounded items (not arrows or labels).</summary>
        public IEnumerable<BoundedItem> GetSelectedItems() => _selection.OfType<BoundedItem>().Where(i => !(i is TextLabelItem) || ((TextLabelItem)i).ParentItem == null).ToList();

        public IEnumerable<CanvasItem> GetSelectedItemsAndArrows() => _selection.ToList();

        #endregion

        #region View

        /// <summary>
        /// Inverse of the paint transform: with scale 2 and ViewLeft 100, screen x 200 maps to (200
        /// + 100) / 2 = 150.
        /// </summary>
        public PointF WorkspacePointAtScreenPoint(PointF screen) => new PointF((screen.X + ViewLeft) / ViewScale, (screen.Y + ViewTop) / ViewScale);
        public Point ScreenPointAtWorkspacePoint(PointF workspace) => Point.Round(new PointF(workspace.X * ViewScale - ViewLeft, workspace.Y * ViewScale - ViewTop));
        public Point ScreenPointAtWorkspacePoint(Point workspace) => ScreenPointAtWorkspacePoint((PointF)workspace);

        /// <summary>Mouse position in workspace units.</summary>
        /// <remarks>After a right click, until the mouse moves on the canvas again, this is where the context menu was opened.</remarks>
        public PointF CurrentWorkspaceMousePosition => WorkspacePointAtScreenPoint(_contextMenuPoint ?? PointToClient(Cursor.Position));
        /// <summary>
        /// Client point of the last context menu; null means the live cursor position is used.
        /// </summary>
        private Point? _contextMenuPoint;
        /// <summary>Client position of the last mouse press.</summary>
        public Point MouseDownPoint { get; private set; }

        public void ZoomIn(Point around) => ZoomAt(around, 1.2f);
        public void ZoomOut(Point around) => ZoomAt(around, 1 / 1.2f);

        private void ZoomAt(Point around, float factor)
        {
            // Keeps the workspace point under around fixed on screen. From scale 1 and ViewLeft 0,
            // around x 100 gives workspace 100; after 1.2, ViewLeft = 100 * 1.2 - 100 = 20, and
            // (100 + 20) / 1.2 = 100 again.
            var before = WorkspacePointAtScreenPoint(around);
            ViewScale *= factor;
            // The clamped ViewScale is read back here, so zooming at a limit does not drift the
            // view.
            ViewLeft = before.X * ViewScale - around.X;
            ViewTop = before.Y * ViewScale - around.Y;
            Invalidate();
        }

        public void CenterOnItem(BoundedItem item)
        {
            if (item == null)
            {
                return;
            }
            // The item's centre lands in the middle of the client area, and the item becomes the
            // only selection.
            ViewLeft = item.Center.X * ViewScale - Width / 2f;
            ViewTop = item.Center.Y * ViewScale - Height / 2f;
            SelectItem(item, false);
            Invalidate();
        }

        /// <summary>Puts the start step at the left middle of the view.</summary>
        public void HomeOnInitialStepItem(BoundedItem item)
        {
            if (item == null)
            {
                return;
            }
            // The item's centre lands 80 pixels from the left edge; the selection is left alone.
            ViewLeft = item.Center.X * ViewScale - 80;
            ViewTop = item.Center.Y * ViewScale - Height / 2f;
            Invalidate();
        }

        public RectangleF GetItemsBounds()
        {
            var bounds = _items.Select(i => i.Bounds).Where(b => !b.IsEmpty).ToList();
            if (bounds.Count == 0)
            {
                // Items with empty bounds are ignored; with none left the result is
                // RectangleF.Empty.
                return RectangleF.Empty;
            }
            return bounds.Aggregate(RectangleF.Union);
        }

        #endregion

        #region Alignment

        private const float Grid = 8f;

        /// <summary>Snaps every bounded item to the grid and straightens the arrows.</summary>
        public void AlignEverything()
        {
            // Labels are not snapped; they are laid out again from their parents afterwards. This
            // method does not call OnChanged.
            foreach (var item in _items.BoundedItems.Where(i => !(i is TextLabelItem)))
            {
                item.Center = Snap(item.Center);
            }
            // Only complete arrows with at most two points are straightened between their ends'
            // centres; arrows with bends keep their points.
            foreach (var arrow in _items.Arrows.Where(a => a.IsComplete && a.Points.Count <= 2))
            {
                arrow.SetPoints(new[] { arrow.SinkItem.Center, arrow.TargetItem.Center });
            }
            UpdateTextLabels();
            Invalidate();
        }

        /// <summary>
        /// Rounds to the nearest multiple of 8 using Math.Round's default to-even rule: 13 becomes
        /// 16 and 21 becomes 24, but 20 (2.5 grid steps) becomes 16 and 12 (1.5) also becomes 16.
        /// </summary>
        private static PointF Snap(PointF p) => new PointF((float)Math.Round(p.X / Grid) * Grid, (float)Math.Round(p.Y / Grid) * Grid);

        private void UpdateTextLabels()
        {
            // Free-standing labels are skipped.
            foreach (var label in _items.TextLabels.Where(l => l.ParentItem != null))
            {
                label.UpdateLayout();
            }
        }

        #endregion
    }
}

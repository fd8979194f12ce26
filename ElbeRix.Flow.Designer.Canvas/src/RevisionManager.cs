/*
 * Groups the property changes, creations and deletions that a Monitor records between paired
 * StartRevision and FinishRevision calls into one undoable Revision, which also holds the owner's
 * view state from before and after. Calls can nest through a depth counter, and only the outermost
 * finish builds a revision. Undo and redo move revisions between two stacks, reapply them through
 * the owner and restore the matching view state. Each start, undo and redo replaces the single
 * event-log text and raises RevisionEventLogChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace ElbeRix.Flow.Designer.Canvas {
    public class RevisionManager {
        private string log;
        private readonly IMonitoredObjectOwner _objectOwner;
        private string _currentRevisionText;
        private object _currentRevisionIdentifier;
        private object _initialViewState;
        public event EventHandler RevisionEventLogChanged = delegate {};
        /// <summary>Raised when the outermost Finish recorded an undoable step.</summary>
        public event EventHandler RevisionRecorded = delegate {};
        private int _revisionDepth;
        public RevisionManager(Monitor monitor, IMonitoredObjectOwner objectOwner) {
            Monitor = monitor;
            UndoStack = new Stack<Revision>();
            RedoStack = new Stack<Revision>();
            _objectOwner = objectOwner;
        }
        public void ClearUndo() {
            UndoStack.Clear();
            RedoStack.Clear();
        }
        public void StartRevision(string text, object revisionIdentifier = null) {
            if (!IsActive) {
                // The monitor is reset only on the outermost start, so nested starts keep adding
                // to the same pending revision.
                Monitor.Reset();
            }
            RevisionEventLog(text);
            // The view-before state is captured only on the outermost start; nested starts
            // overwrite the text, so the recorded step carries the innermost start's text.
            if (!IsActive) {
                _initialViewState = _objectOwner.GetViewState();
            }
            _revisionDepth++;
            _currentRevisionText = text;
            _currentRevisionIdentifier = revisionIdentifier;
        }
        public bool IsActive {
            get { return _revisionDepth > 0; }
        }
        public void FinishRevision() {
            if (!IsActive) {
                throw new InvalidOperationException("No revision to finish.");
            }
            // Inner finishes only decrement: for example, two starts then one finish leave depth 1
            // and return without recording.
            _revisionDepth--;
            if (IsActive) {
                return;
            }
            // A pair that recorded no changes is discarded, which leaves both stacks and
            // LatestRevisionChangeId unchanged.
            if (Monitor.HasRecordedChanges) {
                var revision = new Revision(Monitor.ChangedProperties,
                    Monitor.CreatedObjects, Monitor.DeletedObjects,
                    _currentRevisionText, _currentRevisionIdentifier,
                    _initialViewState, _objectOwner.GetViewState());
                LatestRevisionChangeId = revision.VersionId;
                UndoStack.Push(revision);
                // Recording a new step makes the previously undone steps unreachable, so redo
                // history is dropped.
                RedoStack.Clear();
                Monitor.Reset();
                RevisionRecorded(this, EventArgs.Empty);
                return;
            }
            Monitor.Reset();
        }
        public void UndoLastRevision() {
            // Stack.Pop throws on an empty stack, so callers must check CanUndo first. The same
            // applies to CanRedo before redoing.
            var revision = UndoStack.Pop();
            revision.Undo(_objectOwner);
            RedoStack.Push(revision);
            _objectOwner.SetViewState(revision.ViewStateBefore);
            RevisionEventLog("Undid " + revision.Text);
            // After an undo, this holds the id of the revision just undone rather than the one now
            // on top of the undo stack.
            LatestRevisionChangeId = revision.VersionId;
        }
        public void RedoLastRevision() {
            var revision = RedoStack.Pop();
            revision.Do(_objectOwner);
            UndoStack.Push(revision);
            _objectOwner.SetViewState(revision.ViewStateAfter);
            RevisionEventLog("Redid " + revision.Text);
            LatestRevisionChangeId = revision.VersionId;
        }
        public string LastUndoRevisionText {
            get { return CanUndo ? UndoStack.Peek().Text : null; }
        }
        public string LastRedoRevisionText {
            get { return CanRedo ? RedoStack.Peek().Text : null; }
        }
        public object LastUndoRevisionIdentifier {
            get { return CanUndo ? UndoStack.Peek().Identifier : null; }
        }
        public bool CanUndo {
            get { return UndoStack.Any(); }
        }
        public bool CanRedo {
            get { return RedoStack.Any(); }
        }
        public string GetEventLog {
            get { return log; }
        }
        public void RevisionEventLog(string text) {
            log = text;
            // The handler receives the log string as its sender, not this manager.
            RevisionEventLogChanged(log, EventArgs.Empty);
        }
        public Guid? LatestRevisionChangeId { get; private set; }
        private Stack<Revision> UndoStack { get; set; }
        private Stack<Revision> RedoStack { get; set; }
        private Monitor Monitor { get; set; }
    }
}

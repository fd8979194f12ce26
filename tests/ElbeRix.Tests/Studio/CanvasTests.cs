/*
 * Exercises the workflow designer on in-memory controls. It builds a three-step canvas model and
 * round-trips it through the model serializer, then checks undo and redo of a move. It adds a swim
 * lane through the container's non-public click handler and undoes a step made of nested
 * revisions. It also drops a variable-tree record onto its own member through the non-public
 * drag-drop handler. Each test disposes its control with a using block; the canvas's
 * RevisionManager records changes as named undo steps while IsRevisionAware is on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.VariableTreeEditor;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Engine.Model.Variables;
using Xunit;

namespace ElbeRix.Tests.Studio
{
    public class CanvasTests
    {
        [Fact]
        public void ModelRoundTripsThroughSerializerAndMoveUndoesAndRedoes()
        {
            using (var c = new ObjectCanvas())
            {
                // Revision recording is off while the model is built, so the adds make no undo
                // steps; it is turned back on before the move.
                c.IsRevisionAware = false;
                var start = new InitialStepItem { Center = new PointF(100, 100), Tag = new InitialStepConfiguration() };
                var user = new UserTaskItem { Center = new PointF(250, 100), Tag = new UserInstructionCollection() };
                var machine = new MachineTaskItem { Center = new PointF(400, 100), Tag = new MachineStepConfiguration() };
                c.Add(start, false);
                c.Add(user, false);
                c.Add(machine, false);
                // The label belongs to the user step; after deserialising, its ParentItem must be
                // that same read-back step.
                c.CreateTextLabel(user, "Enter data");
                // SinkItem is the arrow's source and TargetItem its end; its points run from
                // centre to centre.
                var a1 = new SequenceArrow { SinkItem = start, TargetItem = user };
                a1.Points.Add(start.Center);
                a1.Points.Add(user.Center);
                // Only the arrow leaving the user step carries an exit configuration.
                var a2 = new SequenceArrow { SinkItem = user, TargetItem = machine, Tag = new UserStepExitConfiguration() };
                a2.Points.Add(user.Center);
                a2.Points.Add(machine.Center);
                c.Add(a1, false);
                c.Add(a2, false);
                c.IsRevisionAware = true;

                // Serialises with a header listing only "en" and with the canvas's empty swim
                // lanes and phases.
                var xml = ModelSerializer.SerializeCore(c.Items, new WorkflowHeader { LanguageCodes = new List<string> { "en" } },
                    c.SwimlaneContainer.Swimlanes, c.SwimlanePhaseContainer.SwimlanesPhases);
                // Reads in two stages, container then items; Assert.Same below shows arrows and
                // labels link to the read-back steps, not the originals.
                var container = ModelSerializer.DeserializeContainer(xml);
                var read = ModelSerializer.DeserializeItems(container).ToList();
                var steps = read.OfType<ImageItem>().ToList();
                Assert.Equal(new[] { typeof(InitialStepItem), typeof(UserTaskItem), typeof(MachineTaskItem) }, steps.Select(s => s.GetType()));
                Assert.Equal(new[] { start.Key, user.Key, machine.Key }, steps.Select(s => s.Key));
                Assert.Equal(new[] { start.Center, user.Center, machine.Center }, steps.Select(s => s.Center));
                Assert.IsType<InitialStepConfiguration>(steps[0].Tag);
                Assert.IsType<UserInstructionCollection>(steps[1].Tag);
                Assert.IsType<MachineStepConfiguration>(steps[2].Tag);
                var arrows = read.OfType<SequenceArrow>().ToList();
                Assert.Equal(2, arrows.Count);
                Assert.Same(steps[0], arrows[0].SinkItem);
                Assert.Same(steps[1], arrows[0].TargetItem);
                Assert.Same(steps[1], arrows[1].SinkItem);
                Assert.Same(steps[2], arrows[1].TargetItem);
                Assert.IsType<UserStepExitConfiguration>(arrows[1].Tag);
                var label = read.OfType<TextLabelItem>().Single();
                Assert.Equal("Enter data", label.Text);
                Assert.Same(steps[1], label.ParentItem);
                // Serialising the read container again must give the identical XML.
                Assert.Equal(xml, ModelSerializer.SerializeContainer(container));

                var before = user.Center;
                // Start and Finish wrap one undo step named "Move Item"; undo restores (250,100),
                // and redo applies (260,180) again.
                c.RevisionManager.StartRevision("Move Item");
                user.Center = new PointF(260, 180);
                c.RevisionManager.FinishRevision();
                Assert.True(c.RevisionManager.CanUndo);
                Assert.Equal("Move Item", c.RevisionManager.LastUndoRevisionText);
                c.RevisionManager.UndoLastRevision();
                Assert.Equal(before, user.Center);
                c.RevisionManager.RedoLastRevision();
                Assert.Equal(new PointF(260, 180), user.Center);
            }
        }

        /// <summary>A click on the "+ New Swim Lane" strip (reached by reflection, as the canvas's mouse handler does) adds a lane on
        /// an editable canvas only, as one undoable step.</summary>
        [Fact]
        public void NewSwimLaneStripAddsAnUndoableLaneWhileEditing()
        {
            using (var c = new ObjectCanvas())
            {
                // HandleClick is private and returns whether the click was handled; the test calls
                // it the way the canvas's mouse handler does.
                var click = typeof(ElbeRix.Flow.Designer.Canvas.Swimlanes.SwimlaneContainer).GetMethod("HandleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // A point 5 px below the top of the new-lane strip, at x 60.
                var strip = new PointF(60, c.SwimlaneContainer.NewSwimlaneArea.Top + 5);
                c.IsEditable = false;
                // On a read-only canvas the click is not handled; the Single check below shows it
                // added no lane.
                Assert.False((bool)click.Invoke(c.SwimlaneContainer, new object[] { strip }));
                c.IsEditable = true;
                Assert.True((bool)click.Invoke(c.SwimlaneContainer, new object[] { strip }));
                Assert.Equal("New Swim Lane", c.Swimlanes.Single().Name);
                // The lane is added as one step named "Add swimlane", which undo removes.
                Assert.Equal("Add swimlane", c.RevisionManager.LastUndoRevisionText);
                c.RevisionManager.UndoLastRevision();
                Assert.Empty(c.Swimlanes);
            }
        }

        /// <summary>A step made of nested revisions undoes to the view the outermost start saw, not the one an inner start saw.</summary>
        [Fact]
        public void UndoOfNestedRevisionsRestoresTheSelectionBeforeTheOuterStart()
        {
            using (var c = new ObjectCanvas())
            {
                c.IsRevisionAware = false;
                var first = new UserTaskItem { Center = new PointF(100, 100), Tag = new UserInstructionCollection() };
                var second = new UserTaskItem { Center = new PointF(250, 100), Tag = new UserInstructionCollection() };
                c.Add(first, false);
                c.Add(second, false);
                c.IsRevisionAware = true;
                // The first item is selected before the outer revision starts; the second is
                // selected between the two starts.
                c.SelectItem(first, false);

                c.RevisionManager.StartRevision("Move Item");
                c.SelectItem(second, false);
                c.RevisionManager.StartRevision("Move Item");
                second.Center = new PointF(260, 180);
                c.RevisionManager.FinishRevision();
                c.RevisionManager.FinishRevision();

                // One undo reverses both nested revisions: the move back to (250,100) and the
                // selection back to the first item alone.
                c.RevisionManager.UndoLastRevision();
                Assert.Equal(new PointF(250, 100), second.Center);
                Assert.Equal(new CanvasItem[] { first }, c.GetSelectedItemsAndArrows());
            }
        }

        /// <summary>A record of the variable tree dropped on its own member record stays where it was, members and all.</summary>
        [Fact]
        public void ARecordDroppedOnItsOwnMemberStaysWhereItWas()
        {
            using (var editor = new VariableTreeEditorControl())
            {
                // Builds Outer holding Inner, which holds Value.
                editor.Bind(new WorkflowVariableCollection(new RecordVariable("Outer", new[] { new RecordVariable("Inner", new[] { new SimpleVariable("Value") }) })), true);
                var tree = editor.Controls.OfType<TreeViewAdv>().Single();
                // Finds the one tree row whose node text matches.
                TreeNodeAdv Row(string text) => tree.AllNodes.Single(n => ((Node)n.Tag).Text == text);
                // DragEventArgs takes screen coordinates, so one pixel inside Inner's row is
                // converted to screen space.
                var at = tree.PointToScreen(tree.GetNodeBounds(Row("Inner")).Location + new Size(1, 1));
                // The data is the array of dragged rows, here Outer alone, with Move as both the
                // allowed effect and the current effect.
                var drop = new DragEventArgs(new DataObject(new[] { Row("Outer") }), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move);
                // OnDragDrop is protected on Control, so it is reached by reflection.
                var onDragDrop = typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Runs on another thread with a 5 s limit, so a hang fails the test instead of
                // blocking it.
                Assert.True(Task.Run(() => onDragDrop.Invoke(tree, new object[] { drop })).Wait(5000));
                var outer = (RecordVariable)editor.GetCollection().Single();
                Assert.Equal("Outer", outer.Name);
                // Outer keeps its name and still holds only Inner.
                Assert.Equal(new[] { "Inner" }, outer.Members.Keys);
            }
        }
    }
}

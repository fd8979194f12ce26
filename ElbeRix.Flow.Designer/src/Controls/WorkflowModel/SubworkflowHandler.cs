/*
 * Copies and re-creates the subworkflow item that belongs to a sub-task on an ObjectCanvas.
 * GetSupplementItems finds the SubworkflowItem whose identifier matches a sub-task's
 * VersionIdentifier and serializes it with its text label. SetSupplementingItems deserializes such
 * data, adds the subworkflow item tied to the user task by an association arrow, places it nearby
 * and re-creates its label. SuggestedLocationNearItem picks that place by probing candidate points
 * for free canvas space.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas;
using Canvas = ElbeRix.Flow.Designer.Canvas;
using Items = ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.StepConfiguration.User;


namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public class SubworkflowHandler
    {
        private readonly ObjectCanvas canvas;
        private readonly UserTaskItem userTaskItem;

        public SubworkflowHandler(ObjectCanvas canvas, UserTaskItem userTaskItem)
        {
            this.canvas = canvas;
            this.userTaskItem = userTaskItem;
        }
        /// <summary>
        /// Returns null when the instruction is not a sub-task or when no subworkflow item on the
        /// canvas matches its VersionIdentifier.
        /// </summary>
        public object GetSupplementItems(InstructionBase selectedInstruction)
        {
            if (!(selectedInstruction is ISubTaskItem subTaskItem))
            {
                return null;
            }
            var subworkflowItem = canvas
                .Items
                .OfType<SubworkflowItem>()
                .FirstOrDefault(s => s.Configuration.SubworkflowIdentifier == subTaskItem.VersionIdentifier);
            if (subworkflowItem == null)
            {
                return null;
            }

            var subworkflowTextLabel = subworkflowItem.TextLabelItem;
            return ModelSerializer.SerializeItems(new Canvas.Items.CanvasItem[] { subworkflowItem, subworkflowTextLabel });
        }

        public void SetSupplementingItems(ISubTaskItem subTaskItem, object supplementingItem)
        {
            // The sub-task gets a fresh identifier before any check, so it changes even when
            // supplementingItem is null or holds no subworkflow item.
            subTaskItem.VersionIdentifier = Guid.NewGuid();
            if (supplementingItem == null)
            {
                return;
            }
            var addedItems = ModelSerializer.DeserializeItems(supplementingItem as string).ToArray();
            var subworkflowItem = addedItems.OfType<SubworkflowItem>().FirstOrDefault();
            if (subworkflowItem == null)
            {
                return;
            }
            var subworkflowTextLabel = addedItems.OfType<Canvas.Items.TextLabelItem>().FirstOrDefault();

            // Binding the added item to the new identifier lets GetSupplementItems find it again
            // later.
            subworkflowItem.Configuration.SubworkflowIdentifier = subTaskItem.VersionIdentifier;
            canvas.AddInContext(subworkflowItem);
            var arrow = new AssociationArrow();
            // The arrow starts with two placeholder points at the origin. Its sink is the
            // subworkflow item and its target is the user task.
            arrow.Points.Add(new System.Drawing.Point(0, 0));
            arrow.Points.Add(new System.Drawing.Point(0, 0));
            arrow.SinkItem = subworkflowItem;
            arrow.TargetItem = userTaskItem;
            canvas.Add(arrow, false);
            subworkflowItem.Center = SuggestedLocationNearItem(userTaskItem, false, canvas.Items);
            
            canvas.CreateTextLabel(subworkflowItem, subworkflowTextLabel.Text);
        }

        /// <summary>
        /// Probes candidate points around the item and returns the first free one, meaning no item
        /// hit-tests there and both coordinates are positive. Example: centre (100,100) and size
        /// 40×40 give a first candidate of (100,200). The grid scan then starts with the lower row:
        /// (20,180), (100,200), (180,180). Next come the middle and upper rows. If nothing is free,
        /// the first candidate is returned even though it is occupied.
        /// </summary>
        public static System.Drawing.PointF SuggestedLocationNearItem(CanvasItems.ImageItem item, bool startOnRightSide, Canvas.CanvasItemList items)
        {
            Func<System.Drawing.Point, bool> free = p =>
            {
                    if (items.Any(x => x.HitTest(p)))
                    {
                        return false;
                    }

                return p.X > 0 && p.Y > 0;
            };
            var pOnBottom = new System.Drawing.Point((int)item.Center.X, (int)(item.Center.Y + item.Height * 2.5));
            if (startOnRightSide)
            {
                // When startOnRightSide is set, the first candidate moves 2.5 widths to the right
                // instead of 2.5 heights down.
                pOnBottom = new System.Drawing.Point((int)(item.Center.X + item.Width * 2.5), (int)(item.Center.Y));
            }

            if (free(pOnBottom))
            {
                return pOnBottom;
            }
            for (var y = 1; y >= -1; y--)
            {
                for (var x = -1; x <= 1; x++)
                {
                    // Columns are two widths apart; rows are 2.5 heights away in the centre column
                    // and 2 heights away beside it.
                    var p = new System.Drawing.Point(
                        (int) (item.Center.X + item.Size.Width * 2f * x),
                        (int) (item.Center.Y + item.Height * (x == 0 ? 2.5 : 2) * y));
                    if (free(p))
                    {
                        return p;
                    }
                }
            }
            return pOnBottom;
        }
    }
}

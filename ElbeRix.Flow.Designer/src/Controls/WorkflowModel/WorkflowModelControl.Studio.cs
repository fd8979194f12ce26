using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl
    {
        /// <summary>
        /// The connector a machine step uses (by id, else by instance name); when it is not known and
        /// <paramref name="loadMissing"/> is set, the provider loads the connectors it lacks and looks again.
        /// </summary>
        private async Task<IFlowConnector> GetConnector(MachineTaskItem item, IConnectorProvider connectorProvider, bool loadMissing)
        {
            var configuration = item.Configuration;
            if (configuration?.ConnectorInstanceName == null || connectorProvider == null)
            {
                return null;
            }

            IFlowConnector Find() => (configuration.ConnectorId != null ? connectorProvider.GetConnectorByIdOrNull(configuration.ConnectorId.Value) : null)
                                     ?? connectorProvider.GetConnectorByInstanceNameOrNull(configuration.ConnectorInstanceName);

            var connector = Find();
            if (connector == null && loadMissing)
            {
                await connectorProvider.GetMissingConnectorsAsync();
                connector = Find();
            }

            return connector;
        }

        /// <summary>Items dragged from the elements list are pasted where they are dropped (the mouse position).</summary>
        private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetData(typeof(PasteBucket)) is PasteBucket bucket && ObjectCanvas.InEditMode && ObjectCanvas.IsEditable)
            {
                System.Windows.Forms.Clipboard.SetData("ElbeRix.WMD.App.PasteBucket", bucket);
                // One revision holds the paste and the labels, so one undo takes the drop back.
                ObjectCanvas.RevisionManager.StartRevision("Paste Item");
                PasteFromClipBoard(ObjectCanvas);
                // The elements come without a label: each dropped step gets its default one, as steps created on the canvas do.
                var unlabelled = ObjectCanvas.GetSelectedItemsAndArrows().OfType<ImageItem>()
                    .Where(i => i.TextLabelItem == null && !(i is TerminateTaskItem || i is SplitTaskItem || i is JoinTaskItem)).ToList();
                unlabelled.ForEach(i => ObjectCanvas.CreateTextLabel(i, CreateDefaultTextForTextLabel(i)));
                ObjectCanvas.RevisionManager.FinishRevision();
            }
        }

        /// <summary>
        /// Checks the workflow again: <paramref name="highlight"/> marks the check as asked for by the user (the
        /// problems are shown even without runtime evaluation), <paramref name="inConnectorEditMode"/> reloads the
        /// connectors first, <paramref name="delayCheck"/> lets the editor settle (half a second) before checking.
        /// </summary>
        public async Task UpdateErrorList(bool highlight = false, bool inConnectorEditMode = false, bool delayCheck = false)
        {
            if (delayCheck)
            {
                await Task.Delay(500);
            }

            await UpdateErrorList(highlight, inConnectorEditMode);
        }

        /// <summary>
        /// Copied user steps take their sub-processes along: a sub-process item associated with a
        /// selected user step (and the association arrow) is added when it is not selected.
        /// </summary>
        private static void AddMissingDependentSubWorkflowItems(List<CanvasItem> selectedItems, ObjectCanvas canvas)
        {
            foreach (var userStep in selectedItems.OfType<UserTaskItem>().ToList())
            {
                foreach (var arrow in userStep.ConnectedArrows.OfType<AssociationArrow>())
                {
                    var other = arrow.SinkItem == userStep ? arrow.TargetItem : arrow.SinkItem;
                    if (other is SubworkflowItem subworkflow && !selectedItems.Contains(subworkflow))
                    {
                        selectedItems.Add(subworkflow);
                    }

                    if (other is SubworkflowItem && !selectedItems.Contains(arrow))
                    {
                        selectedItems.Add(arrow);
                    }
                }
            }
        }
    }
}
